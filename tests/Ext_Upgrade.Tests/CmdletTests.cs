/*
 * Drives MainForm through its menus end to end. Each test uses its own Server, disposed at the
 * end, and checks the log text, the list rows and, in one case, the NAV App table. The uninstall
 * and unpublish tests show the seeded chain: Sales Reports depends on Sales Ext, which depends on
 * Base Tools, while Label Printing stands apart. UI.InOrder checks that the given log lines appear
 * in that order.
 */
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Ext_Upgrade.Tests
{
    public class CmdletTests
    {
        static string Package(Server server, string file)
        {
            // Creates State/devel if needed and writes a small text file there. Its content,
            // "package " plus the file name, lets UploadLicense compare the copy exactly.
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(server.State, "devel")).FullName, file);
            File.WriteAllText(path, "package " + file);
            return path;
        }

        static MainForm WithDevelPackage(Server server, string file)
        {
            // The file exists before connecting, and DevelPath is set before the refresh, so the
            // refresh lists the file among the rows.
            Package(server, file);
            MainForm form = server.Connect();
            MainForm.DevelPath = Path.Combine(server.State, "devel");
            UI.Click(form, "refreshToolStripMenuItem");
            return form;
        }

        [Theory]
        [InlineData("publishToolStripMenuItem", "0")]
        [InlineData("publishFormFilesymbolsOnlyToolStripMenuItem", "1")]
        public void PublishFromFile(string item, string packageType)
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                // UI.Answer runs the click and gives the file dialog it opens the package path.
                UI.Answer(() => UI.Click(form, item), UI.FileName(Package(server, "Acme_Sales Ext_1.1.0.0.app")));
                Assert.Contains("Sales Ext 1.1.0.0 Published", UI.Rows(form));
                Assert.Equal(packageType, new SqlCommand("SELECT [Package Type] FROM [NAV App] WHERE [Version Minor] = 1", MainForm.SqlCon).ExecuteScalar());
            }
        }

        [Fact]
        public void UploadLicense()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                UI.Answer(() => UI.Click(form, "uploadLicenseToolStripMenuItem"), UI.FileName(Package(server, "my.flf")));
                Assert.Contains(".flf... done.", UI.Log(form));
                // The uploaded license must land in State as license.flf with its content
                // unchanged.
                Assert.Equal("package my.flf", File.ReadAllText(Path.Combine(server.State, "license.flf")));
            }
        }

        [Fact]
        public void PublishAnAvailablePackage()
        {
            using (Server server = new Server())
            {
                MainForm form = WithDevelPackage(server, "Acme_Sales Ext_1.1.0.0.app");
                UI.Act(form, "Sales Ext", "1.1.0.0", "publishToolStripMenuItem2");
                Assert.Contains("Sales Ext 1.1.0.0 Published", UI.Rows(form));
            }
        }

        [Fact]
        public void InstallSyncsUpgradesAndInstalls()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                // Installing a published version first syncs and runs the data upgrade, so three
                // log lines are expected in that order.
                UI.Act(form, "Label Printing", "2.0.0.0", "installToolStripMenuItem1");
                UI.InOrder(form, "Syncing Label Printing... done.", "Upgrading Label Printing... done.", "Installing Label Printing... done.");
                Assert.Contains("Label Printing 2.0.0.0 Installed", UI.Rows(form));
            }
        }

        [Fact]
        public void UninstallTakesTheDependentsFirst()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                // Uninstalling Sales Ext first uninstalls Sales Reports, which depends on it. Base
                // Tools, which Sales Ext itself depends on, stays Installed.
                UI.Act(form, "Sales Ext", "1.0.0.0", "uninstallToolStripMenuItem1");
                UI.InOrder(form, "Uninstalling Sales Reports... done.", "Uninstalling Sales Ext... done.");
                Assert.Equal(new[] { "Base Tools 1.0.0.0 Installed", "Label Printing 2.0.0.0 Published", "Sales Ext 1.0.0.0 Published 1", "Sales Reports 1.0.0.0 Published 1" }, UI.Rows(form));
            }
        }

        [Fact]
        public void UnpublishTakesTheDependentsFirstOutermostFirst()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                // Unpublishing Base Tools first uninstalls both dependents, outermost first, then
                // unpublishes them in the same order, then uninstalls and unpublishes Base Tools.
                // Only Label Printing is left.
                UI.Act(form, "Base Tools", "1.0.0.0", "unpublishToolStripMenuItem1");
                UI.InOrder(form, "Uninstalling Sales Reports... done.", "Uninstalling Sales Ext... done.", "Unpublishing Sales Reports... done.",
                    "Unpublishing Sales Ext... done.", "Uninstalling Base Tools... done.", "Unpublishing Base Tools... done.");
                Assert.Equal(new[] { "Label Printing 2.0.0.0 Published" }, UI.Rows(form));
            }
        }

        [Theory]
        [InlineData("syncToolStripMenuItem", "Sync Label Printing?")]
        [InlineData("syncforceToolStripMenuItem", "Sync Label Printing with force (possible data loss)?")]
        public void Sync(string item, string question)
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                UI.Act(form, "Label Printing", "2.0.0.0", item);
                // The last message box shows the question, and its wording differs for the force
                // variant.
                Assert.Equal(question, UI.Messages.Last());
                Assert.Contains("Syncing Label Printing... done.", UI.Log(form));
                Assert.Contains("Label Printing 2.0.0.0 Published", UI.Rows(form));
            }
        }

        [Fact]
        public void DataUpgradeOnceThenAlreadyUpgraded()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                UI.Act(form, "Label Printing", "2.0.0.0", "dataUpgradeToolStripMenuItem");
                Assert.Contains("Upgrading Label Printing... done.", UI.Log(form));
                // The refresh reloads the rows, so the second data upgrade sees the state the
                // first one left and logs "already upgraded".
                UI.Click(form, "refreshToolStripMenuItem");
                UI.Act(form, "Label Printing", "2.0.0.0", "dataUpgradeToolStripMenuItem");
                Assert.Contains("Label Printing already upgraded", UI.Log(form));
            }
        }

        [Fact]
        public void CleanAnUnpublishedApp()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                // The Unpublished row of Old Connector is only listed once this view is turned on.
                UI.Click(form, "viewUnpublishedAppToolStripMenuItem");
                UI.Act(form, "Old Connector", "1.0.0.0", "cleanToolStripMenuItem1");
                Assert.Contains("Cleaning Old Connector... done.", UI.Log(form));
                Assert.DoesNotContain("Old Connector 1.0.0.0 Unpublished", UI.Rows(form));
            }
        }

        [Fact]
        public void AppUpgradeReinstallsTheDependentsInnermostFirst()
        {
            using (Server server = new Server())
            {
                MainForm form = WithDevelPackage(server, "Acme_Base Tools_1.1.0.0.app");
                UI.Act(form, "Base Tools", "1.1.0.0", "upgradeToolStripMenuItem1");
                UI.InOrder(form, "Uninstalling Sales Reports... done.", "Uninstalling Sales Ext... done.", "Uninstalling Base Tools... done.",
                    "Publishing Acme_Base Tools_1.1.0.0.app... done.", "Syncing Base Tools... done.", "Upgrading Base Tools... done.", "Installing Base Tools... done.",
                    "Installing Sales Ext... done.", "Installing Sales Reports... done.", "Unpublishing Base Tools... done.");
                Assert.Equal(new[] { "Base Tools 1.1.0.0 Installed", "Label Printing 2.0.0.0 Published", "Sales Ext 1.0.0.0 Installed 1", "Sales Reports 1.0.0.0 Installed 1" }, UI.Rows(form));
            }
        }

        [Fact]
        public void AFailingStepStopsTheStepsAfterIt()
        {
            using (Server server = new Server())
            {
                MainForm form = WithDevelPackage(server, "Acme_Sales Ext_1.1.0.0.app");
                // The row is already listed from the refresh, but the file is gone, so the publish
                // step fails after the uninstall has run.
                File.Delete(Path.Combine(server.State, "devel", "Acme_Sales Ext_1.1.0.0.app"));
                UI.Act(form, "Sales Ext", "1.1.0.0", "upgradeToolStripMenuItem1");
                // The log ends with the error text in place of "done", and no sync or install
                // follows.
                UI.InOrder(form, "Uninstalling Sales Ext... done.", "Publishing Acme_Sales Ext_1.1.0.0.app... The file");
                Assert.DoesNotContain("Syncing", UI.Log(form));
                Assert.DoesNotContain("Installing", UI.Log(form));
            }
        }

        [Fact]
        public void AnAppWithTwoPackagesKeepsItsDependents()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                UI.Answer(() => UI.Click(form, "publishToolStripMenuItem"), UI.FileName(Package(server, "Acme_Sales Ext_1.1.0.0.app")));
                UI.Act(form, "Sales Ext", "1.0.0.0", "uninstallToolStripMenuItem1");
                Assert.DoesNotContain("Uninstalling Sales Reports", UI.Log(form));
                Assert.Contains("Sales Reports 1.0.0.0 Installed 1", UI.Rows(form));
            }
        }

        [Fact]
        public void DownloadRuntime()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                string file = Path.Combine(server.State, "runtime.app");
                // The download acts on the selected row, so the row is selected before the menu
                // click.
                UI.Select(form, "Sales Ext", "1.0.0.0");
                UI.Answer(() => UI.Click(form, "downloadRuntimeToolStripMenuItem"), UI.FileName(file));
                Assert.Equal("stand-in package Acme_Sales Ext_1.0.0.0\n", File.ReadAllText(file));
            }
        }

        [Fact]
        public void TheContextMenuFitsTheStatus()
        {
            using (Server server = new Server())
            {
                MainForm form = WithDevelPackage(server, "Acme_Sales Ext_1.1.0.0.app");
                UI.Click(form, "viewUnpublishedAppToolStripMenuItem");
                string[] items = { "publishToolStripMenuItem2", "installToolStripMenuItem1", "unpublishToolStripMenuItem1", "uninstallToolStripMenuItem1", "syncToolStripMenuItem",
                    "dataUpgradeToolStripMenuItem", "cleanToolStripMenuItem1", "upgradeToolStripMenuItem1", "downloadRuntimeToolStripMenuItem" };
                foreach (var row in new[] { new[] { "Sales Ext", "1.1.0.0", "100000010" }, new[] { "Label Printing", "2.0.0.0", "011011101" },
                    new[] { "Sales Ext", "1.0.0.0", "001100001" }, new[] { "Old Connector", "1.0.0.0", "000000100" } })
                {
                    UI.Select(form, row[0], row[1]);
                    Assert.Equal(row[2], string.Concat(System.Array.ConvertAll(items, i => UI.Get<ToolStripItem>(form, i).Enabled ? "1" : "0")));
                }
            }
        }

        [Fact]
        public void WithoutTheModulesAnActionLogsTheUnknownCommand()
        {
            using (Server server = new Server())
            {
                // Connects with "/nowhere" as the second argument, and with that the sync command
                // comes back as unknown. The log shows that error where "done" would be.
                MainForm form = server.Connect("upgrade", "/nowhere");
                UI.Act(form, "Label Printing", "2.0.0.0", "syncToolStripMenuItem");
                Assert.Contains("Syncing Label Printing... The term 'Sync-NAVApp' is not recognized", UI.Log(form));
                Assert.DoesNotContain("Label Printing... done.", UI.Log(form));
            }
        }
    }
}

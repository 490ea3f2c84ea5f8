/*
 * Tests of connecting, refreshing and listing apps and of downloading symbols, each against a
 * fresh Server. Results are compared through UI.Rows, which writes each row as name, version,
 * status and dependency count. Seeded holds the rows the server has by default. The log, the menu
 * state and the zip contents are checked after each action.
 */
using System.Collections;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Ext_Upgrade.Tests
{
    public class ServerTests
    {
        /// <summary>
        /// A trailing 1 is the dependency column; rows without dependencies lose the trailing space
        /// through Trim in UI.Rows.
        /// </summary>
        static readonly string[] Seeded = { "Base Tools 1.0.0.0 Installed", "Label Printing 2.0.0.0 Published", "Sales Ext 1.0.0.0 Installed 1", "Sales Reports 1.0.0.0 Installed 1" };

        [Fact]
        public void ConnectListsTheAppsAndStartReconnects()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                Assert.Contains("Connected to test", UI.Log(form));
                Assert.Equal("test", UI.Get<ToolStripStatusLabel>(form, "statusServer").Text);
                Assert.Equal(Seeded, UI.Rows(form));
                Assert.True(UI.Get<ToolStripItem>(form, "refreshToolStripMenuItem").Enabled);

                UI.Click(form, "exitToolStripMenuItem");
                // The new window is not connected through the dialog, yet it logs Connected to
                // test, so start-up reconnects to the last profile on its own.
                form = new MainForm();
                form.Show();
                Assert.Contains("Connected to test", UI.Log(form));
                Assert.Equal(Seeded, UI.Rows(form));
            }
        }

        [Fact]
        public void AWrongPasswordIsLoggedAndLeavesTheActionsDisabled()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect("wrong");
                // The server rejects the login, and its error text is logged as it stands.
                Assert.Contains("Login failed for user 'ext'.", UI.Log(form));
                Assert.DoesNotContain("Connected", UI.Log(form));
                Assert.False(UI.Get<ToolStripItem>(form, "refreshToolStripMenuItem").Enabled);
                // The list has no context menu until a connection succeeds.
                Assert.Null(UI.Get<ListView>(form, "extList").ContextMenuStrip);
            }
        }

        [Fact]
        public void RefreshListsNewerFolderPackagesOnly()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                // The packages sit in sub, one level below DevelPath, so refresh has to search
                // subfolders.
                string folder = Directory.CreateDirectory(Path.Combine(server.State, "devel", "sub")).FullName;
                File.WriteAllText(Path.Combine(folder, "Acme_Sales Ext_1.1.0.0.app"), "");
                File.WriteAllText(Path.Combine(folder, "Acme_Base Tools_0.9.0.0.app"), "");
                // The name is read between the first and last underscore: Acme_Tax_VAT_1.0.0.0.app
                // gives Tax_VAT and version 1.0.0.0.
                File.WriteAllText(Path.Combine(folder, "Acme_Tax_VAT_1.0.0.0.app"), "");
                File.WriteAllText(Path.Combine(folder, "Globex_Sales Ext_1.1.0.0.app"), "");
                MainForm.DevelPath = Path.GetDirectoryName(folder);
                UI.Click(form, "refreshToolStripMenuItem");
                Assert.Contains("Sales Ext 1.1.0.0 Available", UI.Rows(form));
                Assert.DoesNotContain("Base Tools 0.9.0.0 Available", UI.Rows(form));
                // An underscore in the name, and the same name and version from two publishers.
                Assert.Contains("Tax_VAT 1.0.0.0 Available", UI.Rows(form));
                Assert.Equal(2, UI.Rows(form).Count(r => r == "Sales Ext 1.1.0.0 Available"));
            }
        }

        [Fact]
        public void ViewUnpublishedShowsAppsKnownOnlyAsUninstalled()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                UI.Click(form, "viewUnpublishedAppToolStripMenuItem");
                Assert.Contains("Old Connector 1.0.0.0 Unpublished", UI.Rows(form));
                // The menu item toggles: the first click adds the app known only as uninstalled,
                // and the second restores exactly the seeded rows.
                UI.Click(form, "viewUnpublishedAppToolStripMenuItem");
                Assert.Equal(Seeded, UI.Rows(form));
            }
        }

        [Fact]
        public void DisconnectClearsListAndLog()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                UI.Click(form, "disconnectToolStripMenuItem");
                Assert.Empty(UI.Rows(form));
                Assert.Equal("", UI.Log(form));
                Assert.False(UI.Get<ToolStripItem>(form, "refreshToolStripMenuItem").Enabled);
                // SqlCon is static, so its state is read from the class, not from the form.
                Assert.Equal(ConnectionState.Closed, MainForm.SqlCon.State);
            }
        }

        [Fact]
        public void MetadataSpyListsTheTablesOfEachCompany()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                UI.Click(form, "metadataSpyToolStripMenuItem");
                MetadataSpy spy = Application.OpenForms.OfType<MetadataSpy>().Single();
                UI.Get<TextBox>(spy, "tbObject").Text = "Customer";
                UI.Get<Button>(spy, "btSearch").PerformClick();
                DataTable tables = (DataTable)UI.Get<DataGridView>(spy, "gridTables").DataSource;
                // One Customer table is listed for each company in the database.
                Assert.Equal(new[] { "Acme Ltd$Customer", "Globex S_p_A_$Customer" }, tables.Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
            }
        }

        [Fact]
        public void DownloadSymbolsZipsEveryPackageOrNothing()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                string zip = Path.Combine(server.State, "Symbols.zip");
                // The save dialog is answered with the zip path through UI.FileName.
                UI.Answer(() => UI.Click(form, "downloadSymbolsToolStripMenuItem"), UI.FileName(zip));
                using (ZipArchive archive = ZipFile.OpenRead(zip))
                    Assert.Equal(new[] { "Acme_Base Tools_1.0.0.0.app", "Acme_Sales Ext_1.0.0.0.app", "Acme_Sales Reports_1.0.0.0.app", "dependencies.txt",
                        "Globex_Label Printing_2.0.0.0.app", "Microsoft_Application_14.0.0.0.app", "Microsoft_System_14.0.0.0.app" },
                        archive.Entries.Select(e => e.FullName).OrderBy(n => n));

                // An app known only as uninstalled has no package on the server.
                File.Delete(zip);
                // With the unpublished app listed, the count stays 7, so apps without a server
                // package are skipped instead of failing the download.
                UI.Click(form, "viewUnpublishedAppToolStripMenuItem");
                UI.Answer(() => UI.Click(form, "downloadSymbolsToolStripMenuItem"), UI.FileName(zip));
                using (ZipArchive archive = ZipFile.OpenRead(zip))
                    Assert.Equal(7, archive.Entries.Count);

                File.Delete(zip);
                // Deleting one package from the server's store makes its download answer 404, and
                // then no zip is written at all.
                File.Delete(server.Store("Microsoft_System_14.0.0.0.app"));
                UI.Answer(() => UI.Click(form, "downloadSymbolsToolStripMenuItem"), UI.FileName(zip));
                Assert.False(File.Exists(zip));
                Assert.Contains("404", UI.Log(form));
            }
        }

        [Fact]
        public void Platform17IsListedFromItsOwnTables()
        {
            string seed = Path.Combine(UI.Home, "seed17.sql");
            File.WriteAllText(seed, @"CREATE TABLE [$ndo$dbproperty] ([applicationversion] TEXT); INSERT INTO [$ndo$dbproperty] VALUES ('17.0.1.0');
                CREATE TABLE [Published Application] ([ID], [Package ID], [Name], [Publisher], [Version Major], [Version Minor], [Version Build], [Version Revision], [Package Type]);
                INSERT INTO [Published Application] VALUES ('a1', 'p1', 'Core', 'Acme', 17, 0, 0, 0, 0), ('a2', 'p2', 'Addon', 'Acme', 17, 1, 0, 0, 0);
                CREATE TABLE [NAV App Installed App] ([Package ID]); INSERT INTO [NAV App Installed App] VALUES ('p1');
                CREATE TABLE [Application Dependency] ([Package ID], [Dependency App ID]); INSERT INTO [Application Dependency] VALUES ('p2', 'a1');
                CREATE TABLE [$ndo$navappuninstalledapp] ([appid], [name], [publisher], [version]);");
            using (Server server = new Server(seed))
            {
                MainForm form = server.Connect();
                // Core is installed through package p1; Addon's package p2 depends on app a1,
                // which is Core, so Addon shows Published with one dependency.
                Assert.Equal(new[] { "Addon 17.1.0.0 Published 1", "Core 17.0.0.0 Installed" }, UI.Rows(form));
            }
        }
    }
}

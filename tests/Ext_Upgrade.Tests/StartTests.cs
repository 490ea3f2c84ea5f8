/*
 * Tests of the main window that need no server. They cover restoring and saving the window's place
 * through Profiles.xml, saving the development paths, column sorting, clearing the log, comparing
 * versions and how AddAppToList merges entries. UI.Start writes the given settings XML into
 * Profiles.xml before it creates the window. Setting reads one value back from that file after an
 * action.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Ext_Upgrade.Tests
{
    public class StartTests
    {
        /// <summary>
        /// UI.Start wraps this in &lt;profiles&gt;, so each value sits under profiles/settings,
        /// where Setting looks for it.
        /// </summary>
        const string Place = "<settings><formtop>40</formtop><formleft>50</formleft><formheight>500</formheight><formwidth>700</formwidth><splitsize>120</splitsize></settings>";

        static string Setting(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(UI.ProfilesFile);
            XmlNode node = doc.SelectSingleNode("profiles/settings/" + name);
            // A missing node gives null, so the test fails on a mismatch instead of throwing here.
            return node == null ? null : node.InnerText;
        }

        [Fact]
        public void StartRestoresThePlaceOfTheWindow()
        {
            MainForm form = UI.Start(Place);
            Assert.Equal(40, form.Top);
            Assert.Equal(50, form.Left);
            Assert.Equal(500, form.Height);
            Assert.Equal(700, form.Width);
            Assert.Equal(120, UI.Get<SplitContainer>(form, "splitContainer1").SplitterDistance);
            Assert.NotNull(form.Icon);
            // Disconnect stays disabled because no profile has been connected.
            Assert.False(UI.Get<ToolStripItem>(form, "disconnectToolStripMenuItem").Enabled);
        }

        [Fact]
        public void ExitWritesThePlaceOfTheWindow()
        {
            MainForm form = UI.Start(Place);
            form.Width = 650;
            UI.Get<SplitContainer>(form, "splitContainer1").SplitterDistance = 100;
            // Exit writes the current place back: top keeps 40, while width and splitter hold the
            // new 650 and 100.
            UI.Click(form, "exitToolStripMenuItem");
            Assert.Equal("650", Setting("formwidth"));
            Assert.Equal("40", Setting("formtop"));
            Assert.Equal("100", Setting("splitsize"));
        }

        [Fact]
        public void DevelopmentPathIsSavedAndApplied()
        {
            MainForm form = UI.Start();
            UI.Answer(() => UI.Click(form, "developmentPathToolStripMenuItem"), UI.Window<PathForm>(f =>
            {
                // Several folders separated by CRLF are kept as one string in DevelPath.
                UI.Get<TextBox>(f, "tbPath").Text = "/tmp/a\r\n/tmp/b";
                UI.Get<TextBox>(f, "tbTxt2AlPath").Text = "/tmp/txt";
                UI.Get<TextBox>(f, "tbUpgradePfx").Text = "UPG";
                UI.Get<Button>(f, "btOK").PerformClick();
            }));
            Assert.Equal("/tmp/a\r\n/tmp/b", MainForm.DevelPath);
            Assert.Equal("/tmp/txt", MainForm.Txt2AlPath);
            Assert.Equal("UPG", MainForm.UpgradePrefix);
            Assert.Equal("/tmp/txt", Setting("txt2al"));
            Assert.Equal("UPG", Setting("upgradeprefix"));
        }

        [Fact]
        public void ColumnClickSortsAndASecondReverses()
        {
            MainForm form = UI.Start();
            form.Apps.Add(new App { Name = "B", Publisher = "P", Version = "2.0.0.0", AppID = "b" });
            form.Apps.Add(new App { Name = "A", Publisher = "P", Version = "3.0.0.0", AppID = "a" });
            form.Apps.Add(new App { Name = "C", Publisher = "P", Version = "1.0.0.0", AppID = "c" });
            form.RefreshList();
            ListView list = UI.Get<ListView>(form, "extList");
            // OnColumnClick is protected, so it is called through reflection; column 2 holds the
            // version.
            UI.Call(list, "OnColumnClick", new ColumnClickEventArgs(2));
            Assert.Equal(new[] { "C 1.0.0.0 Available", "B 2.0.0.0 Available", "A 3.0.0.0 Available" }, UI.Rows(form));
            // A second click on the same column reverses the order.
            UI.Call(list, "OnColumnClick", new ColumnClickEventArgs(2));
            Assert.Equal(new[] { "A 3.0.0.0 Available", "B 2.0.0.0 Available", "C 1.0.0.0 Available" }, UI.Rows(form));
        }

        [Fact]
        public void ClearLogEmptiesTheLog()
        {
            MainForm form = UI.Start();
            form.AddLog("something");
            UI.Click(form, "clearLogToolStripMenuItem");
            Assert.Equal("", UI.Log(form));
        }

        [Fact]
        public void IsVersionGreaterComparesEachPart()
        {
            MainForm form = new MainForm();
            Assert.True(form.IsVersionGreater("2.0.0.0", "1.9.9.9"));
            Assert.True(form.IsVersionGreater("1.2.0.0", "1.1.9.9"));
            Assert.True(form.IsVersionGreater("1.1.2.0", "1.1.1.9"));
            Assert.True(form.IsVersionGreater("1.1.1.2", "1.1.1.1"));
            Assert.False(form.IsVersionGreater("1.1.1.1", "1.1.1.1"));
            Assert.False(form.IsVersionGreater("1.0.0.0", "1.0.0.1"));
            Assert.False(form.IsVersionGreater("2.0.0", "1.0.0"));
            Assert.False(form.IsVersionGreater("2.0.0.0", "1.0.0"));
        }

        [Fact]
        public void AddAppToListKeepsOneFolderPackageAnApp()
        {
            MainForm form = new MainForm();
            UI.Call(form, "AddAppToList", new App { Name = "X", Publisher = "P", Version = "1.0.0.0" });
            UI.Call(form, "AddAppToList", new App { Name = "X", Publisher = "P", Version = "1.1.0.0" });
            UI.Call(form, "AddAppToList", new App { Name = "X", Publisher = "P", Version = "1.0.5.0" });
            Assert.Equal(new List<string> { "1.1.0.0" }, form.Apps.ConvertAll(a => a.Version));

            form.Apps.Clear();
            UI.Call(form, "AddAppToList", new App { Name = "Y", Publisher = "P", Version = "2.0.0.0", AppID = "y", Status = Status.Installed });
            UI.Call(form, "AddAppToList", new App { Name = "Y", Publisher = "P", Version = "1.0.0.0" });
            // An entry with an AppID and Installed status is not replaced by a lower folder
            // version of the same app.
            Assert.Equal(new List<Status> { Status.Installed }, form.Apps.ConvertAll(a => a.Status));
        }
    }
}

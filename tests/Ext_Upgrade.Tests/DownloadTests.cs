/*
 * Exercises the Download window against a server process that each test starts and then disposes,
 * which kills it. Open clicks the main menu item, checks that the only platform offered is V140
 * and selects it. Pick then selects one app row in lstApp. The tests read the change list, the
 * version combo and the main window's log and rows.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Ext_Upgrade.Tests
{
    public class DownloadTests
    {
        static Download Open(MainForm form)
        {
            UI.Click(form, "downloadAppToolStripMenuItem");
            Download download = Application.OpenForms.OfType<Download>().Single();
            ComboBox platforms = UI.Get<ComboBox>(download, "cbPlatform");
            Assert.Equal(new[] { "V140" }, platforms.Items.Cast<string>());
            platforms.SelectedIndex = 0;
            return download;
        }

        static string[] Texts(ListView list, int column)
        {
            // SubItems[0] is the item itself, so column 0 yields each row's own Text.
            return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
        }

        static void Pick(Download download, string app)
        {
            foreach (ListViewItem item in UI.Get<ListView>(download, "lstApp").Items)
                item.Selected = item.Text == app;
            // DoEvents runs the queued selection events, so the change list and version combo are
            // filled before the caller reads them.
            Application.DoEvents();
        }

        [Fact]
        public void DownloadListsNewerAppsAndPublishesTheChosenOne()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                Download download = Open(form);
                ListView apps = UI.Get<ListView>(download, "lstApp");
                Assert.Equal(new[] { "Sales Ext 1.2.0.0", "Warehouse Tools 2.0.0.0" }, apps.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));

                Pick(download, "Sales Ext");
                ListView changes = UI.Get<ListView>(download, "lstChange");
                Assert.Equal(new[] { "1.1.0.0", "1.2.0.0", "1.2.0.0" }, Texts(changes, 0));
                Assert.Equal(new[] { "201", "214", "215" }, Texts(changes, 1));
                ComboBox versions = UI.Get<ComboBox>(download, "cbVersion");
                Assert.Equal(new[] { "1.1.0.0", "1.2.0.0" }, versions.Items.Cast<string>());
                Assert.Equal("1.2.0.0", versions.Text);

                // Yes answers the one message box that the download raises; Answer fails the test
                // if no box is shown.
                UI.Answer(() => UI.Get<Button>(download, "btDownload").PerformClick(), UI.Yes);
                Assert.Contains("Publishing Acme_Sales Ext_1.2.0.0.app... done.", UI.Log(form));
                Assert.Contains("Sales Ext 1.2.0.0 Published", UI.Rows(form));
            }
        }

        [Fact]
        public void AnErrorAnswerIsShownAndNothingIsPublished()
        {
            using (Server server = new Server())
            {
                MainForm form = server.Connect();
                Download download = Open(form);
                Pick(download, "Sales Ext");
                UI.Get<ComboBox>(download, "cbVersion").SelectedIndex = 0;
                // Two boxes are expected, the confirmation and then the error; Yes records each
                // text in UI.Messages, so Last() is the error.
                UI.Answer(() => UI.Get<Button>(download, "btDownload").PerformClick(), UI.Yes, UI.Yes);
                Assert.Equal("The package of Sales Ext 1.1.0.0 is no longer available.", UI.Messages.Last());
                Assert.DoesNotContain("Publishing", UI.Log(form));
                Assert.DoesNotContain("Sales Ext 1.1.0.0 Published", UI.Rows(form));
            }
        }
    }
}

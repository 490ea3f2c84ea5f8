using System.IO;
using Xunit;

namespace Ext_Upgrade.Tests
{
    public class Txt2ALTests
    {
        [Fact]
        public void TextToALConvertsTheFolderAndLogsTheOutput()
        {
            MainForm form = UI.Start();
            string folder = Directory.CreateDirectory(Path.Combine(UI.Home, "txt2al")).FullName;
            File.WriteAllText(Path.Combine(folder, "TAB50000.txt"), "OBJECT Table 50000 Item Extra");
            File.WriteAllText(Path.Combine(folder, "COD50001.txt"), "OBJECT Codeunit 50001 Posting");
            MainForm.Txt2AlPath = folder;
            MainForm.RtcPath = Server.Root + "/stubs/rtc";
            UI.Answer(() => UI.Click(form, "textToALToolStripMenuItem"), UI.Yes);
            Assert.Contains("OBJECT Table 50000 Item Extra", File.ReadAllText(Path.Combine(folder, "TAB50000.al")));
            Assert.True(File.Exists(Path.Combine(folder, "COD50001.al")));
            Assert.Contains("Converted TAB50000.txt to TAB50000.al", UI.Log(form));
            Assert.Contains("Converted COD50001.txt to COD50001.al", UI.Log(form));
        }

        [Fact]
        public void AMissingFolderRunsNothing()
        {
            MainForm form = UI.Start();
            MainForm.Txt2AlPath = Path.Combine(UI.Home, "missing");
            MainForm.RtcPath = Server.Root + "/stubs/rtc";
            UI.Answer(() => UI.Click(form, "textToALToolStripMenuItem"), UI.Yes, UI.Yes);
            Assert.Equal("Txt 2 AL path is not valid", UI.Messages[UI.Messages.Count - 1]);
            Assert.Equal("", UI.Log(form));
        }
    }
}

/*
 * Tests of the Text to AL menu item. Each test writes .txt object files into a folder, points
 * Txt2AlPath at it and RtcPath at stubs/rtc, and answers the confirmation with Yes. It then checks
 * the .al files written and the per-file lines in the main log. A missing folder must stop the run
 * before anything is logged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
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
            // The content of the converted file is checked later, so the text must come through
            // the conversion.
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
        public void TextToALLogsAllTheOutputOfALargeFolder()
        {
            MainForm form = UI.Start();
            string folder = Directory.CreateDirectory(Path.Combine(UI.Home, "txt2al-large")).FullName;
            // 1,800 objects: the tool prints more than the 64 KiB that a pipe holds.
            for (int i = 50000; i < 51800; i++)
                File.WriteAllText(Path.Combine(folder, "TAB" + i + ".txt"), "OBJECT Table " + i);
            MainForm.Txt2AlPath = folder;
            MainForm.RtcPath = Server.Root + "/stubs/rtc";
            // A program that waits for the tool's end before reading waits for ever: the tool is
            // stopped after a minute, so the test fails instead.
            using (new Timer(_ => Stop("Txt2AL.exe"), null, 60000, Timeout.Infinite))
                UI.Answer(() => UI.Click(form, "textToALToolStripMenuItem"), UI.Yes);
            // The line for the last file proves that all of the tool's output was read, not just
            // the first pipe-full.
            Assert.Contains("Converted TAB51799.txt to TAB51799.al", UI.Log(form));
        }

        /// <summary>
        /// Scans /proc/&lt;pid&gt;/cmdline for the command and kills each match; entries that
        /// vanish, cannot be read or are not numeric throw and are skipped.
        /// </summary>
        static void Stop(string command)
        {
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                try
                {
                    if (File.ReadAllText(dir + "/cmdline").Contains(command))
                        Process.GetProcessById(int.Parse(Path.GetFileName(dir))).Kill();
                }
                catch (Exception)
                {
                }
            }
        }

        [Fact]
        public void AMissingFolderRunsNothing()
        {
            MainForm form = UI.Start();
            MainForm.Txt2AlPath = Path.Combine(UI.Home, "missing");
            MainForm.RtcPath = Server.Root + "/stubs/rtc";
            // Two boxes are expected: the confirmation, then the error, which is the last text
            // recorded in Messages.
            UI.Answer(() => UI.Click(form, "textToALToolStripMenuItem"), UI.Yes, UI.Yes);
            Assert.Equal("Txt 2 AL path is not valid", UI.Messages[UI.Messages.Count - 1]);
            // An empty log shows that the tool was never run.
            Assert.Equal("", UI.Log(form));
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Ext_Upgrade.Tests
{
    /// <summary>
    /// Drives the program's windows as a user does: menu items, column clicks, and dialogs
    /// answered by a timer while the modal call runs. The run gets a HOME of its own (Mono reads
    /// HOME once, so XDG_CONFIG_HOME points its settings and trust store there).
    /// </summary>
    static class UI
    {
        public static readonly string Home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ext-upgrade-" + Guid.NewGuid().ToString("n"))).FullName;
        public static readonly List<string> Messages = new List<string>();

        static UI()
        {
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home + "/.config");

            // The update server stand-in is the program's proxy for the whole run; its CA is
            // trusted in this HOME only.
            int port = Server.FreePort();
            Process updates = Server.Run("updateserver", "\"" + Home + "/updates\" --port " + port);
            // The runner loads the tests in a domain of its own and unloads it at the end
            // (DomainUnload); run in the default domain, only ProcessExit is raised.
            EventHandler stop = (s, e) =>
            {
                if (!updates.HasExited)
                    updates.Kill();
            };
            AppDomain.CurrentDomain.DomainUnload += stop;
            AppDomain.CurrentDomain.ProcessExit += stop;
            ProcessStartInfo trust = new ProcessStartInfo("cert-sync", "--user \"" + Home + "/updates/ca.pem\"");
            trust.UseShellExecute = false;
            trust.RedirectStandardOutput = true;
            Process.Start(trust).StandardOutput.ReadToEnd();
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        }

        public static string ProfilesFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ext Upgrade", "Profiles.xml"); }
        }

        /// <summary>
        /// Writes Profiles.xml with the given content of its root and opens the main window.
        /// </summary>
        public static MainForm Start(string profiles = "")
        {
            foreach (Form f in new ArrayList(Application.OpenForms))
                f.Dispose();
            Directory.CreateDirectory(Path.GetDirectoryName(ProfilesFile));
            File.WriteAllText(ProfilesFile, "<profiles>" + profiles + "</profiles>");
            MainForm form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        public static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
        }

        public static void Click(Form form, string item)
        {
            Get<ToolStripItem>(form, item).PerformClick();
        }

        public static string Log(MainForm form)
        {
            return Get<TextBox>(form, "tbLog").Text;
        }

        /// <summary>
        /// The rows of the main list as "Name Version Status Dependencies".
        /// </summary>
        public static List<string> Rows(MainForm form)
        {
            return Get<ListView>(form, "extList").Items.Cast<ListViewItem>()
                .Select(i => (i.Text + " " + i.SubItems[2].Text + " " + i.SubItems[3].Text + " " + i.SubItems[6].Text).Trim()).ToList();
        }

        public static void Select(MainForm form, string name, string version)
        {
            foreach (ListViewItem item in Get<ListView>(form, "extList").Items)
                item.Selected = item.Text == name && item.SubItems[2].Text == version;
            Application.DoEvents();
        }

        /// <summary>
        /// Selects the row of that app and clicks the context menu's item, answering Yes.
        /// </summary>
        public static void Act(MainForm form, string name, string version, string item)
        {
            Select(form, name, version);
            Answer(() => Click(form, item), Yes);
        }

        /// <summary>
        /// Asserts that the log holds these texts in this order.
        /// </summary>
        public static void InOrder(MainForm form, params string[] texts)
        {
            int at = 0;
            foreach (string text in texts)
            {
                int found = Log(form).IndexOf(text, at);
                Assert.True(found >= 0, "\"" + text + "\" after " + at + " in:\n" + Log(form));
                at = found + text.Length;
            }
        }

        /// <summary>
        /// Runs act while each window that opens is handed, in turn, to the next answer; an
        /// answer returns false for a window it is not meant for.
        /// </summary>
        public static void Answer(Action act, params Func<Form, bool>[] answers)
        {
            int next = 0;
            HashSet<Form> done = new HashSet<Form>();
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                foreach (Form f in new ArrayList(Application.OpenForms))
                {
                    if (next < answers.Length && !(f is MainForm) && f.Visible && !done.Contains(f) && answers[next](f))
                    {
                        done.Add(f);
                        next++;
                    }
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                timer.Dispose();
            }
            Assert.Equal(answers.Length, next);
        }

        /// <summary>
        /// Answers a message box with Yes and keeps its text in Messages.
        /// </summary>
        public static bool Yes(Form f)
        {
            if (f.GetType().FullName != "System.Windows.Forms.MessageBox+MessageBoxForm")
                return false;
            Messages.Add(Get<string>(f, "msgbox_text"));
            f.DialogResult = DialogResult.Yes;
            return true;
        }

        /// <summary>
        /// Answers an Open or Save file dialog with the given path.
        /// </summary>
        public static Func<Form, bool> FileName(string path)
        {
            return f =>
            {
                if (f.GetType().FullName != "System.Windows.Forms.CommonDialog+DialogForm")
                    return false;
                List<Control> controls = All(f).ToList();
                controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                controls.OfType<Button>().First(b => b.Text.Contains("Open") || b.Text.Contains("Save")).PerformClick();
                return true;
            };
        }

        public static Func<Form, bool> Window<T>(Action<T> fill) where T : Form
        {
            return f =>
            {
                if (!(f is T))
                    return false;
                fill((T)f);
                return true;
            };
        }

        static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control d in All(child))
                    yield return d;
            }
        }
    }
}

/*
 * Starts a Python server script for one test and opens the main window connected to it. The ports
 * are found free when the Server is built, and the state lives in a fresh folder under the shared
 * test HOME. The constructor passes the SQL, dev and management ports and an optional seed file to
 * the script. It then exposes the management port through an environment variable. Connect types
 * the same ports into the connect dialog, and Dispose kills the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Ext_Upgrade.Tests
{
    /// <summary>
    /// The Business Central server stand-in on free ports, with a state folder of its own.
    /// </summary>
    sealed class Server : IDisposable
    {
        /// <summary>
        /// Five levels above the test binaries' folder is taken as the root that holds stubs/; Run
        /// and Connect both build paths from it.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        /// <summary>
        /// A new GUID folder for each Server keeps each test's database and packages apart; Store
        /// points into its packages subfolder.
        /// </summary>
        public readonly string State = Path.Combine(UI.Home, Guid.NewGuid().ToString("n"));
        /// <summary>
        /// Field initializers run before the constructor body, so both ports are set when it
        /// formats the command line.
        /// </summary>
        public readonly int SqlPort = FreePort(), DevPort = FreePort();
        readonly Process process;

        public Server(string seed = null)
        {
            // The management port is not kept in a field; it reaches the program only through
            // BC_MANAGEMENT_PORT.
            int management = FreePort();
            process = Run("bcserver", string.Format("\"{0}\" --sql-port {1} --dev-port {2} --management-port {3}{4}",
                State, SqlPort, DevPort, management, seed == null ? "" : " --seed \"" + seed + "\""));
            // The variable is process-wide, so the Server created last decides the value for every
            // window opened after it.
            Environment.SetEnvironmentVariable("BC_MANAGEMENT_PORT", management.ToString());
        }

        public string Store(string file)
        {
            return Path.Combine(State, "packages", file);
        }

        /// <summary>
        /// Opens the main window and connects through File > Connect..., typing the profile that
        /// the README lists, on this server's ports.
        /// </summary>
        public MainForm Connect(string password = "upgrade", string rtc = "/stubs/rtc")
        {
            MainForm form = UI.Start();
            UI.Answer(() => UI.Click(form, "connectToolStripMenuItem"), UI.Window<ConnectForm>(f =>
            {
                UI.Get<ComboBox>(f, "cbProfile").Text = "test";
                UI.Get<TextBox>(f, "tbServer").Text = "127.0.0.1," + SqlPort;
                UI.Get<TextBox>(f, "tbDatabase").Text = "BC140";
                UI.Get<TextBox>(f, "tbUser").Text = "ext";
                UI.Get<TextBox>(f, "tbPassword").Text = password;
                UI.Get<TextBox>(f, "tbInstance").Text = "BC140";
                UI.Get<TextBox>(f, "tbPort").Text = DevPort.ToString();
                UI.Get<TextBox>(f, "tbRtcPath").Text = Root + rtc;
                UI.Get<Button>(f, "btConnect").PerformClick();
            }));
            return form;
        }

        /// <summary>
        /// Starts a stand-in of stubs/ and waits until it is ready.
        /// </summary>
        public static Process Run(string standIn, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + Root + "/stubs/" + standIn + "/server.py\" " + arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            Process process = Process.Start(start);
            // Reading one line blocks until the script prints its first output, which marks it as
            // ready; output after that line is never read.
            process.StandardOutput.ReadLine();
            return process;
        }

        public static int FreePort()
        {
            // Binding port 0 lets the OS choose an unused loopback port, which is read back and
            // released for the script to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // WaitForExit after Kill ensures the process has ended before the next test begins.
            process.Kill();
            process.WaitForExit();
        }
    }
}

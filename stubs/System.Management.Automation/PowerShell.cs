// Stand-in for Windows PowerShell's System.Management.Automation, which does not run under Mono.
// It holds only the members the program calls. A runspace with no module imported knows no
// command; otherwise each script goes to the Business Central server stand-in's management port
// (127.0.0.1, port BC_MANAGEMENT_PORT, 7045 by default), which carries the cmdlet out and answers
// one line for each error.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace System.Management.Automation
{
    public class ErrorRecord
    {
        private readonly string message;

        public ErrorRecord(string message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return message;
        }
    }

    public class PSDataStreams
    {
        public List<ErrorRecord> Error { get; } = new List<ErrorRecord>();
    }

    public class PSVariableIntrinsics
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object GetValue(string name)
        {
            object value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        internal void Set(string name, object value)
        {
            values[name] = value;
        }
    }

    public class SessionStateProxy
    {
        public PSVariableIntrinsics PSVariable { get; } = new PSVariableIntrinsics();
    }

    public class PowerShell : IDisposable
    {
        private readonly StringBuilder script = new StringBuilder();

        public Runspaces.Runspace Runspace { get; set; }
        public PSDataStreams Streams { get; } = new PSDataStreams();
        public bool HadErrors { get { return Streams.Error.Count > 0; } }

        public static PowerShell Create()
        {
            return new PowerShell();
        }

        public PowerShell AddScript(string text)
        {
            script.AppendLine(text);
            return this;
        }

        /// <summary>
        /// Unlike Windows PowerShell, whose Invoke returns the pipeline's output objects, this stub
        /// returns nothing and only fills Streams.Error.
        /// </summary>
        public void Invoke()
        {
            string text = script.ToString().Trim();
            if (Runspace == null || Runspace.Modules.Count == 0)
            {
                string command = text.Split(' ')[0];
                Streams.Error.Add(new ErrorRecord("The term '" + command + "' is not recognized as the name of a cmdlet, function, script file, or operable program. Check the spelling of the name, or if a path was included, verify that the path is correct and try again."));
                return;
            }
            try
            {
                int port;
                if (!int.TryParse(Environment.GetEnvironmentVariable("BC_MANAGEMENT_PORT"), out port))
                    port = 7045;
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    NetworkStream stream = client.GetStream();
                    byte[] request = Encoding.UTF8.GetBytes(text + "\n");
                    stream.Write(request, 0, request.Length);
                    client.Client.Shutdown(SocketShutdown.Send);
                    StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Length > 0)
                            Streams.Error.Add(new ErrorRecord(line));
                    }
                }
            }
            catch (Exception ex)
            {
                Streams.Error.Add(new ErrorRecord("The server instance did not answer: " + ex.Message));
            }
        }

        /// <summary>
        /// Each script opens and closes its own connection, so there is nothing left to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace System.Management.Automation.Runspaces
{
    public class InitialSessionState
    {
        internal List<string> Modules { get; } = new List<string>();

        public static InitialSessionState CreateDefault()
        {
            return new InitialSessionState();
        }

        public void ImportPSModule(string[] name)
        {
            Modules.AddRange(name);
        }
    }

    public class Runspace
    {
        internal List<string> Modules { get; }
        public SessionStateProxy SessionStateProxy { get; } = new SessionStateProxy();

        internal Runspace(InitialSessionState initial)
        {
            Modules = initial.Modules;
        }

        public void Open()
        {
            // Unlike Windows PowerShell, which sets up the full session state on Open, this stub
            // only defines $Error, as an empty ArrayList.
            SessionStateProxy.PSVariable.Set("Error", new ArrayList());
        }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace(InitialSessionState initial)
        {
            return new Runspace(initial);
        }
    }
}

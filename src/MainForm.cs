/*
 * Main window of a desktop tool that lists extension apps known to a SQL Server database and to
 * local development folders, and drives their lifecycle through PowerShell cmdlets. GetExtensions
 * rebuilds the shared Apps list from database tables, the uninstalled-apps table and any .app
 * files under the configured folders, then links dependencies in both directions. RefreshList
 * turns that list into sorted, colour-coded rows whose Tag holds each App. Menu handlers check the
 * selected app's Status, ask for confirmation, then call Do* helpers that each run one cmdlet in
 * the runspace opened by LoadRtc; most helpers reload Apps on success, and the handler ends with
 * RefreshList. Connection and settings state sits in static members, loaded from Profiles.xml when
 * the form loads and saved when it closes.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Net;
using System.IO.Compression;

namespace Ext_Upgrade
{
    public partial class MainForm : Form
    {
        private const int COMMAND_TIMEOUT = 14400;

        public const string UPGRADE_URL = "https://support.vendor.example:8050/rpc.aspx";

        /// <summary>
        /// Created in the constructor around extList; extList_ColumnClick changes its Column and
        /// Descending and then asks the list to sort again.
        /// </summary>
        private ListViewColumnSorter lvSorter;
        /// <summary>
        /// Set by GetExtensions from a sysobjects lookup; when true the app queries read
        /// "[Published Application]", otherwise "[NAV App]".
        /// </summary>
        private bool hasPublAppsTable; 
        /// <summary>
        /// Set by GetExtensions; when false the whole query of published and installed apps is
        /// skipped, including the Apps.Clear that precedes it.
        /// </summary>
        private bool hasInstAppsTable;

        public string PlatFilter { get; set; }
        public string PlatPrefix { get; set; }
        /// <summary>
        /// GetExtensions compares this with 17 to choose which dependency table to read.
        /// </summary>
        public int PlatInt { get; set; }

        /// <summary>
        /// Holds server apps, unpublished entries and folder files together; every Get* lookup
        /// scans it front to back, so its order decides which entry a first-match lookup returns.
        /// </summary>
        public List<App> Apps { get; set; }
        /// <summary>
        /// Set in the constructor so static members such as DoConnect and LoadRtc can log to and
        /// refresh the single form.
        /// </summary>
        public static MainForm Current { get; set; }
        /// <summary>
        /// Opened by DoConnect and closed by the Disconnect handler; every query in this class runs
        /// on this one connection.
        /// </summary>
        public static SqlConnection SqlCon { get; set; }

        /// <summary>
        /// Opened by LoadRtc; ExecutePS runs each script here, so LoadRtc has to have run before
        /// any cmdlet call.
        /// </summary>
        private static Runspace runspace;

        /// <summary>
        /// Passed as -ServerInstance to every cmdlet and used as the path segment of the
        /// development endpoint in DoDownloadPackage.
        /// </summary>
        public static string InstanceName { get; set; }
        /// <summary>
        /// Cleared by DoConnect and filled by GetExtensions only when its lookup query succeeds and
        /// returns a row.
        /// </summary>
        public static string InstanceID { get; set; }
        public static string DatabaseName { get; set; }
        /// <summary>
        /// Port of the localhost development endpoint that DoDownloadPackage requests packages
        /// from.
        /// </summary>
        public static int DevelopPort { get; set; }
        /// <summary>
        /// Root element is profiles; window geometry and paths live under profiles/settings.
        /// </summary>
        public static XmlDocument XmlConf { get; set; }
        /// <summary>
        /// May hold several folders, one per line; GetExtensions scans each one and its subfolders
        /// for .app files.
        /// </summary>
        public static string DevelPath { get; set; }
        public static string UpgradePrefix { get; set; }
        /// <summary>
        /// Folder from which the Text to AL handler starts Txt2AL.exe.
        /// </summary>
        public static string RtcPath { get; set; }
        /// <summary>
        /// Folder passed to Txt2AL as both source and target.
        /// </summary>
        public static string Txt2AlPath { get; set; }

        public MainForm()
        {
            InitializeComponent();

            Current = this;

            Apps = new List<App>();

            // The sorter is bound to extList so it can compare that list's rows by the chosen
            // column.
            lvSorter = new ListViewColumnSorter(extList);

            extList.ListViewItemSorter = lvSorter;

            // Assigns the process-wide protocol for HttpWebRequest, so later requests from this
            // process negotiate TLS 1.2 only.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Filled by LoadXML; SaveXML writes to it, so SaveXML works only after LoadXML has run.
        /// </summary>
        static string xmlFileName;
        /// <summary>
        /// Creates an "Ext Upgrade" folder under the roaming application-data folder when missing,
        /// then loads Profiles.xml from it or starts an empty document with just the profiles root.
        /// </summary>
        private void LoadXML()
        {
            DirectoryInfo xmldirectory = new DirectoryInfo(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\Ext Upgrade");
            if (!xmldirectory.Exists)
            {
                xmldirectory.Create();
            }

            XmlConf = new XmlDocument();

            xmlFileName = xmldirectory.FullName + @"\Profiles.xml";
            if (new System.IO.FileInfo(xmlFileName).Exists)
            {
                XmlConf.Load(xmlFileName);
            }
            else
            {
                // A missing file yields an empty profiles root so every later SelectSingleNode
                // under profiles/settings just returns null instead of failing.
                XmlConf.LoadXml("<profiles />");
            }
        }

        public static void SaveXML()
        {
            XmlConf.Save(xmlFileName);
        }

        /// <summary>
        /// LoadXML must come first because every setting below is read from XmlConf; controls stay
        /// disabled until a connection succeeds.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            LoadXML();

            EnableControls(false);

            XmlNode node;

            node = XmlConf.SelectSingleNode("profiles/settings/formtop");
            if (node != null)
            {
                // int.Parse throws on a non-numeric value, which would abort the rest of the load.
                this.Top = int.Parse(node.InnerText);
            }
            // The clamp applies even when no value was saved: a saved top of -5 becomes 10, and so
            // does a non-positive designer default.
            if (this.Top <= 0)
            {
                this.Top = 10;
            }

            node = XmlConf.SelectSingleNode("profiles/settings/formleft");
            if (node != null)
            {
                this.Left = int.Parse(node.InnerText);
            }
            if (this.Left <= 0)
            {
                this.Left = 10;
            }

            node = XmlConf.SelectSingleNode("profiles/settings/formheight");
            if (node != null)
            {
                this.Height = int.Parse(node.InnerText);
            }
            // Height and width below 10 are raised to 30, so a saved height of 4 gives a 30-pixel
            // window.
            if (this.Height < 10)
            {
                this.Height = 30;
            }

            node = XmlConf.SelectSingleNode("profiles/settings/formwidth");
            if (node != null)
            {
                this.Width = int.Parse(node.InnerText);
            }
            if (this.Width < 10)
            {
                this.Width = 30;
            }

            node = XmlConf.SelectSingleNode("profiles/settings/splitsize");
            // The SplitterDistance setter throws for values that don't fit the current panels, and
            // int.Parse throws on bad text; both are swallowed so the designer's 225 stays.
            try
            {
                if (node != null)
                {
                    this.splitContainer1.SplitterDistance = int.Parse(node.InnerText);
                }
            }
            catch
            {
            }

            DevelPath = "";
            node = XmlConf.SelectSingleNode("profiles/settings/develpath");
            if (node != null)
            {
                DevelPath = node.InnerText;
            }

            Txt2AlPath = "";
            node = XmlConf.SelectSingleNode("profiles/settings/txt2al");
            if (node != null)
            {
                Txt2AlPath = node.InnerText;
            }

            UpgradePrefix = "";
            node = XmlConf.SelectSingleNode("profiles/settings/upgradeprefix");
            if (node != null)
            {
                UpgradePrefix = node.InnerText;
            }

            // A last used profile triggers an automatic connect through a hidden ConnectForm; when
            // LoadProfile returns false nothing connects and the form stays disabled.
            node = XmlConf.SelectSingleNode("profiles/settings/lastprofile");
            if (node != null)
            {
                ConnectForm cf = new ConnectForm();
                cf.LoadProfiles();
                if (cf.LoadProfile(node.InnerText))
                {
                    cf.Connect();
                }
            }
        }

        /// <summary>
        /// Connect is enabled exactly when the others are not; the per-app context menu is attached
        /// only while connected, so no app action can start without a connection.
        /// </summary>
        private void EnableControls(bool enable)
        {
            this.connectToolStripMenuItem.Enabled = !enable;
            this.disconnectToolStripMenuItem.Enabled = enable;
            this.publishToolStripMenuItem.Enabled = enable;
            this.refreshToolStripMenuItem.Enabled = enable;
            this.downloadSymbolsToolStripMenuItem.Enabled = enable;
            this.uploadLicenseToolStripMenuItem.Enabled = enable;
            this.downloadAppToolStripMenuItem.Enabled = enable;

            if (enable)
            {
                extList.ContextMenuStrip = contextMenuStrip1;
            }
            else
            {
                extList.ContextMenuStrip = null;
            }

        }

        /// <summary>
        /// Passing newLine false leaves the line open, so the "done." or error logged after a long
        /// cmdlet lands on the same line.
        /// </summary>
        public void AddLog(string txt, bool newLine = true)
        {
            this.tbLog.Text += txt + (newLine ? "\r\n" : "");
            this.tbLog.SelectionStart = this.tbLog.Text.Length;
            this.tbLog.ScrollToCaret();
            // Pumps pending window messages so the log repaints during long synchronous work;
            // other UI events can run inside this call as well.
            Application.DoEvents();
        }

        /// <summary>
        /// The first entry is an empty string standing for tables without a company prefix;
        /// GetSqlTables turns it into an empty prefix.
        /// </summary>
        private List<string> GetCompanies()
        {
            List<string> companies = new List<string>();
            companies.Add("");

            String query = "SELECT [Name] FROM [Company]";

            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(query, SqlCon);
            da.Fill(dt);
            foreach (DataRow dr in dt.Rows)
            {
                companies.Add(dr["Name"].ToString());
            }

            return companies;
        }

        /// <summary>
        /// Returns the first folder-file entry whose AppID matches, ignoring case, or null.
        /// </summary>
        private App GetAvailableApp(string appId)
        {
            App res = null;
            foreach (App app in Apps)
            {
                if ((app.Status == Status.Available) && app.AppID.Equals(appId, StringComparison.OrdinalIgnoreCase))
                {
                    res = app; break;
                }
            }
            return res;
        }

        private App GetOlderApp(string appId)
        {
            App res = null;
            foreach (App app in Apps)
            {
                if ((app.Status != Status.Available) && app.AppID.Equals(appId, StringComparison.OrdinalIgnoreCase))
                {
                    if ((res == null) || IsVersionGreater(res.Version, app.Version))
                    {
                        res = app;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the first server-side entry with the ID, Unpublished ones included; when several
        /// versions exist, their order in Apps decides which one.
        /// </summary>
        private App GetApp(string appId)
        {
            App res = null;
            foreach (App app in Apps)
            {
                if ((app.Status != Status.Available) && app.AppID.Equals(appId, StringComparison.OrdinalIgnoreCase))
                {
                    res = app; break;
                }
            }
            return res;
        }

        private App GetAppByNameOlderThan(string name, string publisher, string version, bool onlyInstalled = false)
        {
            App res = null;
            foreach (App app in Apps)
            {
                if ((app.Status != Status.Available) && (app.Status != Status.Unpublished) && (!onlyInstalled || (app.Status != Status.Published)))
                {
                    if (app.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && app.Publisher.Equals(publisher, StringComparison.OrdinalIgnoreCase) &&
                        IsVersionGreater(version, app.Version))
                    {
                        res = app; break;
                    }
                }
            }
            return res;
        }

        public App GetAppByName(string name, string publisher, string version = null)
        {
            App res = null;
            foreach (App app in Apps)
            {
                if (app.Status != Status.Available)
                {
                    if ((version == null) || app.Version.Equals(version, StringComparison.OrdinalIgnoreCase))
                    {
                        if (app.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && app.Publisher.Equals(publisher, StringComparison.OrdinalIgnoreCase))
                        {
                            res = app; break;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Server-side lookup by package ID; dependency rows name the depending app by package, so
        /// GetExtensions uses this to find it.
        /// </summary>
        private App GetPackage(string packageId)
        {
            App res = null;
            foreach (App app in Apps)
            {
                if ((app.Status != Status.Available) && app.PackageID.Equals(packageId, StringComparison.OrdinalIgnoreCase))
                {
                    res = app; break;
                }
            }
            return res;
        }

        /// <summary>
        /// A count above one means several packages of the same app are on the server; the
        /// unpublish and uninstall handlers then leave dependents alone.
        /// </summary>
        private List<App> GetPackages(string appId)
        {
            List<App> packs = new List<App>();

            foreach (App app in Apps)
            {
                if ((app.Status != Status.Available) && app.AppID.Equals(appId, StringComparison.OrdinalIgnoreCase))
                {
                    packs.Add(app);
                }
            }

            return packs;
        }

        /// <summary>
        /// Walks DependFrom as GetRequests walks RequestedBy. Each app appears after everything it
        /// depends on, so the list can be installed front to back. The root itself is never
        /// returned.
        /// </summary>
        private List<App> GetDependencies(App root)
        {
            List<App> list = new List<App>();
            List<App> batch = new List<App>();
            batch.Add(root);

            while (batch.Count > 0)
            {
                App app = batch[0];
                if (list.Contains(app))
                {
                    batch.RemoveAt(0);
                    continue;
                }
                if (app.DependFrom.Count == 0)
                {
                    list.Add(app);
                    batch.RemoveAt(0);
                    continue;
                }
                bool done = true;
                foreach (App app1 in app.DependFrom)
                {
                    if (!list.Contains(app1))
                    {
                        batch.Insert(0, app1);
                        done = false;
                    }
                }
                if (done)
                {
                    list.Add(app);
                    batch.RemoveAt(0);
                }
            }

            list.Remove(root);
            return list;
        }

        /// <summary>
        /// Mirror of GetDependencies over RequestedBy: apps that depend on root, each listed after
        /// everything that depends on it. With C requesting B and B requesting A, batch grows [A]
        /// to [B,A] to [C,B,A]; C is placed, then B, then A, and removing A returns [C,B], an order
        /// in which uninstalling works.
        /// </summary>
        private List<App> GetRequests(App root)
        {
            List<App> list = new List<App>();
            List<App> batch = new List<App>();
            batch.Add(root);

            while (batch.Count > 0)
            {
                App app = batch[0];
                // Diamond shapes push the same app more than once; a copy already placed is just
                // dropped.
                if (list.Contains(app))
                {
                    batch.RemoveAt(0);
                    continue;
                }
                if (app.RequestedBy.Count == 0)
                {
                    list.Add(app);
                    batch.RemoveAt(0);
                    continue;
                }
                // The app is placed only when all its requesters already are; otherwise they go in
                // front of it and it is revisited after them.
                bool done = true;
                foreach (App app1 in app.RequestedBy)
                {
                    if (!list.Contains(app1))
                    {
                        batch.Insert(0, app1);
                        done = false;
                    }
                }
                if (done)
                {
                    list.Add(app);
                    batch.RemoveAt(0);
                }
            }

            list.Remove(root);
            return list;
        }

        /// <summary>
        /// Only the first selected row counts; a row whose app vanished on the last reload carries
        /// a null Tag and yields null.
        /// </summary>
        private App GetSelected()
        {
            if (extList.SelectedItems.Count == 0)
                return null;
            if (extList.SelectedItems[0].Tag == null)
                return null;
            return (App)extList.SelectedItems[0].Tag;
        }

        public bool IsVersionGreater(string a, string b)
        {
            string[] arrayA = a.Split(new[] { '.' });
            string[] arrayB = b.Split(new[] { '.' });

            if (arrayA.Length != arrayB.Length)
                return false;

            if (arrayA.Length != 4)
                return false;

            if (Convert.ToInt32(arrayA[0]) > Convert.ToInt32(arrayB[0])) return true;
            if (Convert.ToInt32(arrayA[0]) < Convert.ToInt32(arrayB[0])) return false;

            if (Convert.ToInt32(arrayA[1]) > Convert.ToInt32(arrayB[1])) return true;
            if (Convert.ToInt32(arrayA[1]) < Convert.ToInt32(arrayB[1])) return false;

            if (Convert.ToInt32(arrayA[2]) > Convert.ToInt32(arrayB[2])) return true;
            if (Convert.ToInt32(arrayA[2]) < Convert.ToInt32(arrayB[2])) return false;

            return Convert.ToInt32(arrayA[3]) > Convert.ToInt32(arrayB[3]);
        }

        /// <summary>
        /// Adds app unless an existing entry for the same app makes it redundant. Entries match by
        /// AppID when it is non-empty (case-sensitive), else by name and publisher.
        /// </summary>
        private void AddAppToList(App app)
        {
            bool added = false;

            if (app.AppID.Length > 0)
            {
                foreach (App app1 in Apps)
                {
                    if (app1.AppID == app.AppID)
                    {
                        if (IsVersionGreater(app.Version, app1.Version))
                        {
                            if ((app1.Status == Status.Available) && (app.Status == Status.Available))
                            {
                                // The break right after Remove is required: advancing the foreach
                                // after changing the list would throw.
                                Apps.Remove(app1); break;
                            }
                        }
                        else
                        {
                            if (app.Status == Status.Available)
                            {
                                added = true; break;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (App app1 in Apps)
                {
                    if (app1.Name == app.Name && app1.Publisher == app.Publisher)
                    {
                        if (IsVersionGreater(app.Version, app1.Version))
                        {
                            if ((app1.Status == Status.Available) && (app.Status == Status.Available))
                            {
                                Apps.Remove(app1); break;
                            }
                        }
                        else
                        {
                            if (app.Status == Status.Available)
                            {
                                added = true; break;
                            }
                        }
                    }
                }
            }

            if (!added)
            {
                Apps.Add(app);
            }
        }

        /// <summary>
        /// Rebuilds Apps in a fixed order: server apps, then uninstalled ones, then folder files,
        /// so AddAppToList can weigh files against server versions; dependencies are linked last
        /// because GetPackage and GetApp search the finished list.
        /// </summary>
        private void GetExtensions()
        {
            // In sysobjects, xtype 'U' marks user tables; the two existence checks choose which
            // schema the later queries use.
            string query = "SELECT * FROM [sysobjects] WHERE [xtype] = 'U' AND [name] = 'Published Application'";
            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(query, SqlCon);
            da.Fill(dt);
            hasPublAppsTable = false;
            if (dt.Rows.Count > 0)
                hasPublAppsTable = true;

            query = "SELECT * FROM [sysobjects] WHERE [xtype] = 'U' AND [name] = 'NAV App Installed App'";
            dt = new DataTable();
            da = new SqlDataAdapter(query, SqlCon);
            da.Fill(dt);
            hasInstAppsTable = false;
            if (dt.Rows.Count > 0)
                hasInstAppsTable = true;

            // The lookup's table may not exist in every database; any failure is swallowed and
            // InstanceID stays as DoConnect left it.
            try
            {
                query = "SELECT [Instance ID] FROM [HOR Telemetry Setup$273c01ef-ee1f-4e74-8983-f0e22984460c] WHERE [Primary Key] = ''";
                dt = new DataTable();
                da = new SqlDataAdapter(query, SqlCon);
                da.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    InstanceID = dt.Rows[0]["Instance ID"].ToString();
                }
            }
            catch
            {
            }

            query = "SELECT [applicationversion] FROM [$ndo$dbproperty]";
            dt = new DataTable();
            da = new SqlDataAdapter(query, SqlCon);
            da.Fill(dt);
            PlatFilter = "";
            PlatPrefix = "";
            PlatInt = 0;
            if (dt.Rows.Count > 0)
            {
                string[] vers = dt.Rows[0]["applicationversion"].ToString().Split(new[] { '.' });
                PlatFilter = "V" + vers[0] + "0";
                PlatInt = Convert.ToInt32(vers[0]);
                PlatPrefix = vers[0];
            }

            if (hasInstAppsTable)
            {
                // Installed is 1 when any installed-app row shares the package ID; Last Version
                // comes from the uninstalled-apps table or is empty, and DoUpgrade reads it to
                // decide whether a data upgrade is due.
                query = @"SELECT [Name], [Publisher], [ID], [Version Major], [Version Minor], [Version Build], [Version Revision],
                [Package ID], [Package Type],
                CASE WHEN EXISTS (SELECT TOP 1 NULL FROM [NAV App Installed App] i WHERE i.[Package ID] = a.[Package ID]) THEN 1 ELSE 0 END [Installed],
                COALESCE((SELECT version FROM [$ndo$navappuninstalledapp] u WHERE u.appid = a.ID), '') [Last Version]
                FROM {0} a";

                // The {0} token is swapped for whichever app table this database has.
                query = query.Replace("{0}", hasPublAppsTable ? "[Published Application]" : "[NAV App]");
                dt = new DataTable();
                da = new SqlDataAdapter(query, SqlCon);
                da.Fill(dt);
                Apps.Clear();

                foreach (DataRow dr in dt.Rows)
                {
                    App app = new App();
                    app.AppID = dr["ID"].ToString();
                    app.PackageID = dr["Package ID"].ToString();
                    app.Version = dr["Version Major"].ToString() + '.' + dr["Version Minor"].ToString() + '.' + dr["Version Build"].ToString() + '.' + dr["Version Revision"].ToString();
                    app.Publisher = dr["Publisher"].ToString();
                    app.LastVersion = dr["Last Version"].ToString();
                    app.Name = dr["Name"].ToString();
                    if (dr["Installed"].ToString() == "1")
                        app.Status = Status.Installed;
                    else
                        app.Status = Status.Published;
                    AddAppToList(app);
                }
            }

            // Only while the menu item is checked: apps recorded as uninstalled whose ID no
            // published row has any more are added as Unpublished, without a package ID.
            if (this.viewUnpublishedAppToolStripMenuItem.Checked)
            {
                query = @"SELECT a.[name], a.[publisher], a.[appid], a.[version]
                    FROM [$ndo$navappuninstalledapp] a
                    WHERE NOT EXISTS (SELECT TOP 1 NULL FROM {0} a2 WHERE a2.[ID] = a.[appid])";

                query = query.Replace("{0}", hasPublAppsTable ? "[Published Application]" : "[NAV App]");

                dt = new DataTable();
                da = new SqlDataAdapter(query, SqlCon);
                da.Fill(dt);

                foreach (DataRow dr in dt.Rows)
                {
                    App app = new App();
                    app.AppID = dr["appid"].ToString();
                    app.Version = dr["version"].ToString();
                    app.Publisher = dr["publisher"].ToString();
                    app.Name = dr["name"].ToString();
                    app.Status = Status.Unpublished;
                    AddAppToList(app);
                }
            }

            List<DirectoryInfo> dirs = new List<DirectoryInfo>();
            // Splitting on line feeds and removing carriage returns accepts lists typed with
            // either line ending; blank lines and folders that don't exist are skipped.
            string[] ps = DevelPath.Split('\n');
            foreach (string p in ps)
            {
                string p2 = p.Replace("\r", "").Trim();
                if (p2.Length == 0)
                    continue;
                DirectoryInfo di = new DirectoryInfo(p2);
                if (di.Exists)
                {
                    dirs.Add(di);
                }
            }
            // Breadth-first walk over the folders as a queue; subfolders whose name starts with a
            // dot are not entered.
            while (dirs.Count > 0)
            {
                DirectoryInfo di = dirs[0];
                dirs.RemoveAt(0);

                foreach (FileInfo fi in di.GetFiles("*.app"))
                {
                    string[] fs = fi.Name.Split(new[] { '_' });
                    // A name needs publisher, at least one name part and a version, hence at least
                    // three parts.
                    if (fs.Length < 3)
                        continue;
                    // The version is the last part and the publisher the first; the name is what
                    // lies between, underscores included.
                    App app = new App();
                    app.Version = fs[fs.Length - 1].Substring(0, fs[fs.Length - 1].Length - 4);
                    app.Publisher = fs[0];
                    app.Name = string.Join("_", fs, 1, fs.Length - 2);
                    app.Status = Status.Available;
                    app.Filename = fi.FullName;
                    AddAppToList(app);
                }

                foreach (DirectoryInfo sdi in di.GetDirectories())
                {
                    if (sdi.Name.StartsWith("."))
                        continue;
                    dirs.Add(sdi);
                }
            }

            // Platforms below 17 keep dependencies in the older table; the newer one's column is
            // aliased to ID so the loop below reads both alike. PlatInt 14 reads the older table.
            if (PlatInt < 17)
                query = "SELECT [Package ID], [ID] FROM [NAV App Dependencies]";
            else
                query = "SELECT [Package ID], [Dependency App ID] AS [ID] FROM [Application Dependency]";

            dt = new DataTable();
            da = new SqlDataAdapter(query, SqlCon);
            da.Fill(dt);
            foreach (DataRow dr in dt.Rows)
            {
                // Rows whose package or dependency is not in Apps are dropped; each link is stored
                // on both ends, feeding GetDependencies and GetRequests.
                App app = GetPackage(dr["Package ID"].ToString());
                if (app != null)
                {
                    // GetApp resolves the dependency to the first server entry with that ID, so
                    // one version stands for the app.
                    App dep = GetApp(dr["ID"].ToString());
                    if (dep != null)
                    {
                        app.DependFrom.Add(dep);
                        dep.RequestedBy.Add(app);
                    }
                }
            }

            // The reload made new App objects, so existing rows get their Tag moved to the
            // matching new entry: same non-empty AppID, or same name, publisher and version (&&
            // binds tighter than ||). Rows with no match get null, which GetSelected treats as no
            // selection.
            foreach (ListViewItem lvi in extList.Items)
            {
                if (lvi.Tag == null)
                    continue;
                App app = (App)lvi.Tag;
                bool found = false;
                foreach (App app1 in Apps)
                {
                    if (app.AppID == app1.AppID && app1.AppID.Length > 0 || app.Name == app1.Name && app.Publisher == app1.Publisher && app.Version == app1.Version)
                    {
                        lvi.Tag = app1;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    lvi.Tag = null;
                }
            }
        }

        /// <summary>
        /// Remembers the selected app, rebuilds every row from Apps in key order, then selects the
        /// row for the same name and publisher again, so after an upgrade the new version is
        /// selected.
        /// </summary>
        public void RefreshList()
        {
            App app = GetSelected();

            SortedDictionary<string, App> sd = new SortedDictionary<string, App>();
            foreach (App a in Apps)
            {
                // The publisher keeps apart two publishers' apps of the same name and version.
                string key = a.Name + Convert.ToString(9 - (int)a.Status) + a.Version + "_" + a.Publisher;
                // The key is name, one digit for 9 minus the status value, version, then
                // publisher; while status values stay 0 to 9 this is one digit, and higher values
                // sort first within a name.
                try
                {
                    sd.Add(key, a);
                }
                catch (Exception ex)
                {
                    // Two entries with identical key abort the refresh with the key in the
                    // message.
                    throw new Exception(key + " " + ex.Message);
                }
            }

            extList.Items.Clear();
            foreach (App a in sd.Values)
            {
                // A folder file is shown only when it is newer than the server entry with the same
                // ID; files with no server counterpart are always shown.
                if (a.Status == Status.Available)
                {
                    App inList = GetApp(a.AppID);
                    if (inList != null)
                    {
                        if (!IsVersionGreater(a.Version, inList.Version))
                        {
                            continue;
                        }
                    }
                }

                ListViewItem lvi = new ListViewItem(a.Name);
                lvi.SubItems.Add(a.Publisher);
                lvi.SubItems.Add(a.Version);
                lvi.SubItems.Add(a.Status.ToString());
                lvi.SubItems.Add(a.AppID);
                lvi.SubItems.Add(a.PackageID);

                // The last column counts the apps this one depends on and stays blank at zero.
                if (a.DependFrom.Count > 0)
                {
                    lvi.SubItems.Add(a.DependFrom.Count.ToString());
                }
                else
                {
                    lvi.SubItems.Add("");
                }

                // Published rows keep the default colour.
                if (a.Status == Status.Available)
                    lvi.ForeColor = System.Drawing.Color.DarkGreen;
                else if (a.Status == Status.Installed)
                    lvi.ForeColor = System.Drawing.Color.DarkBlue;
                else if (a.Status == Status.Unpublished)
                    lvi.ForeColor = System.Drawing.Color.Red;
                lvi.Tag = a;
                extList.Items.Add(lvi);
            }

            if (app != null)
            {
                // Lets the rebuilt list process its pending messages before the row is selected
                // and scrolled into view.
                Application.DoEvents();
                foreach (ListViewItem lvi in this.extList.Items)
                {
                    App a1 = (App)lvi.Tag;
                    if (a1.Name == app.Name && a1.Publisher == app.Publisher)
                    {
                        extList.Focus();
                        lvi.Selected = true;
                        lvi.EnsureVisible();
                        lvi.Focused = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Imports whichever of the three management modules exist under path, opens the runspace
        /// ExecutePS relies on, and logs the first entry of the session's Error variable if opening
        /// produced any; the runspace stays open either way.
        /// </summary>
        public static void LoadRtc(string path)
        {
            Current.AddLog("Loading PowerShell... ", false);

            InitialSessionState initial = InitialSessionState.CreateDefault();

            FileInfo fi = new FileInfo(path + @"\Microsoft.Dynamics.Nav.Management.psd1");
            if (fi.Exists)
                initial.ImportPSModule(new string[] { fi.FullName });

            fi = new FileInfo(path + @"\Microsoft.Dynamics.Nav.Apps.Tools.psd1");
            if (fi.Exists)
                initial.ImportPSModule(new string[] { fi.FullName });

            fi = new FileInfo(path + @"\Microsoft.Dynamics.Nav.Apps.Management.psd1");
            if (fi.Exists)
                initial.ImportPSModule(new string[] { fi.FullName });

            runspace = RunspaceFactory.CreateRunspace(initial);
            runspace.Open();

            System.Collections.ArrayList al = runspace.SessionStateProxy.PSVariable.GetValue("Error") as System.Collections.ArrayList;
            if (al != null && al.Count > 0)
            {
                Current.AddLog(al[0].ToString());
                return;
            }

            Current.AddLog("done.");
        }

        /// <summary>
        /// Opens a new connection, loads apps and fills the list before reporting success; any
        /// exception on the way is logged, the status text is not set and the controls stay
        /// disabled.
        /// </summary>
        public static void DoConnect(string name, string dsn)
        {
            InstanceID = "";
            try
            {
                SqlCon = new SqlConnection(dsn);
                SqlCon.Open();

                Current.GetExtensions();
                Current.RefreshList();

                Current.AddLog("Connected to " + name);

                Current.statusServer.Text = name;
                Current.EnableControls(true);
            }
            catch (Exception ex)
            {
                Current.AddLog(ex.Message);
            }
        }

        /// <summary>
        /// Builds a single-quoted PowerShell literal: each quote character is doubled, including
        /// the typographic single quotes PowerShell also treats as quotes. O'Brien becomes
        /// 'O''Brien'; null becomes ''.
        /// </summary>
        private static string QuotePS(string value)
        {
            if (value == null)
                value = "";
            value = value.Replace("'", "''").Replace("\u2018", "\u2018\u2018").Replace("\u2019", "\u2019\u2019")
                .Replace("\u201A", "\u201A\u201A").Replace("\u201B", "\u201B\u201B");
            return "'" + value + "'";
        }

        /// <summary>
        /// Runs the script in the shared runspace and discards its output; each error record is
        /// logged, and the result is true only when the invocation had no errors.
        /// </summary>
        private bool ExecutePS(string txt)
        {
            using (PowerShell posh = PowerShell.Create())
            {
                posh.Runspace = runspace;
                posh.AddScript(txt);

                posh.Invoke();
                foreach (var err in posh.Streams.Error)
                {
                    AddLog(err.ToString());
                }

                return !posh.HadErrors;
            }
        }

        /// <summary>
        /// Closing raises FormClosed, which saves window geometry to the profile file.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shown modally; the form stays blocked until the dialog closes.
        /// </summary>
        private void connectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ConnectForm cf = new ConnectForm();
            cf.ShowDialog();
        }

        /// <summary>
        /// Clears the log, the list and the status and closes the connection; Apps keeps its
        /// entries until the next GetExtensions.
        /// </summary>
        private void disconnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.tbLog.Text = "";
            this.statusServer.Text = "";
            extList.Items.Clear();
            SqlCon.Close();
            EnableControls(false);
        }

        private void developmentPathToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PathForm pf = new PathForm();
            pf.ShowDialog();
        }

        private void clearLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.tbLog.Text = "";
        }

        /// <summary>
        /// DoPublish reloads Apps but not the rows, hence the RefreshList after it.
        /// </summary>
        private void publishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "NAV Application|*.app";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                DoPublish(dlg.FileName, false);
                RefreshList();
            }
        }

        /// <summary>
        /// Fetches a package from the local development endpoint with the current Windows
        /// credentials, all parameters URL-encoded. Any failure is logged and gives false.
        /// </summary>
        private bool DoDownloadPackage(string publisher, string name, string version, string file)
        {
            FileInfo fi = new FileInfo(file);
            AddLog("Downloading " + publisher + " " + name + " " + version + " in " + fi.Name + "... ", false);
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("http://localhost:" + DevelopPort.ToString() + "/" + InstanceName + "/dev/packages?publisher=" 
                    + System.Net.WebUtility.UrlEncode(publisher) + "&appName=" + System.Net.WebUtility.UrlEncode(name) + "&versionText=" + System.Net.WebUtility.UrlEncode(version));
                httpWebRequest.Method = "GET";
                httpWebRequest.UseDefaultCredentials = true;

                using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                using (Stream response = httpResponse.GetResponseStream())
                {
                    // The old file is deleted because OpenWrite doesn't truncate: writing a
                    // shorter package over a longer one would leave its trailing bytes. The delete
                    // happens only once a response has arrived.
                    if (fi.Exists)
                    {
                        fi.Delete();
                    }

                    using (FileStream fs = fi.OpenWrite())
                    {
                        response.CopyTo(fs);
                    }
                }

                AddLog("done.");
                return true;
            }
            catch (Exception ex)
            {
                AddLog(ex.Message);
            }

            return false;
        }

        /// <summary>
        /// On failure only the cmdlet errors logged by ExecutePS follow the open log line.
        /// </summary>
        private bool DoDownloadRuntime(App a, string file)
        {
            FileInfo fi = new FileInfo(file);
            AddLog("Downloading " + a.Name + " in " + fi.Name + "... ", false);
            if (ExecutePS("Get-NavAppRuntimePackage -ServerInstance " + QuotePS(InstanceName) + " -Name " + QuotePS(a.Name) + " -Version " + QuotePS(a.Version) + " -Path " + QuotePS(file)))
            {
                AddLog("done.");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Imports the license into the instance's database and reloads Apps afterwards.
        /// </summary>
        private bool UploadLicense(string file)
        {
            AddLog("Uploading license " + file + "... ", false);
            if (ExecutePS("Import-NAVServerLicense -ServerInstance " + QuotePS(InstanceName) + " -Force -Database NavDatabase -LicenseFile " + QuotePS(file)))
            {
                AddLog("done.");
                GetExtensions();
                return true;
            }
            return false;
        }

        /// <summary>
        /// -SkipVerification is always passed; symbolsOnly adds the symbols-only package type. Apps
        /// is reloaded on success but the rows are not, so callers end with RefreshList.
        /// </summary>
        public bool DoPublish(string file, bool symbolsOnly)
        {
            FileInfo fi = new FileInfo(file);
            AddLog("Publishing " + fi.Name + "... ", false);

            string posh = @"Publish-NAVApp -ServerInstance " + QuotePS(InstanceName) + " -Path " + QuotePS(file) + " -SkipVerification";
            if (symbolsOnly)
                posh += " -PackageType SymbolsOnly";

            if (ExecutePS(posh))
            {
                AddLog("done.");
                GetExtensions();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like the other Do* helpers: opens a log line, runs one cmdlet, writes "done." and
        /// reloads Apps on success so later lookups see the new status; on failure the errors
        /// follow on the open line and false is returned.
        /// </summary>
        private bool DoUninstall(App a)
        {
            AddLog("Uninstalling " + a.Name + "... ", false);
            if (ExecutePS(@"Uninstall-NAVApp -ServerInstance " + QuotePS(InstanceName) + " -Name " + QuotePS(a.Name) + " -Version " + QuotePS(a.Version)))
            {
                AddLog("done.");
                GetExtensions();
                return true;
            }
            return false;
        }

        private bool DoUpgrade(App a)
        {
            // The passed App may be stale from before a reload, so the current entry is looked up
            // by name, publisher and exact version.
            a = GetAppByName(a.Name, a.Publisher, a.Version);
            // An empty LastVersion means no uninstalled version is recorded, and an equal one
            // means it is already current; both count as success so install can proceed.
            if ((a.LastVersion.Length == 0) || (a.LastVersion == a.Version))
            {
                AddLog(a.Name + " already upgraded");
                return true;
            }

            AddLog("Upgrading " + a.Name + "... ", false);
            if (ExecutePS(@"Start-NAVAppDataUpgrade -ServerInstance " + QuotePS(InstanceName) + " -Name " + QuotePS(a.Name) + " -Force -Version " + QuotePS(a.Version)))
            {
                AddLog("done.");
                return true;
            }
            return false;
        }

        private bool DoInstall(App a)
        {
            AddLog("Installing " + a.Name + "... ", false);
            if (ExecutePS(@"Install-NAVApp -ServerInstance " + QuotePS(InstanceName) + " -Name " + QuotePS(a.Name) + " -Version " + QuotePS(a.Version)))
            {
                AddLog("done.");
                GetExtensions();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sync in clean mode for the given name and version.
        /// </summary>
        private bool DoClean(App a)
        {
            AddLog("Cleaning " + a.Name + "... ", false);
            if (ExecutePS(@"Sync-NAVApp -ServerInstance " + QuotePS(InstanceName) + " -Mode Clean -Name " + QuotePS(a.Name) + " -Version " + QuotePS(a.Version)))
            {
                AddLog("done.");
                GetExtensions();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Default sync mode unless force adds ForceSync.
        /// </summary>
        private bool DoSync(App a, bool force)
        {
            AddLog("Syncing " + a.Name + "... ", false);
            string ps = @"Sync-NAVApp -ServerInstance " + QuotePS(InstanceName) + " -Name " + QuotePS(a.Name) + " -Version " + QuotePS(a.Version);
            if (force)
                ps += @" -Mode ForceSync";

            if (ExecutePS(ps))
            {
                AddLog("done.");
                GetExtensions();
                return true;
            }
            return false;
        }

        private bool DoUnpublish(App a)
        {
            AddLog("Unpublishing " + a.Name + "... ", false);
            if (ExecutePS(@"Unpublish-NAVApp -ServerInstance " + QuotePS(InstanceName) + " -Name " + QuotePS(a.Name) + " -Version " + QuotePS(a.Version)))
            {
                AddLog("done.");
                GetExtensions();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uninstalls, most dependent first, every installed app that depends on the app's server
        /// entry, and stops at the first failure. The list is built once, so the reloads done by
        /// DoUninstall don't change it. chain collects what was uninstalled so an upgrade can
        /// reinstall it.
        /// </summary>
        private bool DoUninstallChain(App app, List<App> chain = null)
        {
            App app1 = GetApp(app.AppID);
            if (app1 != null)
            {
                List<App> dependedBy = GetRequests(app1);
                foreach (App d in dependedBy)
                {
                    if (d.Status == Status.Installed)
                    {
                        if (chain != null)
                            chain.Add(d);
                        if (!DoUninstall(d))
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same walk for published dependents. In the unpublish handler it runs after
        /// DoUninstallChain, whose reloads made the just-uninstalled dependents Published, so they
        /// are unpublished here.
        /// </summary>
        private bool DoUnpublishChain(App app, List<App> chain = null)
        {
            App app1 = GetApp(app.AppID);
            if (app1 != null)
            {
                List<App> dependedBy = GetRequests(app1);
                foreach (App d in dependedBy)
                {
                    if (d.Status == Status.Published)
                    {
                        if (chain != null)
                            chain.Add(d);
                        if (!DoUnpublish(d))
                            return false;
                    }
                }
            }

            return true;
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GetExtensions();
            RefreshList();
        }

        /// <summary>
        /// Publishes the file found by the folder scan; only folder entries have one.
        /// </summary>
        private void publishToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            App a = GetSelected();
            if (a == null)
                return;
            if (a.Status != Status.Available)
                return;

            if (MessageBox.Show("Publish " + a.Name + "?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            DoPublish(a.Filename, false);
            RefreshList();
        }

        /// <summary>
        /// With A installed and B installed depending on A, and A having one package: B is
        /// uninstalled, B unpublished, then A uninstalled and A unpublished. ret turns false as
        /// soon as any step fails, and later steps are skipped.
        /// </summary>
        private void unpublishToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            App a = GetSelected();
            if (a == null)
                return;
            if (a.Status == Status.Available)
                return;

            if (MessageBox.Show("Unpublish " + a.Name + "?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            bool ret = true;
            // if app has more than a package keep it installed
            if (GetPackages(a.AppID).Count <= 1)
            {
                ret = false;
                if (DoUninstallChain(a))
                {
                    ret = DoUnpublishChain(a);
                }
            }
            // The status tested is the one the app had when it was selected, before the chain
            // steps ran.
            if ((a.Status == Status.Installed) && ret)
            {
                ret = DoUninstall(a);
            }
            if (ret)
            {
                DoUnpublish(a);
            }
            RefreshList();
        }

        /// <summary>
        /// Sync, then data upgrade, then install; each step runs only if the one before succeeded.
        /// </summary>
        private void installToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            App a = GetSelected();
            if (a == null)
                return;
            if (a.Status != Status.Published)
                return;

            if (MessageBox.Show("Install " + a.Name + "?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            if (DoSync(a, false))
            {
                if (DoUpgrade(a))
                {
                    DoInstall(a);
                }
            }

            RefreshList();
        }

        /// <summary>
        /// Dependents are uninstalled first only when the app has a single package on the server;
        /// the app itself only if that succeeded.
        /// </summary>
        private void uninstallToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            App a = GetSelected();
            if (a == null)
                return;
            if (a.Status != Status.Installed)
                return;

            if (MessageBox.Show("Uninstall " + a.Name + "?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            bool ret = true;
            // if app has more than a package keep it installed
            if (GetPackages(a.AppID).Count <= 1)
            {
                ret = DoUninstallChain(a);
            }

            if (ret)
            {
                DoUninstall(a);
            }

            RefreshList();
        }

        /// <summary>
        /// Allowed for any status except Installed, though the menu enables it only for Published
        /// and Unpublished rows.
        /// </summary>
        private void cleanToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            App a = GetSelected();
            if (a == null)
                return;
            if (a.Status == Status.Installed)
                return;

            if (MessageBox.Show("Clean " + a.Name + "?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            DoClean(a);

            RefreshList();
        }

        private void syncToolStripMenuItem_Click(object sender, EventArgs e)
        {
            App a = GetSelected();
            if (a == null)
                return;
            if (a.Status != Status.Published)
                return;

            if (MessageBox.Show("Sync " + a.Name + "?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            DoSync(a, false);

            RefreshList();
        }

        /// <summary>
        /// Lists the app's tables from the schema snapshot, plus other apps' extensions of its base
        /// tables joined on table ID. Extension tables get "$" and the lower-case app ID appended
        /// to the target name; UNION drops duplicate rows. The ID is passed as a parameter, not
        /// spliced in.
        /// </summary>
        private DataTable GetRelatedTables(App a)
        {
            string q = @"SELECT CASE WHEN istableextension = 1 THEN targettablename + '$' + LOWER(CONVERT(nvarchar(MAX), appid)) ELSE targettablename END [Name], istableextension
        FROM [$ndo$navappschemasnapshot]
        WHERE appid = @id
        UNION
        SELECT CASE WHEN s2.istableextension = 1 THEN s2.targettablename + '$' + LOWER(CONVERT(nvarchar(MAX), s2.appid)) ELSE s2.targettablename END [Name], s2.istableextension
        FROM [$ndo$navappschemasnapshot] s1 INNER JOIN [$ndo$navappschemasnapshot] s2
	        ON s1.tableid = s2.tableid AND s2.istableextension = 1
        WHERE s1.appid = @id AND s1.istableextension = 0";
            DataTable dtb = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(q, SqlCon);
            da.SelectCommand.Parameters.Add(new SqlParameter("id", a.AppID));
            da.Fill(dtb);
            return dtb;
        }

        /// <summary>
        /// "Sales/Service Co." becomes "Sales_Service Co_".
        /// </summary>
        public string GetSqlName(string name)
        {
            return name.Replace("/", "_").Replace(".", "_");
        }

        /// <summary>
        /// Tries the object under every company prefix, the empty one included, and returns those
        /// that exist with their prefix. Companies "" and "My Co." make "Item" be checked as "Item"
        /// and "My Co_$Item".
        /// </summary>
        public DataTable GetSqlTables(string objName)
        {
            DataTable dtb = new DataTable();
            dtb.Columns.Add(new DataColumn("Name", typeof(string)));
            dtb.Columns.Add(new DataColumn("Prefix", typeof(string)));
            List<string> coms = GetCompanies();
            foreach (string com in coms)
            {
                string pfx = com.Length > 0 ? GetSqlName(com) + "$" : "";

                SqlCommand cm = new SqlCommand("SELECT COUNT(*) FROM sys.sysobjects WHERE name = @name", SqlCon);
                cm.Parameters.AddWithValue("@name", pfx + GetSqlName(objName));

                if (System.Convert.ToInt32(cm.ExecuteScalar()) > 0)
                {
                    DataRow drw = dtb.NewRow();
                    drw["Name"] = pfx + GetSqlName(objName);
                    drw["Prefix"] = pfx;
                    dtb.Rows.Add(drw);
                }
            }

            return dtb;
        }

        /// <summary>
        /// Strips the first prefix followed by a space whose remainder matches a column name in
        /// oldStruct, ignoring case. With prefix "ABC" and an old column "Amount", "ABC Amount"
        /// returns "Amount"; without a match the name is returned unchanged.
        /// </summary>
        private string AdjustFieldNameByPrefix(string name, String[] pfx, DataTable oldStruct)
        {
            foreach (string p in pfx)
            {
                if (name.StartsWith(p + " ", StringComparison.OrdinalIgnoreCase))
                {
                    string n = name.Substring(p.Length + 1);
                    foreach (DataRow dr in oldStruct.Rows)
                    {
                        string oldn = dr["name"].ToString();
                        if (oldn.Equals(n, StringComparison.OrdinalIgnoreCase))
                        {
                            return n;
                        }
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// a is the new version, a folder file or published package; upgradeApp is an older server
        /// version of the same name and publisher.
        /// </summary>
        private void upgradeToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            App a = GetSelected();
            if (a == null)
                return;
            if ((a.Status != Status.Available) && (a.Status != Status.Published))
                return;
            App upgradeApp = GetAppByNameOlderThan(a.Name, a.Publisher, a.Version);
            if (upgradeApp == null)
                return;

            if (MessageBox.Show("Upgrade " + upgradeApp.Name + "?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            List<App> chain = new List<App>();
            // Dependents of the old version are uninstalled first and recorded in chain, most
            // dependent first.
            bool succ = DoUninstallChain(upgradeApp, chain);

            // Looked up again because the uninstalls reloaded Apps; only an installed older
            // version qualifies now, so an older version that was only published leaves this null,
            // and the final unpublish is skipped.
            upgradeApp = GetAppByNameOlderThan(a.Name, a.Publisher, a.Version, true);
            if (succ && (upgradeApp != null) && (upgradeApp.Status == Status.Installed))
            {
                succ = DoUninstall(upgradeApp);
            }

            // A folder file has to be published before it can be synced; an already published a
            // skips this.
            if (succ)
            {
                if (a.Status == Status.Available)
                {
                    succ = DoPublish(a.Filename, false);
                }
            }

            if (succ)
            {
                succ = DoSync(a, false);
            }

            if (succ)
            {
                succ = DoUpgrade(a);
            }

            if (succ)
            {
                succ = DoInstall(a);
            }

            // chain was filled most dependent first; reversing it reinstalls dependencies before
            // their dependents, so [C,B] installs B and then C, each only while every earlier step
            // has succeeded.
            chain.Reverse();
            foreach (App d in chain)
            {
                if (succ)
                {
                    succ = DoInstall(d);
                }
            }

            // The old version is unpublished only after everything else succeeded.
            if (succ && (upgradeApp != null))
            {
                succ = DoUnpublish(upgradeApp);
            }

            RefreshList();
        }

        /// <summary>
        /// Runs only the data upgrade; DoUpgrade reports success without work when no older version
        /// is recorded.
        /// </summary>
        private void dataUpgradeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            App a = GetSelected();
            if (a == null)
                return;
            if (a.Status != Status.Published)
                return;

            if (MessageBox.Show("Data upgrade " + a.Name + "?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            DoUpgrade(a);
            RefreshList();
        }

        /// <summary>
        /// Matches each context item to the statuses its handler accepts; upgrade also needs an
        /// older server version, found with the same lookup the upgrade handler uses.
        /// </summary>
        private void extList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            App app = GetSelected();
            App oldApp = app != null ? GetAppByNameOlderThan(app.Name, app.Publisher, app.Version) : null;
            this.publishToolStripMenuItem2.Enabled = app != null && app.Status == Status.Available;
            this.installToolStripMenuItem1.Enabled = app != null && app.Status == Status.Published;
            this.unpublishToolStripMenuItem1.Enabled = app != null && (app.Status == Status.Installed || app.Status == Status.Published);
            this.uninstallToolStripMenuItem1.Enabled = app != null && app.Status == Status.Installed;
            this.syncToolStripMenuItem.Enabled = app != null && app.Status == Status.Published;
            this.syncforceToolStripMenuItem.Enabled = this.syncToolStripMenuItem.Enabled;
            this.dataUpgradeToolStripMenuItem.Enabled = app != null && app.Status == Status.Published;
            this.cleanToolStripMenuItem1.Enabled = app != null && (app.Status == Status.Published || app.Status == Status.Unpublished);
            this.upgradeToolStripMenuItem1.Enabled = app != null && oldApp != null &&
                (app.Status == Status.Available || app.Status == Status.Published);
            this.downloadRuntimeToolStripMenuItem.Enabled = app != null && (app.Status == Status.Installed || app.Status == Status.Published);
        }

        /// <summary>
        /// Creates the settings element and each geometry node when missing, stores the current
        /// values, then saves the whole document, so other settings and profiles are kept as
        /// loaded.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            XmlNode node = XmlConf.SelectSingleNode("profiles/settings");
            if (node == null)
            {
                // Assumes the root is profiles, as LoadXML guarantees for a new file.
                XmlConf.SelectSingleNode("profiles").AppendChild(XmlConf.CreateElement("settings"));
            }

            node = XmlConf.SelectSingleNode("profiles/settings/formtop");
            if (node == null)
            {
                node = XmlConf.SelectSingleNode("profiles/settings").AppendChild(XmlConf.CreateElement("formtop"));
            }
            node.InnerText = this.Top.ToString();

            node = XmlConf.SelectSingleNode("profiles/settings/formleft");
            if (node == null)
            {
                node = XmlConf.SelectSingleNode("profiles/settings").AppendChild(XmlConf.CreateElement("formleft"));
            }
            node.InnerText = this.Left.ToString();

            node = XmlConf.SelectSingleNode("profiles/settings/formheight");
            if (node == null)
            {
                node = XmlConf.SelectSingleNode("profiles/settings").AppendChild(XmlConf.CreateElement("formheight"));
            }
            node.InnerText = this.Height.ToString();

            node = XmlConf.SelectSingleNode("profiles/settings/formwidth");
            if (node == null)
            {
                node = XmlConf.SelectSingleNode("profiles/settings").AppendChild(XmlConf.CreateElement("formwidth"));
            }
            node.InnerText = this.Width.ToString();

            node = XmlConf.SelectSingleNode("profiles/settings/splitsize");
            if (node == null)
            {
                node = XmlConf.SelectSingleNode("profiles/settings").AppendChild(XmlConf.CreateElement("splitsize"));
            }
            node.InnerText = this.splitContainer1.SplitterDistance.ToString();

            SaveXML();
        }

        private void textToALToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Convert text to AL?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // Txt2AlPath must name an existing folder; RtcPath is not checked, and a missing tool
            // surfaces as an exception logged below.
            if ((Txt2AlPath.Length == 0) || !Directory.Exists(Txt2AlPath))
            {
                MessageBox.Show("Txt 2 AL path is not valid");
                return;
            }

            try
            {
                Process cmd = new Process();
                cmd.StartInfo.FileName = RtcPath + @"\Txt2AL.exe";
                cmd.StartInfo.Arguments = @"--source """ + Txt2AlPath + @""" --target=""" + Txt2AlPath + @"""";

                cmd.StartInfo.CreateNoWindow = true;

                cmd.StartInfo.RedirectStandardError = true;
                cmd.StartInfo.RedirectStandardOutput = true;
                cmd.StartInfo.UseShellExecute = false;

                // Both streams are read while the tool runs: a tool that fills a pipe's buffer
                // waits until it is read, and would never exit.
                cmd.Start();
                System.Threading.Tasks.Task<string> errRead = cmd.StandardError.ReadToEndAsync();
                string txt = cmd.StandardOutput.ReadToEnd();
                cmd.WaitForExit();

                // Result waits for the error stream to finish; the process has exited by now, so
                // this doesn't block for long.
                string err = errRead.Result;
                if (err.Length > 0)
                {
                    AddLog(err);
                }

                if (txt.Length > 0)
                {
                    AddLog(txt);
                }

            }
            catch (Exception ex)
            {
                AddLog(ex.Message);
            }
        }

        /// <summary>
        /// The default file name follows the Publisher_Name_Version.app pattern the folder scan
        /// parses, so the file can be found again when saved under a development folder.
        /// </summary>
        private void downloadRuntimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            App app = GetSelected();
            if (app != null)
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "BC Application|*.app";
                dlg.FileName = app.Publisher + "_" + app.Name + "_" + app.Version + ".app";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    DoDownloadRuntime(app, dlg.FileName);
                }
            }
        }

        /// <summary>
        /// Process.Start with a URL hands it to the shell's default handler.
        /// </summary>
        private void byDalneRoHttpsevdetorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("https://www.vendor.example");
        }

        /// <summary>
        /// Builds a zip holding dependencies.txt and a package for every server app, plus the base
        /// platform packages on platforms 11 and 14. The zip is written only if every download
        /// succeeded; the temporary folder is removed either way.
        /// </summary>
        private void downloadSymbolsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Symbol package|*.zip";
            dlg.FileName = "Symbols.zip";
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            
            FileInfo zipFi = new FileInfo(dlg.FileName);
            // The old zip goes away before any download, so a failed run leaves no zip at all.
            if (zipFi.Exists)
            {
                zipFi.Delete();
            }
            
            // A fresh GUID folder per run keeps packages from separate runs apart.
            string tempPath = System.IO.Path.GetTempPath() + @"\" + Guid.NewGuid().ToString("n") + @"\";
            Directory.CreateDirectory(tempPath);

            bool succ = true;

            List<string> files = new List<string>();
            files.Add("dependencies.txt");

            StreamWriter sw = new StreamWriter(tempPath + "dependencies.txt");

            // Folder packages and apps known only as uninstalled have no package on the server.
            foreach (App app in Apps)
            {
                if (app.Status != Status.Available && app.Status != Status.Unpublished)
                {
                    string f = app.Publisher + "_" + app.Name + "_" + app.Version + ".app";
                    files.Add(f);
                    sw.WriteLine("{ \"appId\": \"" + app.AppID + "\", \"name\": \"" + app.Name + "\", \"publisher\": \"" + app.Publisher + "\", \"version\": \"1.0.0.0\"},");
                    if (!DoDownloadPackage(app.Publisher, app.Name, "1.0.0.0", tempPath + f))
                    {
                        succ = false;
                        break;
                    }
                }
            }

            if (PlatPrefix == "11" || PlatPrefix == "14")
            {
                files.Add("Microsoft_Application_" + PlatPrefix + ".0.0.0.app");
                if (!DoDownloadPackage("Microsoft", "Application", PlatPrefix + ".0.0.0", tempPath + "Microsoft_Application_" + PlatPrefix + ".0.0.0.app"))
                {
                    succ = false;
                }

                files.Add("Microsoft_System_" + PlatPrefix + ".0.0.0.app");
                if (!DoDownloadPackage("Microsoft", "System", PlatPrefix + ".0.0.0", tempPath + "Microsoft_System_" + PlatPrefix + ".0.0.0.app"))
                {
                    succ = false;
                }
            }

            sw.Close();

            // files lists every name in order, so each entry is copied from the file of that name
            // in the temporary folder.
            if (succ)
            {
                using (FileStream zip = new FileStream(dlg.FileName, FileMode.Create))
                using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create))
                {
                    foreach (string f in files)
                    {
                        ZipArchiveEntry en = archive.CreateEntry(f);
                        FileStream fileZip = new FileStream(tempPath + f, FileMode.Open);
                        Stream stt = en.Open();
                        fileZip.CopyTo(stt);
                        stt.Close();
                        fileZip.Close();
                    }
                }
            }

            Directory.Delete(tempPath, true);
            if (succ)
            {
                AddLog("Symbols downloaded in " + zipFi.Name + ".");
            }
        }

        /// <summary>
        /// CheckOnClick has already flipped the item, so the reload reads its new state.
        /// </summary>
        private void viewUnpublishedAppToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GetExtensions();
            RefreshList();
        }

        private void metadataSpyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MetadataSpy ms = new MetadataSpy();
            ms.Show();
        }

        private void extList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == lvSorter.Column)
            {
                // Invert the sort direction on further clicks.
                lvSorter.Descending = !lvSorter.Descending;
            }
            else
            {
                // A different column always starts ascending.
                lvSorter.Column = e.Column;
                lvSorter.Descending = false;
            }

            // Perform the sort with these new sort options.
            extList.Sort();
        }

        /// <summary>
        /// The license file is imported right away; there's no confirmation.
        /// </summary>
        private void uploadLicenseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "BC License File|*.flf";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                UploadLicense(dlg.FileName);
            }
        }

        /// <summary>
        /// Same as publishing from a file, but the package is published as symbols only.
        /// </summary>
        private void publishFormFilesymbolsOnlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "NAV Application|*.app";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                DoPublish(dlg.FileName, true);
                RefreshList();
            }
        }

        /// <summary>
        /// ForceSync can drop data, hence the warning in the confirmation.
        /// </summary>
        private void syncforceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            App a = GetSelected();
            if (a == null)
                return;
            if (a.Status != Status.Published)
                return;

            if (MessageBox.Show("Sync " + a.Name + " with force (possible data loss)?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            DoSync(a, true);

            RefreshList();
        }

        /// <summary>
        /// Shown without blocking this window.
        /// </summary>
        private void downloadAppToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Download dw = new Download();
            dw.Show();
        }
    }
}

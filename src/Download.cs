/*
 * A Windows Forms dialog that fetches an app catalogue from a remote XML endpoint, lets the user
 * pick a platform, app and version, and then downloads and publishes that package. On load,
 * ListApp stores the catalogue in xmlApps and fills the platform combo. Picking a platform filters
 * xmlApps into lstApp. Picking an app fetches its changelog and version list, and each is cached
 * per form. The chosen version is written back into the app row. Download posts that row to
 * DownloadApp, which saves the package in a temp folder, hands it to MainForm.Current.DoPublish
 * and then deletes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;

namespace Ext_Upgrade
{
	public class Download : Form
	{
		/// <summary>
		/// The catalogue response, read again by the platform handler. The platform combo only gets
		/// items after this has loaded, so that handler never runs against a null document.
		/// </summary>
		private XmlDocument xmlApps;
		private IContainer components;
		private Label label1;
		private ComboBox cbPlatform;
		private ListView lstApp;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private Button btDownload;
		private Button btCancel;
		private ListView lstChange;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private ColumnHeader columnHeader6;
		private ComboBox cbVersion;
		private Label label2;
		private ColumnHeader columnHeader3;
		/// <summary>
		/// Changelogs cached by app name alone, since their request carries no platform; entries
		/// stay for the life of the form.
		/// </summary>
		private Dictionary<string, XmlDocument> changelogs = new Dictionary<string, XmlDocument>();
		/// <summary>
		/// Version lists are keyed as name + "_" + platform, so app "A" on "win" becomes "A_win".
		/// </summary>
		private Dictionary<string, XmlDocument> versions = new Dictionary<string, XmlDocument>();

		public Download()
		{
			InitializeComponent();
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void Download_Load(object sender, EventArgs e)
		{
			ListApp();
		}

		/// <summary>
		/// Any failure in the request, response or publish is shown in a message box; the cleanup
		/// after the catch runs either way.
		/// </summary>
		private void DownloadApp(string name, string plat, string version)
		{
			DirectoryInfo tmpDir = null;
			string outFile = "";
			try
			{
				HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create("https://support.example:8050/rpc.aspx");
				// The system proxy is used with the logged-on user's credentials; the same setup
				// repeats for every request in this form.
				req.Proxy = WebRequest.DefaultWebProxy;
				if (req.Proxy != null)
					req.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
				req.Method = "POST";
				req.ContentType = "text/xml";

				XmlDocument doc = new XmlDocument();
				doc.LoadXml("<request><action>download</action><name /><platform /><version /><database /><instanceid /></request>");
				doc.SelectSingleNode("/request/name").InnerText = name;
				doc.SelectSingleNode("/request/platform").InnerText = plat;
				doc.SelectSingleNode("/request/version").InnerText = version;
				doc.SelectSingleNode("/request/instanceid").InnerText = MainForm.InstanceID;
				doc.SelectSingleNode("/request/database").InnerText = MainForm.DatabaseName;
				doc.Save(req.GetRequestStream());
				using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
				{
					// The server reports errors as an XML body whose root is error; rethrowing it
					// skips the file write and shows the text.
					if (resp.ContentType.ToLower().StartsWith("text/xml"))
					{
						doc = new XmlDocument();
						doc.Load(resp.GetResponseStream());
						throw new Exception(doc.SelectSingleNode("/error").InnerText);
					}

					// A fresh GUID-named folder per download keeps files with the same name apart.
					tmpDir = new DirectoryInfo(Path.GetTempPath() + "\\" + Guid.NewGuid().ToString("n"));
					tmpDir.Create();
					outFile = resp.Headers["Content-Disposition"];
					// Drops a fixed 21-character header prefix, then Path.GetFileName strips any
					// directory parts so the file stays inside tmpDir. A missing header (null) or
					// a shorter one throws, and the catch reports it.
					outFile = Path.GetFileName(outFile.Substring(21));
					// Empty, "." and ".." would name the folder itself or its parent rather than a
					// file.
					if (outFile.Length == 0 || outFile == "." || outFile == "..")
						throw new Exception("Invalid file name in download response");
					outFile = tmpDir.FullName + "\\" + outFile;

					using (FileStream fStream = new FileStream(outFile, FileMode.OpenOrCreate, FileAccess.Write))
					using (Stream stream = resp.GetResponseStream())
					{
						stream.CopyTo(fStream);
					}
				}
				// Publishing runs only after both using blocks have closed, so the file is fully
				// written and released.
				MainForm.Current.DoPublish(outFile, false);
				MainForm.Current.RefreshList();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			try
			{
				// The file goes first because DirectoryInfo.Delete() without recursion fails on a
				// non-empty folder; errors here are ignored.
				if (outFile.Length > 0)
					new FileInfo(outFile).Delete();
			}
			catch { }
			try
			{
				if (tmpDir != null)
					tmpDir.Delete();
			}
			catch { }
		}

		/// <summary>
		/// Fills lstChange with one row per change, limited to versions newer than the installed
		/// copy.
		/// </summary>
		private void GetChangeLog(string app, string publisher)
		{
			try
			{
				if (!changelogs.ContainsKey(app))
				{
					HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create("https://support.example:8050/rpc.aspx");
					req.Proxy = WebRequest.DefaultWebProxy;
					if (req.Proxy != null)
						req.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
					req.Method = "POST";
					req.ContentType = "text/xml";
					XmlDocument doc = new XmlDocument();
					doc.LoadXml("<request><action>changelog</action><name /></request>");
					doc.SelectSingleNode("/request/name").InnerText = app;
					doc.Save(req.GetRequestStream());
					using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
					{
						XmlDocument changes = new XmlDocument();
						changes.Load(resp.GetResponseStream());
						changelogs.Add(app, changes);
					}
				}

				App oldver = MainForm.Current.GetAppByName(app, publisher, null);
				// An installed app still in Available status counts as not installed, so every version
				// is shown rather than only the newer ones.
				if (oldver == null || oldver.Status == Status.Available)
					oldver = null;
				lstChange.Items.Clear();
				foreach (XmlNode ver in changelogs[app].SelectNodes("/changelog/versions/version"))
				{
					// Parsed with the current culture but always shown as dd/MM/yyyy.
					DateTime dt = DateTime.Parse(ver.Attributes["date"].InnerText);
					string newver = ver.Attributes["number"].InnerText;
					if (oldver == null || MainForm.Current.IsVersionGreater(newver, oldver.Version))
					{
						foreach (XmlNode change in ver.SelectNodes("change"))
						{
							ListViewItem item = new ListViewItem();
							item.Text = newver;
							item.SubItems.Add(change.Attributes["id"].InnerText);
							item.SubItems.Add(dt.ToString("dd/MM/yyyy"));
							item.SubItems.Add(change.InnerText);
							lstChange.Items.Add(item);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Sends the current platform filter, stores the whole reply in xmlApps, and lists each
		/// distinct platform label.
		/// </summary>
		private void ListApp()
		{
			try
			{
				HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create("https://support.example:8050/rpc.aspx");
				req.Proxy = WebRequest.DefaultWebProxy;
				if (req.Proxy != null)
					req.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
				req.Method = "POST";
				req.ContentType = "text/xml";
				XmlDocument doc = new XmlDocument();
				doc.LoadXml("<request><action>list</action><filter></filter></request>");
				doc.SelectSingleNode("/request/filter").InnerText = MainForm.Current.PlatFilter;
				doc.Save(req.GetRequestStream());
				using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
				{
					xmlApps = new XmlDocument();
					xmlApps.Load(resp.GetResponseStream());
				}
				// Extract available plat
				SortedSet<string> plats = new SortedSet<string>();
				foreach (XmlNode app in xmlApps.SelectNodes("/response/app"))
				{
					foreach (XmlNode plat in app.SelectNodes("platform"))
					{
						string lab = plat.SelectSingleNode("label").InnerText;
						if (!plats.Contains(lab))
							plats.Add(lab);
					}
				}
				cbPlatform.Items.Clear();
				foreach (string s in plats)
					cbPlatform.Items.Add(s);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void cbPlatform_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Dependent lists are cleared first so no changelog or versions from the previous
			// platform remain.
			lstChange.Items.Clear();
			cbVersion.Items.Clear();
			lstApp.Items.Clear();
			if (cbPlatform.SelectedIndex == -1)
				return;
			foreach (XmlNode app in xmlApps.SelectNodes("/response/app"))
			{
				foreach (XmlNode plat in app.SelectNodes("platform"))
				{
					if (plat.SelectSingleNode("label").InnerText == cbPlatform.Text)
					{
						string name = app.SelectSingleNode("name").InnerText;
						string ver = plat.SelectSingleNode("version").InnerText;
						string publisher = app.SelectSingleNode("publisher").InnerText;
						App oldapp = MainForm.Current.GetAppByName(name, publisher, null);
						// Same rule as the changelog: an app in Available status is treated as absent,
						// so it is always listed.
						if (oldapp == null || oldapp.Status == Status.Available)
							oldapp = null;
						// An app is listed only if it is absent, still Available, or older than
						// the catalogue version for this platform.
						if (oldapp == null || MainForm.Current.IsVersionGreater(ver, oldapp.Version))
						{
							ListViewItem item = new ListViewItem();
							item.Text = name;
							item.SubItems.Add(ver);
							item.SubItems.Add(publisher);
							// The publisher goes in a third subitem; lstApp defines only two
							// columns, so it is hidden but read back later.
							lstApp.Items.Add(item);
						}
					}
				}
			}
		}

		private void btDownload_Click(object sender, EventArgs e)
		{
			if (cbPlatform.SelectedIndex == -1)
				return;
			if (lstApp.SelectedItems.Count == 0)
				return;
			ListViewItem item = lstApp.SelectedItems[0];
			if (MessageBox.Show("Download and publish " + item.Text + "?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			// The version comes from the row's second column, which cbVersion_SelectedIndexChanged
			// may have replaced. The form closes whatever the outcome.
			DownloadApp(item.Text, cbPlatform.Text, item.SubItems[1].Text);
			Close();
		}

		/// <summary>
		/// Fills cbVersion with the offered versions for this app and platform that are newer than
		/// the installed copy, using the same Available rule as the app list.
		/// </summary>
		private void GetVersion(string app, string plat, string publisher)
		{
			try
			{
				if (!versions.ContainsKey(app + "_" + plat))
				{
					HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create("https://support.example:8050/rpc.aspx");
					req.Proxy = WebRequest.DefaultWebProxy;
					if (req.Proxy != null)
						req.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
					req.Method = "POST";
					req.ContentType = "text/xml";
					XmlDocument doc = new XmlDocument();
					doc.LoadXml("<request><action>versions</action><name /><platform /></request>");
					doc.SelectSingleNode("/request/name").InnerText = app;
					doc.SelectSingleNode("/request/platform").InnerText = plat;
					doc.Save(req.GetRequestStream());
					using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
					{
						XmlDocument changes = new XmlDocument();
						changes.Load(resp.GetResponseStream());
						versions.Add(app + "_" + plat, changes);
					}
				}

				App oldver = MainForm.Current.GetAppByName(app, publisher, null);
				if (oldver == null || oldver.Status == Status.Available)
					oldver = null;
				cbVersion.Items.Clear();
				foreach (XmlNode ver in versions[app + "_" + plat].SelectNodes("/response/version"))
				{
					string newver = ver.InnerText;
					if (oldver == null || MainForm.Current.IsVersionGreater(newver, oldver.Version))
						cbVersion.Items.Add(newver);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void lstApp_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbPlatform.SelectedIndex == -1)
				return;
			if (lstApp.SelectedItems.Count == 0)
				return;
			ListViewItem item = lstApp.SelectedItems[0];
			// Changelog and versions load before cbVersion.Text is set, so the catalogue version
			// can match an item in the refilled drop-down list.
			GetChangeLog(item.Text, item.SubItems[2].Text);
			GetVersion(item.Text, cbPlatform.Text, item.SubItems[2].Text);
			cbVersion.Text = item.SubItems[1].Text;
		}

		private void cbVersion_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbVersion.SelectedIndex == -1)
				return;
			if (lstApp.SelectedItems.Count == 0)
				return;
			// Storing the pick in the row is what makes btDownload_Click request that version.
			lstApp.SelectedItems[0].SubItems[1].Text = cbVersion.Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout and wires the handlers. Form Load triggers ListApp, and the combos and
		/// app list drive the rest.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Download));
			this.label1 = new Label();
			this.cbPlatform = new ComboBox();
			this.lstApp = new ListView();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.btDownload = new Button();
			this.btCancel = new Button();
			this.lstChange = new ListView();
			this.columnHeader4 = new ColumnHeader();
			this.columnHeader5 = new ColumnHeader();
			this.columnHeader6 = new ColumnHeader();
			this.cbVersion = new ComboBox();
			this.label2 = new Label();
			this.columnHeader3 = new ColumnHeader();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(15, 22);
			this.label1.Name = "label1";
			this.label1.Size = new Size(48, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Platform:";
			// 
			// cbPlatform
			// 
			this.cbPlatform.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbPlatform.FormattingEnabled = true;
			this.cbPlatform.Location = new Point(80, 19);
			this.cbPlatform.Name = "cbPlatform";
			this.cbPlatform.Size = new Size(173, 21);
			this.cbPlatform.TabIndex = 1;
			this.cbPlatform.SelectedIndexChanged += new EventHandler(this.cbPlatform_SelectedIndexChanged);
			// 
			// lstApp
			// 
			this.lstApp.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.lstApp.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2 });
			this.lstApp.FullRowSelect = true;
			this.lstApp.HideSelection = false;
			this.lstApp.Location = new Point(12, 59);
			this.lstApp.Name = "lstApp";
			this.lstApp.Size = new Size(367, 339);
			this.lstApp.TabIndex = 2;
			this.lstApp.UseCompatibleStateImageBehavior = false;
			this.lstApp.View = View.Details;
			this.lstApp.SelectedIndexChanged += new EventHandler(this.lstApp_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "App";
			this.columnHeader1.Width = 162;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Version";
			this.columnHeader2.Width = 160;
			// 
			// btDownload
			// 
			this.btDownload.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btDownload.Location = new Point(753, 417);
			this.btDownload.Name = "btDownload";
			this.btDownload.Size = new Size(75, 23);
			this.btDownload.TabIndex = 3;
			this.btDownload.Text = "Download";
			this.btDownload.UseVisualStyleBackColor = true;
			this.btDownload.Click += new EventHandler(this.btDownload_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btCancel.Location = new Point(834, 417);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new Size(75, 23);
			this.btCancel.TabIndex = 4;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new EventHandler(this.btCancel_Click);
			// 
			// lstChange
			// 
			this.lstChange.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lstChange.Columns.AddRange(new ColumnHeader[] { this.columnHeader4, this.columnHeader5, this.columnHeader6, this.columnHeader3 });
			this.lstChange.FullRowSelect = true;
			this.lstChange.HideSelection = false;
			this.lstChange.Location = new Point(385, 59);
			this.lstChange.Name = "lstChange";
			this.lstChange.Size = new Size(524, 339);
			this.lstChange.TabIndex = 5;
			this.lstChange.UseCompatibleStateImageBehavior = false;
			this.lstChange.View = View.Details;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Version";
			this.columnHeader4.Width = 102;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "#";
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Date";
			this.columnHeader6.Width = 86;
			// 
			// cbVersion
			// 
			this.cbVersion.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbVersion.FormattingEnabled = true;
			this.cbVersion.Location = new Point(347, 19);
			this.cbVersion.Name = "cbVersion";
			this.cbVersion.Size = new Size(173, 21);
			this.cbVersion.TabIndex = 7;
			this.cbVersion.SelectedIndexChanged += new EventHandler(this.cbVersion_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(282, 22);
			this.label2.Name = "label2";
			this.label2.Size = new Size(45, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "Version:";
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Description";
			this.columnHeader3.Width = 248;
			// 
			// Download
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(921, 452);
			this.Controls.Add(this.cbVersion);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lstChange);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btDownload);
			this.Controls.Add(this.lstApp);
			this.Controls.Add(this.cbPlatform);
			this.Controls.Add(this.label1);
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.Name = "Download";
			this.Text = "Download app";
			this.Load += new EventHandler(this.Download_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

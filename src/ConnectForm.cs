/*
 * Edits and applies the connection profiles held in the shared configuration document. On load,
 * the form fills the profile list and, when profiles/settings/lastprofile exists, the fields of
 * that profile; picking another entry refills them. The Connect button needs a profile name. It
 * writes the fields back as that profile and saves the document before Connect, so the profile is
 * stored before any connecting starts. Connect then copies the values onto MainForm, builds the
 * SQL connection string and hands it to MainForm.DoConnect.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using System.Windows.Forms;

namespace Ext_Upgrade
{
    /// <summary>
    /// The connection profiles, kept in MainForm.XmlConf as profiles/profile elements beside
    /// profiles/settings. An empty user connects with the Windows login.
    /// </summary>
    public partial class ConnectForm : Form
    {
        public ConnectForm()
        {
            InitializeComponent();
        }

        private void ConnectForm_Load(object sender, EventArgs e)
        {
            LoadProfiles();
            // A lastprofile naming a profile that is no longer saved is skipped, because
            // LoadProfile returns false and the fields keep their designed values.
            XmlNode node = MainForm.XmlConf.SelectSingleNode("profiles/settings/lastprofile");
            if (node != null)
            {
                LoadProfile(node.InnerText);
            }
        }

        public void LoadProfiles()
        {
            // Clearing first lets the list be rebuilt after a save without listing names twice.
            cbProfile.Items.Clear();
            foreach (XmlElement profile in MainForm.XmlConf.SelectNodes("profiles/profile"))
            {
                cbProfile.Items.Add(profile.GetAttribute("name"));
            }
        }

        private XmlElement GetProfile(string name)
        {
            // Exact, case-sensitive match on the name attribute, and the first match wins, so with
            // duplicate names the later profiles are never loaded.
            foreach (XmlElement profile in MainForm.XmlConf.SelectNodes("profiles/profile"))
            {
                if (profile.GetAttribute("name") == name)
                    return profile;
            }
            return null;
        }

        /// <summary>
        /// Fills the fields from the named profile; false when no such profile is saved.
        /// </summary>
        public bool LoadProfile(string name)
        {
            XmlElement profile = GetProfile(name);
            if (profile == null)
                return false;
            cbProfile.Text = name;
            // Expects all seven child elements that SaveProfile writes; the indexer gives the
            // first child element of that name.
            tbServer.Text = profile["server"].InnerText;
            tbDatabase.Text = profile["database"].InnerText;
            tbUser.Text = profile["user"].InnerText;
            tbPassword.Text = profile["password"].InnerText;
            tbInstance.Text = profile["instance"].InnerText;
            tbPort.Text = profile["port"].InnerText;
            tbRtcPath.Text = profile["rtcpath"].InnerText;
            return true;
        }

        private void SaveProfile()
        {
            // The name typed or picked in cbProfile decides the target: an existing profile of
            // that name is overwritten in place, and a new name appends a fresh profile element.
            XmlElement profile = GetProfile(cbProfile.Text);
            if (profile == null)
            {
                profile = MainForm.XmlConf.CreateElement("profile");
                // Needs the document to already have a profiles root element.
                MainForm.XmlConf.SelectSingleNode("profiles").AppendChild(profile);
            }
            // RemoveAll drops the old attributes as well as the children, so the name attribute is
            // set again below and no stale child survives.
            profile.RemoveAll();
            profile.SetAttribute("name", cbProfile.Text);
            profile.AppendChild(MainForm.XmlConf.CreateElement("server")).InnerText = tbServer.Text;
            profile.AppendChild(MainForm.XmlConf.CreateElement("database")).InnerText = tbDatabase.Text;
            profile.AppendChild(MainForm.XmlConf.CreateElement("user")).InnerText = tbUser.Text;
            profile.AppendChild(MainForm.XmlConf.CreateElement("password")).InnerText = tbPassword.Text;
            profile.AppendChild(MainForm.XmlConf.CreateElement("instance")).InnerText = tbInstance.Text;
            profile.AppendChild(MainForm.XmlConf.CreateElement("port")).InnerText = tbPort.Text;
            profile.AppendChild(MainForm.XmlConf.CreateElement("rtcpath")).InnerText = tbRtcPath.Text;
            MainForm.SaveXML();
        }

        /// <summary>
        /// Sets the profile's values on MainForm, remembers it as the last profile, loads the
        /// PowerShell modules of its RTC folder and connects.
        /// </summary>
        public void Connect()
        {
            MainForm.InstanceName = tbInstance.Text;
            MainForm.DatabaseName = tbDatabase.Text;
            MainForm.RtcPath = tbRtcPath.Text;
            int port;
            // An empty or non-numeric port gives 0. tbPort_KeyPress lets only digits in, but a
            // value too large for int, such as 99999999999, also fails TryParse and gives 0.
            MainForm.DevelopPort = int.TryParse(tbPort.Text, out port) ? port : 0;

            // Creates profiles/settings and lastprofile on first use, so the next ConnectForm_Load
            // can find this profile.
            XmlNode settings = MainForm.XmlConf.SelectSingleNode("profiles/settings");
            if (settings == null)
                settings = MainForm.XmlConf.SelectSingleNode("profiles").AppendChild(MainForm.XmlConf.CreateElement("settings"));
            XmlNode node = settings.SelectSingleNode("lastprofile");
            if (node == null)
                node = settings.AppendChild(MainForm.XmlConf.CreateElement("lastprofile"));
            node.InnerText = cbProfile.Text;
            MainForm.SaveXML();

            SqlConnectionStringBuilder dsn = new SqlConnectionStringBuilder();
            dsn.DataSource = tbServer.Text;
            dsn.InitialCatalog = tbDatabase.Text;
            if (tbUser.Text.Length == 0)
            {
                dsn.IntegratedSecurity = true;
            }
            else
            {
                // The password goes into the string only together with a user name; with
                // integrated security the saved password is not used.
                dsn.UserID = tbUser.Text;
                dsn.Password = tbPassword.Text;
            }

            MainForm.LoadRtc(MainForm.RtcPath);
            MainForm.DoConnect(cbProfile.Text, dsn.ConnectionString);
        }

        private void cbProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadProfile(cbProfile.Text);
        }

        private void tbPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marking the key handled drops it, so typing lets only digits and control keys such
            // as Backspace into the box.
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
        }

        private void btConnect_Click(object sender, EventArgs e)
        {
            // Without a name, nothing is saved or connected and the dialog stays open.
            if (cbProfile.Text.Length == 0)
                return;
            SaveProfile();
            Connect();
            Close();
        }
    }
}

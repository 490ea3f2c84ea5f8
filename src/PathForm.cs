/*
 * Edits three settings held in the shared MainForm.XmlConf document. On Load it copies the
 * develpath, txt2al and upgradeprefix elements under profiles/settings into the text boxes. On
 * FormClosed it writes the boxes back, creating any missing element, then calls MainForm.SaveXML
 * and copies the values into MainForm's static fields. The OK button only closes the form, so
 * closing it by any means stores the edits.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace Ext_Upgrade
{
    public partial class PathForm : Form
    {
        public PathForm()
        {
            InitializeComponent();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void PathForm_Load(object sender, EventArgs e)
        {
            // A missing element leaves its box with the designer's default text, which is empty.
            XmlNode pNode= MainForm.XmlConf.SelectSingleNode("profiles/settings/develpath");
            if (pNode != null)
            {
                this.tbPath.Text = pNode.InnerText;
            }
            // Puts the caret after the last character of the multiline path box.
            this.tbPath.SelectionStart = this.tbPath.Text.Length;

            pNode = MainForm.XmlConf.SelectSingleNode("profiles/settings/txt2al");
            if (pNode != null)
            {
                this.tbTxt2AlPath.Text = pNode.InnerText;
            }
            pNode = MainForm.XmlConf.SelectSingleNode("profiles/settings/upgradeprefix");
            if (pNode != null)
            {
                this.tbUpgradePfx.Text = pNode.InnerText;
            }
        }

        private void PathForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            XmlNode pNode = MainForm.XmlConf.SelectSingleNode("profiles/settings");
            // Creates the settings element first, so each later lookup of profiles/settings finds
            // a parent to append to.
            if (pNode == null)
                MainForm.XmlConf.SelectSingleNode("profiles").AppendChild(MainForm.XmlConf.CreateElement("settings"));

            pNode = MainForm.XmlConf.SelectSingleNode("profiles/settings/develpath");
            if (pNode == null)
                pNode = MainForm.XmlConf.SelectSingleNode("profiles/settings").AppendChild(MainForm.XmlConf.CreateElement("develpath"));
            // An empty box stores an empty element rather than removing it.
            pNode.InnerText = this.tbPath.Text;

            pNode = MainForm.XmlConf.SelectSingleNode("profiles/settings/txt2al");
            if (pNode == null)
                pNode = MainForm.XmlConf.SelectSingleNode("profiles/settings").AppendChild(MainForm.XmlConf.CreateElement("txt2al"));
            pNode.InnerText = this.tbTxt2AlPath.Text;

            pNode = MainForm.XmlConf.SelectSingleNode("profiles/settings/upgradeprefix") ;
            if (pNode == null)
                pNode = MainForm.XmlConf.SelectSingleNode("profiles/settings").AppendChild(MainForm.XmlConf.CreateElement("upgradeprefix"));
            pNode.InnerText = this.tbUpgradePfx.Text;

            MainForm.SaveXML();
            MainForm.Txt2AlPath = this.tbTxt2AlPath.Text;
            MainForm.UpgradePrefix = this.tbUpgradePfx.Text;
            MainForm.DevelPath = this.tbPath.Text;
        }
    }
}

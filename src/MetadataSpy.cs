using System;
using System.Windows.Forms;

namespace Ext_Upgrade
{
    /// <summary>
    /// Lists the SQL tables that hold an object in each company.
    /// </summary>
    public partial class MetadataSpy : Form
    {
        public MetadataSpy()
        {
            InitializeComponent();
        }

        private void btSearch_Click(object sender, EventArgs e)
        {
            try
            {
                gridTables.DataSource = MainForm.Current.GetSqlTables(tbObject.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}

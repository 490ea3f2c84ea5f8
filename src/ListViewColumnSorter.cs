using System.Collections;
using System.Windows.Forms;

namespace Ext_Upgrade
{
    /// <summary>
    /// Compares the texts of the sorted column of two list rows, reversed when Descending.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        public int Column { get; set; }
        public bool Descending { get; set; }

        public ListViewColumnSorter(ListView listView)
        {
        }

        public int Compare(object x, object y)
        {
            int res = string.Compare(((ListViewItem)x).SubItems[Column].Text, ((ListViewItem)y).SubItems[Column].Text);
            return Descending ? -res : res;
        }
    }
}

/*
 * Starts the application with MainForm as its main window on a single-threaded apartment thread.
 */
using System;
using System.Windows.Forms;

namespace Ext_Upgrade
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}

using System;
using System.Windows.Forms;

namespace prilaLor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Opens the radar form and runs its message loop until the form closes; a form that
            // closed itself already (activation cancelled) ends the program.
            frmRadar frm = new prilaLor.frmRadar();
            if (!frm.IsDisposed)
            {
                Application.Run(frm);
            }
        }
    }
}

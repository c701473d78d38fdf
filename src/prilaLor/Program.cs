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
            // Opens the radar form and runs its message loop until the form closes.
            Application.Run(new prilaLor.frmRadar());
        }
    }
}

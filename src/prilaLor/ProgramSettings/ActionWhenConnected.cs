using System.Windows.Forms;
using prilaLor;
using prilaLor.Helpers;
using Microsoft.Win32;

namespace prilaLor.ProgramSettings
{
    /// <summary>
    /// What to do after a successful connection.
    /// </summary>
    public enum ActionWhenConnected { OpenWebPage, OpenHotSpotsPage, RunMailClient, RunApplication }
}

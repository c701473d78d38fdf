/*
 * Enums that classify the device's operating system version and its screen resolution.
 */
using System.Windows.Forms;
using prilaLor.ProgramSettings;
using prilaLor.WiFi;
using prilaLor.Radar;

namespace prilaLor.Helpers
{
    #region Device Properties
    public enum OSVersion { WM2003, WM2005, Other }
    public enum ScreenResolution { QVGA, VGA, Other }
    #endregion
}

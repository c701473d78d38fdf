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

    /// <summary>
    /// The program's settings, kept in the registry under HKEY_CURRENT_USER\Software\prilaLor; a value
    /// never stored reads as "" or false.
    /// </summary>
    public static class RegOptions
    {
        private const string REG_KEY = @"Software\prilaLor";

        private static string GetValue(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_KEY))
            {
                return key == null ? "" : key.GetValue(name, "").ToString();
            }
        }

        private static void SetValue(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_KEY))
            {
                key.SetValue(name, value);
            }
        }

        public static string ActivationCode { get { return GetValue("ActivationCode"); } set { SetValue("ActivationCode", value); } }
        public static string WepKey { get { return GetValue("WepKey"); } set { SetValue("WepKey", value); } }
        public static bool RadarSound { get { return GetValue("RadarSound") == "1"; } set { SetValue("RadarSound", value ? "1" : "0"); } }

        public static bool GetActionState(ActionWhenConnected action) { return GetValue(action + "State") == "1"; }
        public static string GetActionValue(ActionWhenConnected action) { return GetValue(action + "Value"); }

        public static void SaveAction(ActionWhenConnected action, bool state, string value)
        {
            SetValue(action + "State", state ? "1" : "0");
            SetValue(action + "Value", value);
        }

        /// <summary>
        /// Asks the licence server about the entered code with frmRadar's activation request: the code
        /// is valid only where the server answers that it is activated.
        /// </summary>
        public static bool IsActivationCodeValid(string code)
        {
            return frmRadar.SendActivationRequest(@"http://www.activation.example/easywifiradar/ppc/" +
                code + @".html") == frmRadar.ActivationStatus.Activated;
        }
    }
}

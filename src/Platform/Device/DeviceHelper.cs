/*
 * Static helpers that inspect the primary screen, the screen rotation setting and the OS major
 * version, and that show message boxes. Every screen check reads Screen.PrimaryScreen or
 * SystemSettings afresh on each call, so results follow the current rotation and nothing is
 * cached. The three public dialog methods all go through the private ShowMessage, so every box has
 * the same caption and differs only in its buttons, icon and default button.
 */
namespace Platform.Device {
 using System;
 using System.Windows.Forms;
 using prilaLor.Helpers;

    /// <summary>
    /// 应用程序全局协助者
    /// </summary>
    public class DeviceHelper {
        public DeviceHelper() {
        }

        /// <summary>
        /// 判断是否是方屏
        /// </summary>
        /// <returns>是否是方屏</returns>
        public static bool IsSquareScreen() {
            Screen scr = Screen.PrimaryScreen;
            // Compares raw pixel bounds, so any equal width and height counts as square, e.g. both
            // 240x240 and 480x480.
            if (scr.Bounds.Width == scr.Bounds.Height)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取设备分辨率
        /// </summary>
        /// <returns>分辨率</returns>
        public static ScreenResolution GetScreenLayout() {
            Screen scr = Screen.PrimaryScreen;
            // Only exact matches in either orientation count. 480x640 and 640x480 give VGA, while
            // 480x480 falls through both tests and returns Other.
            if( (scr.Bounds.Width == 480 && scr.Bounds.Height == 640) || ( scr.Bounds.Width == 640 && scr.Bounds.Height == 480 ))
            {
                return ScreenResolution.VGA;
            }
            // 240x240 is counted as QVGA here. VGA has no square case, so a square high-resolution
            // screen returns Other.
            if( (scr.Bounds.Width == 240 && scr.Bounds.Height == 320) || ( scr.Bounds.Width == 320 && scr.Bounds.Height == 240 ) || ( scr.Bounds.Width == 240 && scr.Bounds.Height == 240 ))
            {
                return ScreenResolution.QVGA;
            }
            return ScreenResolution.Other;
        }
        /// <summary>
        /// 判断是否竖屏
        /// </summary>
        /// <returns>是否竖屏</returns>
        public static bool IsPortrait() {
            // The answer comes from the rotation setting alone, not from the bounds: Angle0 and
            // Angle180 count as portrait, and Angle90 and Angle270 as landscape.
            if( Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation == Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0 
                || Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation == Microsoft.WindowsCE.Forms.ScreenOrientation.Angle180 ) {
                return true;
            }
            return false;
        }

        private static DialogResult ShowMessage(string message , MessageBoxButtons buttons , MessageBoxIcon icon, MessageBoxDefaultButton defaultButton ) {
            // The caption comes from one fixed string, so every dialog shown through this class
            // shares it.
            return MessageBox.Show( message , Base64Text.td("") , buttons , icon , defaultButton );
        }

        /// <summary>
        /// 弹出一个对话框，提示一条出错信息
        /// </summary>
        /// <param name="msg">出错信息</param>
        /// <returns>用户点击的按钮</returns>
        public static DialogResult ShowWarning(string msg) {
            return ShowMessage( msg , MessageBoxButtons.OK , MessageBoxIcon.Exclamation , MessageBoxDefaultButton.Button1 );
        }
        /// <summary>
        /// 弹出一个消息窗口，让用户可以选择"是"或"否"
        /// </summary>
        /// <param name="question">询问信息</param>
        /// <returns>用户点击的按钮</returns>
        public static DialogResult ShowYesNo(string question) {
            // Button2 is the default, so No is the preselected answer.
            return ShowMessage(question , MessageBoxButtons.YesNo , MessageBoxIcon.Question , MessageBoxDefaultButton.Button2 );
        }
        /// <summary>
        /// 弹出一个消息窗口，只有"确定"按钮
        /// </summary>
        /// <param name="msg">消息</param>
        /// <returns>用户点击的按钮</returns>
        public static DialogResult ShowInfo(string msg) {
            return ShowMessage( msg , MessageBoxButtons.OK , MessageBoxIcon.Asterisk , MessageBoxDefaultButton.Button1 );
        }

        /// <summary>
        /// 返回操作系统的类型
        /// </summary>
        /// <returns>操作系统类型</returns>
        public static OSVersion GetOsFamily()
        {
            // Major version 4 maps to WM2003 and 5 to WM2005. Every other major version, higher or
            // lower, returns Other.
            switch( Environment.OSVersion.Version.Major ) {
                case 4: return OSVersion.WM2003;
                case 5: return OSVersion.WM2005;
                default: return OSVersion.Other;
            }
        }
    }
}

// Stand-in for the Windows Mobile shell's screen settings (Microsoft.WindowsCE.Forms): the orientation is
// read off the primary screen, as the device reports it.
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
	public enum ScreenOrientation { Angle0, Angle90, Angle180, Angle270 }

	public static class SystemSettings
	{
		public static ScreenOrientation ScreenOrientation
		{
			get
			{
				System.Drawing.Rectangle bounds = Screen.PrimaryScreen.Bounds;
				return bounds.Height >= bounds.Width ? ScreenOrientation.Angle0 : ScreenOrientation.Angle90;
			}
		}
	}
}

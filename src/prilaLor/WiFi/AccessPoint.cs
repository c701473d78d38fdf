using System.Runtime.InteropServices;

namespace prilaLor.WiFi
{
	/// <summary>
	/// One access point as fendevio's GetAPsList fills it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct APInfo
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
		public string SSID;
		/// <summary>Signal strength in dBm.</summary>
		public int RSSI;
		/// <summary>Non-zero where WEP is enabled.</summary>
		public int WEP;
	}

	public class AccessPoint
	{
		private readonly APInfo m_Info;

		public AccessPoint(APInfo info) { m_Info = info; }

		public string SSID { get { return m_Info.SSID; } }
		public int SignalStrength { get { return m_Info.RSSI; } }
		public bool IsEncrypted { get { return m_Info.WEP != 0; } }
	}
}

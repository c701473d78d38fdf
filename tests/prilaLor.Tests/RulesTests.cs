using System.Collections.Generic;
using prilaLor.WiFi;
using Xunit;

namespace prilaLor.Tests
{
	public class WiFiAdapterTests
	{
		internal static AccessPoint AP(string ssid, int rssi, bool wep)
		{
			APInfo info = new APInfo();
			info.SSID = ssid;
			info.RSSI = rssi;
			info.WEP = wep ? 1 : 0;
			return new AccessPoint(info);
		}

		[Fact]
		public void GetBestAP_ChoosesTheStrongestOpenAccessPoint()
		{
			List<AccessPoint> aps = new List<AccessPoint> { AP("weak", -80, false), AP("locked", -30, true), AP("best", -50, false), AP("middle", -60, false) };
			Assert.Equal("best", WiFiAdapter.GetBestAP(aps).SSID);
		}

		[Fact]
		public void GetBestAP_IsNullForNoListAnEmptyOneOrOnlyEncryptedOnes()
		{
			Assert.Null(WiFiAdapter.GetBestAP(null));
			Assert.Null(WiFiAdapter.GetBestAP(new List<AccessPoint>()));
			Assert.Null(WiFiAdapter.GetBestAP(new List<AccessPoint> { AP("a", -40, true), AP("b", -60, true) }));
		}
	}
}

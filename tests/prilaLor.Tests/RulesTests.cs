/*
 * Checks the rules the radar depends on, using single objects rather than the whole window. It
 * covers which access point WiFiAdapter.GetBestAP picks, a blip's colour, how many networks
 * LoadAPsList places and where, and what a tap does when the list changes under an open question.
 * It also covers how the sweep shades a blip and how a tapped button animates. Access points are
 * built from APInfo values by AP, and private state is read with the Ui helpers.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using prilaLor.Radar;
using prilaLor.WiFi;
using Xunit;

namespace prilaLor.Tests
{
	/// <summary>The rules the radar's jobs rest on.</summary>
	public class RulesTests
	{
		/// <summary>
		/// Builds an access point as the driver fills one; the WEP flag becomes 1 or 0.
		/// </summary>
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
			// locked at -30 is strongest but encrypted, so best at -50 beats the open ones at -60
			// and -80.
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

		[Fact]
		public void APPoint_IsRedWhenEncrypted_YellowBelowMinus70dBm_ElseGreen()
		{
			// Encryption gives red whatever the signal; -70 dBm is still green and -71 is the
			// first yellow.
			Assert.Equal(Color.Red, new APPoint(AP("locked", -40, true)).PointColor);
			Assert.Equal(Color.Yellow, new APPoint(AP("weak", -71, false)).PointColor);
			Assert.Equal(Color.FromArgb(0, 255, 0), new APPoint(AP("strong", -70, false)).PointColor);
		}

		[Fact]
		public void LoadAPsList_PlacesEachNetworkInItsOwnSlot_AndKeeps20SlotsFree()
		{
			using (RadarPictureBox radar = new RadarPictureBox())
			{
				List<AccessPoint> aps = new List<AccessPoint>();
				// A hundred networks with equal signal; only 45 get a blip, each at a location no
				// other blip has.
				for (int i = 0; i < 100; i++) { aps.Add(AP("ap" + i, -50, false)); }
				radar.LoadAPsList(aps);

				List<APPoint> blips = Ui.Get<List<APPoint>>(radar, "m_APPoints");
				Assert.Equal(45, blips.Count);
				List<Point> places = new List<Point>();
				foreach (APPoint blip in blips)
				{
					Assert.DoesNotContain(blip.Bounds.Location, places);
					places.Add(blip.Bounds.Location);
				}
			}
		}

		[Fact]
		public void TappedBlip_AnsweredNoAfterARescanChangedTheList_GoesOn()
		{
			using (RadarPictureBox radar = new RadarPictureBox())
			using (System.Windows.Forms.Timer rescan = new System.Windows.Forms.Timer())
			{
				MessageBoxes boxes = null;
				// Fails the test if the No answer still leads to a connection request.
				radar.OnAPConnectionRequest = delegate { Assert.Fail("No was answered"); };
				radar.LoadAPsList(new List<AccessPoint> { AP("office", -50, true) });
				APPoint blip = Ui.Get<List<APPoint>>(radar, "m_APPoints")[0];
				rescan.Interval = 200;
				// The tap below opens a modal question and returns only once it is answered. This
				// tick runs inside that loop, reloads a two-network list while the question is
				// open, and only then starts answering No.
				rescan.Tick += delegate
				{
					if (boxes != null || Ui.OpenForm("MessageBoxForm") == null) { return; }
					radar.ClearAPs();
					radar.LoadAPsList(new List<AccessPoint> { AP("office", -50, true), AP("lab", -66, true) });
					boxes = new MessageBoxes(System.Windows.Forms.DialogResult.No);
				};
				rescan.Start();
				Ui.Tap(radar, blip.Bounds.X + 2, blip.Bounds.Y + 2);
				// boxes is set by the tick, which must have fired before the question could be
				// answered.
				boxes.Dispose();
				// The rescanned list is still there after the answer to the stale blip's question.
				Assert.Equal(2, Ui.Get<List<APPoint>>(radar, "m_APPoints").Count);
			}
		}

		[Fact]
		public void Sweep_BlipBrightnessFollowsTheScanAngle()
		{
			using (RadarPictureBox radar = new RadarPictureBox())
			{
				radar.LoadAPsList(new List<AccessPoint> { AP("cafe", -50, false) });
				APPoint blip = Ui.Get<List<APPoint>>(radar, "m_APPoints")[0];
				Bitmap image = Ui.Get<Bitmap>(radar, "m_Radar");

				// PositionRPhi.Y is the blip's angle. The sweep at that angle gives green 254 at
				// the blip, and half a turn later, 180 degrees on, green 190.
				radar.UpdateImage(blip.PositionRPhi.Y);
				Assert.Equal(Color.FromArgb(0, 254, 0), image.GetPixel(blip.Bounds.X, blip.Bounds.Y));
				radar.UpdateImage((blip.PositionRPhi.Y + 180) % 360);
				Assert.Equal(Color.FromArgb(0, 190, 0), image.GetPixel(blip.Bounds.X + 4, blip.Bounds.Y + 4));
			}
		}

		[Fact]
		public void TappedButton_FadesInHoldsAndFadesOut()
		{
			using (RadarPictureBox radar = new RadarPictureBox())
			using (Bitmap off = new Bitmap(170, 170))
			using (Bitmap on = new Bitmap(170, 170))
			using (Bitmap shown = new Bitmap(170, 170))
			{
				Rectangle all = new Rectangle(0, 0, 170, 170);
				using (Graphics g = Graphics.FromImage(on)) { g.Clear(Color.White); }
				using (Graphics g = Graphics.FromImage(off)) { g.Clear(Color.Black); }
				// The shown bitmap is drawn from the white 'on' and black 'off' images within the
				// given area.
				ButtonAnimation animation = new ButtonAnimation(radar, shown,
					on.LockBits(all, ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb),
					off.LockBits(all, ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb), all);

				// The clicked rectangle, 52,133 to 71,152, contains the sampled pixel 60,140.
				animation.ButtonClick(new Rectangle(52, 133, 19, 19));
				List<int> levels = new List<int>();
				// Samples the red level on each pump until the animation ends, which must happen
				// within 3 seconds.
				Ui.PumpUntil(delegate
				{
					levels.Add(shown.GetPixel(60, 140).R);
					return !animation.IsClicked;
				}, 3000);

				// 254 marks the held state, a level strictly between 0 and 255 a fade step, and
				// black at the end the fade out.
				Assert.Contains(254, levels);
				Assert.True(levels.Exists(delegate(int level) { return level > 0 && level < 255; }));
				Assert.Equal(Color.FromArgb(0, 0, 0), shown.GetPixel(60, 140));
			}
		}
	}
}

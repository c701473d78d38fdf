using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using prilaLor.ProgramSettings;
using prilaLor.Radar;
using prilaLor.WiFi;
using Xunit;

namespace prilaLor.Tests
{
	/// <summary>The jobs of the radar window, each through frmRadar as Program.Main builds it.</summary>
	public class RadarTests
	{
		/// <summary>
		/// Finds a network's blip by SSID in the radar's list; gives null when no blip has that
		/// name.
		/// </summary>
		private static APPoint Blip(RadarSession radar, string ssid)
		{
			return Ui.Get<List<APPoint>>(radar.Radar, "m_APPoints").Find(delegate(APPoint p) { return p.SSID == ssid; });
		}

		/// <summary>
		/// Taps two pixels inside the blip's top-left corner so the point falls within its bounds.
		/// </summary>
		private static void TapBlip(RadarSession radar, string ssid)
		{
			APPoint blip = Blip(radar, ssid);
			Ui.Tap(radar.Radar, blip.Bounds.X + 2, blip.Bounds.Y + 2);
		}

		[Fact]
		public void ActivationScreen_WarnsOfEmptyAndRefusedCodes_AndCancelEndsTheProgram()
		{
			// With the key deleted no activation code is stored, so Program.Main opens the
			// activation window first.
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\prilaLor", false);
			Environment.SetEnvironmentVariable("FENDEVIO_APS", "/nonexistent/aps.txt");
			using (new LicenceServer())
			using (MessageBoxes boxes = new MessageBoxes(DialogResult.OK))
			using (Timer driver = new Timer())
			{
				int step = 0;
				// Keeps a second tick from acting while PerformClick is inside a modal message
				// box, whose loop still fires this timer.
				bool busy = false;
				driver.Interval = 200;
				driver.Tick += delegate
				{
					Form form = Ui.OpenForm("ActivationForm");
					if (busy || form == null) { return; }
					busy = true;
					// Step 0 sends an empty code, step 1 a code to be refused, step 2 cancels;
					// each OK brings one warning, hence two texts.
					Ui.Get<TextBox>(form, "codeTextBox").Text = step == 0 ? "" : "REFUSED-CODE";
					Ui.Get<Button>(form, step < 2 ? "okButton" : "cancelButton").PerformClick();
					step++;
					busy = false;
				};
				driver.Start();

				// Main is private and static, and it returns only once the program ends, here
				// after Cancel.
				typeof(frmRadar).Assembly.GetType("prilaLor.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

				Assert.Equal(3, step);
				Assert.Equal(2, boxes.Texts.Count);
				Assert.Equal("", RegOptions.ActivationCode);
			}
		}

		[Fact]
		public void Scan_ShowsEveryListedNetworkAsABlip_AndCountsThem()
		{
			// One network per line: name, signal in dBm and, for an encrypted one, a key.
			using (RadarSession radar = new RadarSession("Cafe,-50,\nLibrary,-60,\nHome,-55,0123456789\n"))
			{
				radar.WaitForStatus("Total 3 WiFi access points were found!");
				Assert.Equal(3, Ui.Get<List<APPoint>>(radar.Radar, "m_APPoints").Count);
			}
		}

		[Fact]
		public void AutoConnect_ChoosesTheStrongestOpenNetwork_AndGoesOnline()
		{
			// Locked is strongest but encrypted, so auto-connect passes it over for Strong, the
			// strongest open one at -45 dBm.
			using (RadarSession radar = new RadarSession("Weak,-80,\nStrong,-45,\nLocked,-30,0123456789\nMid,-60,\n"))
			{
				radar.WaitForStatus("Internet connection to 'Strong' successful. You're online!");
				Assert.True(radar.Logged("Trying to connect to wifi access point 'Strong'..."));
				// True here while the connection is up; the refusal and close tests expect false
				// after their disconnect.
				Assert.True(WiFiDllWrapper.RenewIPAddress(0));
			}
		}

		[Theory]
		[InlineData(null, "Wifi seems to be disabled")]
		[InlineData("", "Wifi access points were not found")]
		[InlineData("Locked,-40,0123456789\n", "Only weak WiFi signals found")]
		public void Failures_AreReported(string list, string message)
		{
			using (RadarSession radar = new RadarSession(list))
			{
				radar.WaitForStatus(message);
				Assert.False(radar.Radar.IsTimerEnabled);
			}
		}

		[Fact]
		public void NoNetworkFound_OrAFailedScan_ScansAgainWhenTheTimerRunsOut()
		{
			using (RadarSession radar = new RadarSession(""))
			{
				radar.WaitForStatus("Wifi access points were not found");
				// After an empty scan the rescan timer runs; its interval is shortened so the test
				// need not wait out the real one.
				Timer rescan = Ui.Get<Timer>(radar.Form, "m_RescanTimer");
				Assert.True(rescan.Enabled);
				// With the file gone the next scan fails. A second 'were not found' line shows the
				// timer fired again, and the rewritten list is then picked up on a later round.
				File.Delete(radar.ListFile);
				rescan.Interval = 100;
				Ui.PumpUntil(delegate { return radar.Log.FindAll(delegate(string line) { return line.Contains("were not found"); }).Count == 2; });
				File.WriteAllText(radar.ListFile, "Cafe,-50,\n");
				radar.WaitForStatus("One WiFi access point was found!");
			}
		}

		[Fact]
		public void WrongWepKey_FailsTheConnection_AndAFailedAddressRenewalSaysThereIsNoInternetAccess()
		{
			using (RadarSession radar = new RadarSession("Locked,-40,0123456789\n"))
			{
				// The stored key differs from the one listed for Locked, so the tapped connection
				// fails.
				RegOptions.WepKey = "9999999999";
				radar.WaitForStatus("Only weak WiFi signals found");
				TapBlip(radar, "Locked");
				radar.WaitForStatus("Could not connect to wifi access point 'Locked'!");

				// The connection drops before the address is renewed.
				RegOptions.WepKey = "0123456789";
				// This extra handler drops the connection the moment the window starts the address
				// renewal, so the renewal fails and a message box follows.
				Ui.Get<Label>(radar.Form, "lblConnInfo").TextChanged += delegate(object sender, EventArgs e)
				{
					if (((Label)sender).Text.Contains("Trying to get internet access")) { WiFiDllWrapper.DisconnectFromNdis(); }
				};
				TapBlip(radar, "Locked");
				radar.WaitForStatus("Could not get internet access from the wireless access point 'Locked'!");
				Ui.PumpUntil(delegate { return radar.Boxes.Texts.Contains("Can not connect to the internet..."); });
			}
		}

		[Fact]
		public void TappingABlip_AsksAndConnects_ButRefusesAnEncryptedOneWithoutWepKey()
		{
			using (RadarSession radar = new RadarSession("Open,-75,\nLocked,-40,0123456789\n"))
			{
				// Open, the only unencrypted network, is joined automatically before any tap.
				radar.WaitForStatus("You're online!");
				// No WEP key is stored, so the refusal appears in the status at once, without
				// pumping.
				TapBlip(radar, "Locked");
				Assert.Contains("Can not connect to the encrypted AP 'Locked' - WEP key is not set", radar.Status);
				// Cleared so that the wait below cannot be met by the auto-connect's earlier
				// success line.
				radar.Log.Clear();
				TapBlip(radar, "Open");
				radar.WaitForStatus("Internet connection to 'Open' successful. You're online!");
				// The tap's question about Open is the second box text recorded.
				Assert.Equal(2, radar.Boxes.Texts.Count);
				Assert.StartsWith("SSID: Open", radar.Boxes.Texts[1]);
			}
		}

		[Fact]
		public void RadarButtons_StopCancelsTheScan_PlayScansAgain_ExitAsksAndCloses()
		{
			using (RadarSession radar = new RadarSession("Cafe,-50,\n"))
			{
				RadarPictureBox picture = radar.Radar;
				// The point 60,140 lies on the Stop button drawn on the picture.
				Ui.Tap(picture, 60, 140);
				Assert.Contains("Scanning was stopped", radar.Status);
				Assert.False(picture.IsTimerEnabled);

				// A scan result that still arrives after the cancel is dropped.
				Ui.Get<WiFiAdapter>(radar.Form, "m_WiFi").OnAsyncScanCompleted(new List<AccessPoint>());
				Ui.Pump(3500);
				Assert.Contains("Scanning was stopped", radar.Status);

				// The point 105,140 is Play, which restarts the sweep and a scan.
				Ui.Tap(picture, 105, 140);
				Assert.True(picture.IsTimerEnabled);
				radar.WaitForStatus("One WiFi access point was found!");

				// The next tap waits until the Play button's animation has finished.
				Ui.PumpUntil(delegate { return !Ui.Get<ButtonAnimation>(picture, "m_AnimatedButton").IsClicked; });
				// The point 122,32 is Exit; the session's MessageBoxes answers the close question
				// Yes.
				Ui.Tap(picture, 122, 32);
				Ui.PumpUntil(delegate { return radar.Form.IsDisposed; });
				Assert.Contains("Do you want to close the program?", radar.Boxes.Texts);
			}
		}

		[Fact]
		public void SuccessfulConnection_OpensTheStoredPageInTheBrowser_AndRunsTheChosenApplication()
		{
			string log = Path.GetTempFileName();
			string app = Path.GetTempFileName();
			// The chosen application is a shell script that appends a line to the log; chmod makes
			// it executable.
			File.WriteAllText(app, "#!/bin/sh\necho chosen application ran >> " + log + "\n");
			System.Diagnostics.Process.Start("chmod", "+x " + app).WaitForExit();
			Environment.SetEnvironmentVariable("IEXPLORE_LOG", log);
			// Putting stubs/ first on PATH makes the browser launch find the stub directory; the
			// wait below expects the opened address in the file that IEXPLORE_LOG names.
			Environment.SetEnvironmentVariable("PATH", Path.Combine(Ui.Repo, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
			// Both actions are stored before the session, so they are in the registry when the
			// window connects.
			RegOptions.SaveAction(ActionWhenConnected.OpenWebPage, true, "http://start.example/");
			RegOptions.SaveAction(ActionWhenConnected.RunApplication, true, app);
			using (RadarSession radar = new RadarSession("Cafe,-50,\n"))
			{
				radar.WaitForStatus("You're online!");
				Ui.PumpUntil(delegate
				{
					string opened = File.ReadAllText(log);
					return opened.Contains("http://start.example/") && opened.Contains("chosen application ran");
				});
			}
			File.Delete(log);
			File.Delete(app);
		}

		[Fact]
		public void RefusedOnlineActivationCheck_DisconnectsTellsAndCloses()
		{
			// With the server running, the check that follows the connection refuses the code
			// 'stored-by-test'.
			using (new LicenceServer())
			using (RadarSession radar = new RadarSession("Cafe,-50,\n"))
			{
				radar.WaitForStatus("You're online!");
				Ui.PumpUntil(delegate { return radar.Form.IsDisposed; });
				Assert.StartsWith("Registration key is wrong or has expired", radar.Boxes.Texts[0]);
				// False shows the connection was dropped before the window closed.
				Assert.False(WiFiDllWrapper.RenewIPAddress(0));
			}
		}

		[Fact]
		public void About_ShowsTheBackgroundForTheScreenLayout_AndCloses()
		{
			using (RadarSession radar = new RadarSession("Cafe,-50,\n"))
			using (Timer driver = new Timer())
			{
				System.Drawing.Size shown = System.Drawing.Size.Empty;
				driver.Interval = 200;
				// mnuAbout_Click shows the About window modally, so this timer reads its picture
				// size and closes it from inside that loop.
				driver.Tick += delegate
				{
					Form about = Ui.OpenForm("MainForm");
					if (about == null) { return; }
					shown = Ui.Get<PictureBox>(about, "pictureBox").Image.Size;
					Ui.Get<Button>(about, "closeButton").PerformClick();
				};
				driver.Start();
				Ui.Call(radar.Form, "mnuAbout_Click", radar.Form, EventArgs.Empty);
				// xvfb-run's screen, 1280x1024, is a landscape one that is neither QVGA nor VGA.
				Assert.Equal(new System.Drawing.Size(320, 240), shown);
				// After the About window closes, the radar window is the current active one again.
				Assert.Same(radar.Form, Ui.Get<Form>(radar.Form, "m_CurrentActiveWindow"));
			}
		}

		[Fact]
		public void NotificationBubble_ShowRadarShowsTheWindow_HideHidesTheBubble()
		{
			using (RadarSession radar = new RadarSession("Cafe,-50,\n"))
			{
				Microsoft.WindowsCE.Forms.Notification bubble = Ui.Get<Microsoft.WindowsCE.Forms.Notification>(radar.Form, "m_Notification");
				// Hidden first, so that the bubble's Show Radar button has a window to bring back.
				radar.Form.Hide();
				BubbleButton("Show Radar").PerformClick();
				Ui.PumpUntil(delegate { return radar.Form.Visible; });
				// Showing the radar leaves the bubble up; only Hide takes it down.
				Assert.True(bubble.Visible);
				BubbleButton("Hide").PerformClick();
				Ui.PumpUntil(delegate { return !bubble.Visible; });
			}
		}

		private static Button BubbleButton(string text)
		{
			// Buttons are matched by caption in the open bubble window, and an unknown caption
			// throws.
			foreach (Control control in Ui.OpenForm("BubbleWindow").Controls)
			{
				if (control is Button && control.Text == text) { return (Button)control; }
			}
			throw new InvalidOperationException("no bubble button " + text);
		}

		[Fact]
		public void CloseMenu_Asks_AndOnYesDisconnectsAndCloses()
		{
			using (RadarSession radar = new RadarSession("Cafe,-50,\n"))
			{
				radar.WaitForStatus("You're online!");
				// No keeps the window open; Yes then disconnects and closes it.
				radar.Boxes.Answer = DialogResult.No;
				Ui.Call(radar.Form, "mnuClose_Click", radar.Form, EventArgs.Empty);
				Assert.False(radar.Form.IsDisposed);
				radar.Boxes.Answer = DialogResult.Yes;
				Ui.Call(radar.Form, "mnuClose_Click", radar.Form, EventArgs.Empty);
				Ui.PumpUntil(delegate { return radar.Form.IsDisposed; });
				Assert.False(WiFiDllWrapper.RenewIPAddress(0));
			}
		}
	}
}

/*
 * Main radar window that drives a scan, connect, go-online cycle and reports progress in a label
 * and a tray notification. The constructor may first demand an activation code, then loads sounds
 * and the background, wires radar-control and adapter events, opens the adapter and simulates a
 * Play click. Play starts a scan; OnScanCompleted picks an access point, ConnectToAP asks the
 * adapter to join it, OnConnectedToAP requests an IP address and OnIPAddressRenew reports the
 * outcome. Empty or weak scan results arm a one-shot timer that presses Play again.
 * m_bRadarEnabled records whether the ray animation should resume when the window regains focus.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using prilaLor.WiFi;
using System.Threading;
using Microsoft.WindowsCE.Forms;
using prilaLor.Helpers;
using prilaLor.Radar;
using prilaLor.Resources;
using Platform.Device;

namespace prilaLor
{
	public class frmRadar : System.Windows.Forms.Form
	{
		/// <summary>
		/// Delay before an automatic rescan; the timer receives it in milliseconds (10 * 1000 =
		/// 10000).
		/// </summary>
		const int RESCAN_INTERVAL_SECONDS = 10;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private prilaLor.Radar.RadarPictureBox picRadar;
		private System.Windows.Forms.MenuItem mnuOptions;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem mnuClose;
		private System.Windows.Forms.Label lblConnInfo;
		private System.Windows.Forms.Label lblForScroll;
		
		private Sound	m_sndConnected;
		private Sound	m_sndNoConnection;
		private Sound	m_sndRadarRay; 
		private System.Drawing.Bitmap m_FormBackground;

		/// <summary>
		/// Window that the notification's Show Radar button brings forward; it points at a modal
		/// dialog while one is open and back at this form afterwards.
		/// </summary>
		private Form	m_CurrentActiveWindow = null;
		/// <summary>
		/// Whether the ray and its sound should run; the Activated handler restarts them only when
		/// this is true, while Deactivate stops them unconditionally.
		/// </summary>
		private bool	m_bRadarEnabled = false;
		
		private WiFiAdapter m_WiFi;
		private System.Windows.Forms.Timer m_RescanTimer = new System.Windows.Forms.Timer();
		private Notification m_Notification;
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region InitializingCode

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuOptions = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.mnuClose = new System.Windows.Forms.MenuItem();
			this.lblConnInfo = new System.Windows.Forms.Label();
			this.lblForScroll = new System.Windows.Forms.Label();
			this.picRadar = new prilaLor.Radar.RadarPictureBox();

			this.SuspendLayout();
            
            // mainMenu1
			this.mainMenu1.MenuItems.Add(this.mnuOptions);
			this.mainMenu1.MenuItems.Add(this.mnuAbout);
			this.mainMenu1.MenuItems.Add(this.mnuClose);

			// mnuOptions
			this.mnuOptions.Text = "Options";
			this.mnuOptions.Click += new System.EventHandler(this.mnuOptions_Click);
			// 
			// mnuAbout
			// 
			this.mnuAbout.Text = "About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// mnuClose
			// 
			this.mnuClose.Text = "Close";
			this.mnuClose.Click += new System.EventHandler(this.mnuClose_Click);


			this.lblConnInfo.Location = new	System.Drawing.Point(8, 184);
			this.lblConnInfo.Name = "lblConnInfo";
			this.lblConnInfo.Size = new System.Drawing.Size(224, 71);
			this.lblConnInfo.Text = "lblConnInfo";
			// 
			// lblForScroll
			// 
			this.lblForScroll.Location = new System.Drawing.Point(8, 219);
			this.lblForScroll.Name = "lblForScroll";
			this.lblForScroll.Size = new System.Drawing.Size(100, 20);
			this.lblForScroll.Text = "lblForScroll";

			// picRadar
			this.picRadar.Location = new System.Drawing.Point(35, 3);
			this.picRadar.Name = "picRadar";
			this.picRadar.Size = new System.Drawing.Size(170, 170);
			//
			// frmRadar
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.Silver;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblForScroll);
			this.Controls.Add(this.lblConnInfo);
			this.Controls.Add(this.picRadar);
			this.Menu = this.mainMenu1;
			this.Name = "frmRadar";
			this.Text = "Easy WiFi";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmRadar_Paint);
			this.Resize += new System.EventHandler(this.frmRadar_Resize);
			
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Builds an HTML body holding the message in blue plus two buttons. A button's name
		/// arrives as the response in m_Notification_ResponseSubmitted, so the ShowRadar name here
		/// must match the string compared there.
		/// </summary>
		private void SetNotificationText(string message)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			builder.Append("<html><body>");
			builder.Append("<font color=\"#0000FF\">" + message + "</font>");
			builder.Append("<P align=right><input type=button name=ShowRadar value='Show Radar'>");
			builder.Append("<input type=button name='cmd:2' value='Hide'> </P>");
			builder.Append("</body></html>");
            
			m_Notification.Text = builder.ToString();
		}

		private void CreateNotification()
		{
			m_Notification = new Notification();
			m_Notification.Icon = ResourcesManager.EasyWiFi;
			m_Notification.Caption = "Easy WiFi Radar";
			m_Notification.Critical = false;
			// SetNotificationText writes to m_Notification, so it is called only after the object
			// has been created above.
			SetNotificationText("Scanning for Access Points...");
			m_Notification.ResponseSubmitted +=
				new ResponseSubmittedEventHandler(m_Notification_ResponseSubmitted);
			m_Notification.InitialDuration = 0;
			m_Notification.Visible = true;
		}

		private void m_Notification_ResponseSubmitted(
			object sender, 
			Microsoft.WindowsCE.Forms.ResponseSubmittedEventArgs e)
		{
			// The notification is reset this way for every response, including ones that match
			// neither branch below.
			m_Notification.Visible = false;
			m_Notification.InitialDuration = 0;
			m_Notification.Visible = true;

			if(e.Response == "ShowRadar")
			{
				// While a dialog is open, m_CurrentActiveWindow is that dialog, so this brings the
				// dialog forward rather than the radar.
				m_CurrentActiveWindow.Show();
				m_CurrentActiveWindow.Activate();
			}
			else if(e.Response == "Options")
			{
				this.mnuOptions_Click(sender, EventArgs.Empty);
			}
		}

		public frmRadar()
		{
			InitializeComponent();
			// Without a stored activation code, the activation dialog runs first. If it is
			// cancelled or still leaves the code empty, the form closes and the constructor
			// returns before any sound, event or adapter set-up.
			if (ProgramSettings.RegOptions.ActivationCode == "")
			{
				Screens.Activation.ActivationForm frm = new Screens.Activation.ActivationForm();
				if (frm.ShowDialog() == DialogResult.Cancel || ProgramSettings.RegOptions.ActivationCode == "")
				{
					this.Close();
					return;
				}
			}

			m_CurrentActiveWindow = this;

			// Sounds are loaded once and kept, because each ResourcesManager property read builds
			// a new object.
			m_sndConnected = ResourcesManager.Connected;
			m_sndNoConnection = ResourcesManager.NoConnection;
			m_sndRadarRay = ResourcesManager.RadarRay;
			m_FormBackground = ResourcesManager.MetallicBackground_480_640;

			CreateNotification();

			picRadar.OnButtonClick += new
				prilaLor.Radar.RadarPictureBox.ButtonClicked(this.Radar_ButtonClick);

			picRadar.OnAPConnectionRequest += new RadarPictureBox.APConnectionRequest(this.ConnectToAP);
			// Losing focus always stops the ray and its sound; regaining focus restarts them only
			// while m_bRadarEnabled is set.
			Deactivate += delegate(object sender, EventArgs args) {StopRadar();};
			Activated += delegate(object sender, EventArgs args)
				{
					if (m_bRadarEnabled)
					{
						StartRadar();
					}
				};

			// Fallback when no background image exists: the form and the radar control share a
			// plain gray.
			if(m_FormBackground == null)
			{
				BackColor = Color.Gray;
				picRadar.SetBackgroundColor(this.BackColor);
			}

			lblConnInfo.Visible = false;

			// The adapter's handlers are attached before it is opened and before the first scan
			// starts, so that scan's results reach OnScanCompleted.
			m_WiFi = new WiFi.WiFiAdapter(this);
			m_WiFi.m_OnScanCompleted += new WiFi.WiFiAdapter.OnScanCompleted(OnScanCompleted);
			m_WiFi.m_OnConnectedToAp += new WiFi.WiFiAdapter.OnConnectedToAp(OnConnectedToAP);
			m_WiFi.m_OnIPAddressRenew +=new WiFi.WiFiAdapter.OnIPAddressRenew(OnIPAddressRenew);
			this.Show();
			m_WiFi.OpenWirelessAdapter();
            
			// Simulates the Play button: opens the adapter if needed and starts the first scan.
			Radar_ButtonClick(Buttons.Play);

			// The timer acts as a one-shot. The Tick handler disables it before pressing Play, and
			// within this form only an empty scan or a null best access point enables it.
			m_RescanTimer.Enabled = false;
			m_RescanTimer.Interval = RESCAN_INTERVAL_SECONDS*1000; // 10 seconds
			m_RescanTimer.Tick += delegate(object sender, EventArgs e)
			{
				m_RescanTimer.Enabled = false;
				Radar_ButtonClick(prilaLor.Radar.Buttons.Play);
			};
		}

		/// <summary>
		/// With zero results, logs the failure and arms the rescan timer. Otherwise it draws all
		/// points on the radar and connects to the one chosen by WiFiAdapter.GetBestAP; for
		/// example, 3 results log "Total 3 WiFi access points were found!".
		/// </summary>
		private void OnScanCompleted(List<AccessPoint> lstAPs)
		{
			int apCount = lstAPs.Count;
			if(0 == apCount)
			{
				FailedToConnect(
					"Wifi access points were not found, will try again in a few seconds...",
					"Wifi access points were not found, will try again in a few seconds...");
				m_RescanTimer.Enabled = true;
				return;
			}
			else if(1 == apCount)
			{
				LogMessage("One WiFi access point was found!");
			}
			else
			{
				LogMessage("Total " + apCount.ToString() + " WiFi access points were found!");
			}

			picRadar.LoadAPsList(lstAPs);
			picRadar.Refresh();

			LogMessage("Auto-connection mode enabled, starting connection...");
			ConnectToAP(WiFiAdapter.GetBestAP(lstAPs));
		}

		/// <summary>
		/// On success, the same access point moves on to an IP address request, whose result
		/// arrives in OnIPAddressRenew. On failure, the cycle ends without arming a rescan.
		/// </summary>
		private void OnConnectedToAP(AccessPoint ap, bool bSuccess)
		{
			if (bSuccess)
			{
				LogMessage("Trying to get internet access from wifi access point '" +
					ap.SSID + "'...");
				SetNotificationText("Trying to get internet acceess from wifi access point '" +
					ap.SSID + "'...");
				m_WiFi.GetIPAddress(ap);
			}
			else
			{
				FailedToConnect(
					"Could not connect to wifi access point '" + ap.SSID + "'! Please try again later",
					"Could not connect to wifi access point '" + ap.SSID + "'.");
			}
		}

		/// <summary>
		/// Success reports the connection as online and starts the background activation check.
		/// Failure also shows a warning dialog. Neither branch arms the rescan timer.
		/// </summary>
		private void OnIPAddressRenew(AccessPoint ap, bool bSuccess)
		{
			if (bSuccess)
			{
				SuccessfullyConnected(
					"Internet connection to '" + ap.SSID + "' successful. You're online!", 
					"Internet connection to '" + ap.SSID + "' successful. You're online!");
				CheckActivationCode();
			}
			else
			{
				FailedToConnect(
					"Could not get internet access from the wireless access point '"
					+ ap.SSID + "'!", 
					"Could not get internet access from the wireless access point '"
					+ ap.SSID + "'!");
				DeviceHelper.ShowWarning("Can not connect to the internet...");
			}
		}

		/// <summary>
		/// Reached both after an automatic scan and through the radar control's connection request.
		/// A null access point means no candidate was chosen and schedules a rescan. An encrypted
		/// point with an empty stored key stops without retrying. Otherwise the ray restarts and
		/// the adapter is asked to join using the stored key.
		/// </summary>
		private void ConnectToAP(AccessPoint ap)
		{
			if(null == ap)
			{
				FailedToConnect(
					"Only weak WiFi signals found. Will try again in a few seconds...",
					"Only weak WiFi signals found. Will try again in a few seconds...");
				m_RescanTimer.Enabled = true;
				return;
			}

			if (ap.IsEncrypted && ProgramSettings.RegOptions.WepKey == "")
			{
				FailedToConnect(
					"Can not connect to the encrypted AP '" + ap.SSID + "' - WEP key is not set",
					"Can not connect to '" + ap.SSID + "': WEP key is not set");
				return;
			}

			m_bRadarEnabled = true;
			StartRadar();

			LogMessage("Trying to connect to wifi access point '" + ap.SSID + "'...");
			SetNotificationText("Trying to connect to wifi access point '" + ap.SSID + "'...");
			this.m_WiFi.ConnectToAP(ap, ProgramSettings.RegOptions.WepKey);
		}

		/// <summary>
		/// Shared ending for every failed step: log, update the notification, clear m_bRadarEnabled
		/// so reactivation does not restart the ray, stop the ray and play the failure sound.
		/// </summary>
		private void FailedToConnect(string logMessage, string notificationMessage)
		{
			LogMessage(logMessage);
			SetNotificationText(notificationMessage);
			m_bRadarEnabled = false;
			StopRadar();
			m_sndNoConnection.Play();
		}

		/// <summary>
		/// Ends the animation the same way as a failure, then runs the optional post-connect
		/// actions from the settings. The web page action starts the browser executable with the
		/// stored value as its argument; the run action starts the stored path with no arguments.
		/// </summary>
		private void SuccessfullyConnected(string logMessage, string notificationMessage)
		{
			LogMessage(logMessage);
			SetNotificationText(notificationMessage);

			m_bRadarEnabled = false;
			StopRadar();
			m_sndConnected.Play();

			if(ProgramSettings.RegOptions.GetActionState(ProgramSettings.ActionWhenConnected.OpenWebPage) == true)
			{
				System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo();
				sInfo.FileName = "iexplore.exe";
				sInfo.Arguments = ProgramSettings.RegOptions.GetActionValue(ProgramSettings.ActionWhenConnected.OpenWebPage);
				System.Diagnostics.Process.Start(sInfo);    
			}

			if(ProgramSettings.RegOptions.GetActionState(ProgramSettings.ActionWhenConnected.RunApplication) == true)
			{
				System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo();
				sInfo.FileName = ProgramSettings.RegOptions.GetActionValue(ProgramSettings.ActionWhenConnected.RunApplication);
				System.Diagnostics.Process.Start(sInfo);
			}
		}

		private void StopRadar()
		{
			m_sndRadarRay.Stop();
			picRadar.StopRayRotation();
		}

		/// <summary>
		/// The looping ray sound plays only if the settings enable it, while the rotation starts in
		/// either case.
		/// </summary>
		private void StartRadar()
		{
			if(ProgramSettings.RegOptions.RadarSound)
			{
				m_sndRadarRay.PlayEndless();
			}
			picRadar.StartRayRotation();
		}

		private void Radar_ButtonClick(Buttons button)
		{
			switch (button)
			{
				case Buttons.Play:
					// One retry to open the adapter; if it is still not found, WiFi is reported as
					// disabled and the radar stays stopped.
					if(false == m_WiFi.IsWirelessAdapterFound)
					{
						m_WiFi.OpenWirelessAdapter();
					}

					if(false == m_WiFi.IsWirelessAdapterFound)
					{
						FailedToConnect(
							"Wifi seems to be disabled. You need to switch on WiFi first, then start Pocket WiFi Radar",
							"Wifi seems to be disabled. You need to switch on WiFi first, then start Pocket WiFi Radar");
						break;
					}

					// Running adapter activity is cancelled and old points are cleared before the
					// new scan starts.
					m_WiFi.CancelActivity();
					m_bRadarEnabled = true;
					StartRadar();
					LogMessage("Scanning for WiFi access points, please wait...");
					picRadar.ClearAPs();
					m_WiFi.StartScanForAPs();

					break;
				case Buttons.Stop:
					// A manual stop also clears m_bRadarEnabled, so refocusing the window does not
					// restart the ray.
					m_WiFi.CancelActivity();
					m_bRadarEnabled = false;
					StopRadar();
					LogMessage("Scanning was stopped. Press Play Button to start a new scan");
					break;
				case Buttons.Exit:
					this.mnuClose_Click(this, EventArgs.Empty);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The Paint handler draws this text directly on the form and keeps the label hidden, so
		/// invalidating the label's bounds is what makes the new text appear.
		/// </summary>
		private void LogMessage(string message)
		{
			lblConnInfo.Text =  System.DateTime.Now.ToString("HH:mm:ss") + " " + message;
			Invalidate(lblConnInfo.Bounds);
		}

		private void mnuClose_Click(object sender, System.EventArgs e)
		{
			if(DeviceHelper.ShowYesNo("Do you want to close the program?") == DialogResult.No)
				return;

			StopRadar();
			m_WiFi.Disconnect();
			m_Notification.Dispose();    
			this.Close();
		}

		/// <summary>
		/// m_CurrentActiveWindow points at the dialog only while ShowDialog blocks, so a Show Radar
		/// response in between brings up the dialog.
		/// </summary>
		private void mnuOptions_Click(object sender, System.EventArgs e)
		{
			frmOptions frm = new frmOptions();
			m_CurrentActiveWindow = frm;
			frm.ShowDialog();
			m_CurrentActiveWindow = this;
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			Screens.Main.MainForm frm = new Screens.Main.MainForm();
			this.m_CurrentActiveWindow = frm;
			frm.ShowDialog();
			this.m_CurrentActiveWindow = this;
		}
		
		private void mnuTestForm_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The background and the status text are painted onto the form, and the label itself is
		/// hidden each time. The zero-height lblForScroll is then placed where the wrapped text
		/// ends, so the form's auto-scroll area reaches the last line.
		/// </summary>
		private void frmRadar_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if(m_FormBackground != null)
			{
				e.Graphics.DrawImage(m_FormBackground,0,0);
			}
			
			System.Drawing.SizeF size = e.Graphics.MeasureString(lblConnInfo.Text, lblConnInfo.Font);
			System.Drawing.SolidBrush br = new SolidBrush(lblConnInfo.ForeColor);
			e.Graphics.DrawString(lblConnInfo.Text, lblConnInfo.Font, br, lblConnInfo.Bounds);
			br.Dispose();
			lblConnInfo.Visible = false;

			// Line count times line height gives the text's bottom. Example: text 450 px wide in a
			// 224 px label gives ceil(450/224) = 3 lines; with 13 px lines, the marker sits 39 px
			// below the label's top.
			lblForScroll.Top = lblConnInfo.Top + 
				(int)(Math.Ceiling( size.Width	/	lblConnInfo.Width ) * size.Height);
			lblForScroll.Left = lblConnInfo.Left;
			lblForScroll.Width = lblConnInfo.Width;
			lblForScroll.Height = 0;
			lblForScroll.Visible = true;
		}

		/// <summary>
		/// Tall, non-square screens stack the radar, centered, above a full-width label. Square or
		/// landscape screens put the label to the right of the radar. Example in portrait at 240 px
		/// wide with a 170 px radar: Left = (240 - 170) / 2 = 35 and the label is 220 px wide.
		/// </summary>
		private void frmRadar_Resize(object sender, System.EventArgs e)
		{
			SuspendLayout();

			// The scroll marker is hidden and moved to the corner so it does not stretch the
			// scroll area during layout; the next Paint places it again.
			lblForScroll.Visible = false;
			lblForScroll.Left = 0;
			lblForScroll.Top = 0;

			if (!DeviceHelper.IsSquareScreen() && DeviceHelper.IsPortrait())// portrait orientation
			{
				picRadar.Top = 3;
				picRadar.Left = (ClientRectangle.Width - picRadar.Width)/2;

				lblConnInfo.Left = 10;
				lblConnInfo.Top = picRadar.Bottom + 10;
				lblConnInfo.Width = ClientRectangle.Width-20;
			}
			else
			{	
				picRadar.Top = 3;
				picRadar.Left = 3;

				lblConnInfo.Top = 3;
				lblConnInfo.Width = ClientRectangle.Width - picRadar.Width-10;
				lblConnInfo.Left = picRadar.Right + 7;
			}

			if(m_FormBackground != null)
			{
				picRadar.SetBackgroundBitmap(m_FormBackground);
			}

			ResumeLayout();
		}
		/// <summary>
		/// Outcome of the online activation check; ActivationCheckCallback acts only on
		/// NotActivated.
		/// </summary>
		internal enum ActivationStatus
		{
			NotActivated,
			CanNotConnect,
			Activated
		};
		delegate void OnActivationCheck(ActivationStatus res);


		/// <summary>
		/// Runs the check on a new thread so the network request does not block the UI; the result
		/// comes back through BeginInvoke.
		/// </summary>
		private void CheckActivationCode()
		{
			Thread thr = new Thread(new
				ThreadStart(this.CheckActivation));
			thr.Start(); 
		}

		// This method will be called when the thread is complete.
		private void ActivationCheckCallback(ActivationStatus res)
		{
			// Activated and CanNotConnect both fall through to the default case, so a failed
			// network request leaves the program running.
			switch(res)
			{
				case ActivationStatus.NotActivated:
					// Bad activation key
					m_WiFi.Disconnect();
					DeviceHelper.ShowInfo(
						@"Registration key is wrong or has expired, please try again. If problem continues, please contact orders@vendor.example with full purchase details.");
					Close();
					break;
				default:
					break;
			}
		}
		
		//this method will be called from a thread
		private void CheckActivation()
		{
			// The stored activation code becomes the page name in the request URL. The result is
			// marshalled back to the UI thread, because the callback uses the adapter and closes
			// the form.
			string url = @"http://www.activation.example/easywifiradar/ppc/" +
				ProgramSettings.RegOptions.ActivationCode + @".html";
			ActivationStatus res = SendActivationRequest(url);

			OnActivationCheck d = new OnActivationCheck(ActivationCheckCallback);
			this.BeginInvoke(d,new object[] {res});
		}

		/// <summary>
		/// Maps the request outcome to a status. A page whose text contains a fixed marker
		/// substring means Activated, and any other page means NotActivated. A WebException whose
		/// message mentions 404 also means NotActivated. A non-HTTP response or any other failure
		/// means CanNotConnect.
		/// </summary>
		internal static ActivationStatus SendActivationRequest(string url)
		{
			System.Net.WebRequest myReq;
			myReq=System.Net.WebRequest.Create(url);
			myReq.Credentials = System.Net.CredentialCache.DefaultCredentials;
			try
			{
				System.Net.WebResponse objResponse = myReq.GetResponse();
				// The using blocks dispose the response, stream and reader on every return path
				// inside them.
				using (System.Net.HttpWebResponse webResponse =
						   objResponse as System.Net.HttpWebResponse)
				{
					if (webResponse == null)
					{
						return ActivationStatus.CanNotConnect;
					}

					using (System.IO.Stream stream = webResponse.GetResponseStream())
					{
						using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
						{
							string responseText = reader.ReadToEnd();
							if (responseText.IndexOf("StatCounter") >= 0)
							{
								return ActivationStatus.Activated;
							}
							else
							{
								return ActivationStatus.NotActivated;
							}
						}
					}
				}
			}
			catch (System.Net.WebException e)
			{
				if (e.Message.IndexOf("404") >= 0)
				{
					return ActivationStatus.NotActivated;
				}
				else
				{
					return ActivationStatus.CanNotConnect;
				}
			}
			catch (System.Exception)
			{
				return ActivationStatus.CanNotConnect;
			}
		}
	}
}

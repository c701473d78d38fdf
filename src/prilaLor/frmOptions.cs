/*
 * Lets the user view and edit the options held in ProgramSettings.RegOptions: radar sound, a WEP
 * key, and four actions to run when connected. Load copies the stored values into the controls,
 * and Save writes each control back and closes the form. Cancel closes without writing anything.
 * The constructor hides every label, and the Paint handler draws their text itself over an
 * optional background bitmap. Load, Save and Validating all treat the WEP prompt text as meaning
 * "no key".
 */
namespace prilaLor {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
	using prilaLor.Helpers;
	using Platform.Device;

	
	/// <summary>
	/// Options form.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
        /// <summary>
        /// Serves as placeholder text in tbWepKey. Load shows it when no key is stored, and Save
        /// and Validating turn it back into an empty key.
        /// </summary>
        private const string WEP_KEY_PROMPT = "WEP-key must be 10 or 26 digits";

		#region == Dynamic layout variables ==
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox cbRadarSound;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbWepKey;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox cbOpenBrowser;
		private System.Windows.Forms.TextBox tbOpenURL;
		private System.Windows.Forms.CheckBox cbOpenMSNHotSpot;
		private System.Windows.Forms.CheckBox cbRunMailClient;
		private System.Windows.Forms.CheckBox cbRunApplication;
		private System.Windows.Forms.TextBox tbUserApp;
		private System.Windows.Forms.Button btnChooseApp;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		#endregion
		
 
        /// <summary>
        /// Read only by frmOptions_Paint, which skips the background when this is null.
        /// </summary>
        private readonly Bitmap						m_FormBackground;
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region == Windows Form Designer generated code ==
		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.label1 = new System.Windows.Forms.Label();
            this.cbRadarSound = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbWepKey = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbOpenBrowser = new System.Windows.Forms.CheckBox();
            this.tbOpenURL = new System.Windows.Forms.TextBox();
            this.cbOpenMSNHotSpot = new System.Windows.Forms.CheckBox();
            this.cbRunMailClient = new System.Windows.Forms.CheckBox();
            this.cbRunApplication = new System.Windows.Forms.CheckBox();
            this.tbUserApp = new System.Windows.Forms.TextBox();
            this.btnChooseApp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 17);
            this.label1.Text = "Radar Sound";
            // 
            // cbRadarSound
            // 
            this.cbRadarSound.Location = new System.Drawing.Point(85, 4);
            this.cbRadarSound.Name = "cbRadarSound";
            this.cbRadarSound.Size = new System.Drawing.Size(20, 20);
            this.cbRadarSound.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(131, 17);
            this.label2.Text = "Home/Office WEP key";
            // 
            // tbWepKey
            // 
            this.tbWepKey.Location = new System.Drawing.Point(3, 42);
            this.tbWepKey.MaxLength = 26;
            this.tbWepKey.Name = "tbWepKey";
            this.tbWepKey.Size = new System.Drawing.Size(191, 21);
            this.tbWepKey.TabIndex = 4;
            this.tbWepKey.Text = "1234567890ABC1234567890ABC";
            this.tbWepKey.Validating += new System.ComponentModel.CancelEventHandler(this.tbWepKey_Validating);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 70);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 17);
            this.label3.Text = "When connected:";
            // 
            // cbOpenBrowser
            // 
            this.cbOpenBrowser.Location = new System.Drawing.Point(19, 90);
            this.cbOpenBrowser.Name = "cbOpenBrowser";
            this.cbOpenBrowser.Size = new System.Drawing.Size(20, 20);
            this.cbOpenBrowser.TabIndex = 7;
            this.cbOpenBrowser.CheckStateChanged += new System.EventHandler(this.cbOpenBrowser_CheckStateChanged);
            // 
            // tbOpenURL
            // 
            this.tbOpenURL.Location = new System.Drawing.Point(46, 110);
            this.tbOpenURL.MaxLength = 32767;
            this.tbOpenURL.Name = "tbOpenURL";
            this.tbOpenURL.Size = new System.Drawing.Size(175, 21);
            this.tbOpenURL.TabIndex = 8;
            this.tbOpenURL.Text = "http://www.homepage.example";
            // 
            // cbOpenMSNHotSpot
            // 
            this.cbOpenMSNHotSpot.Location = new System.Drawing.Point(19, 137);
            this.cbOpenMSNHotSpot.Name = "cbOpenMSNHotSpot";
            this.cbOpenMSNHotSpot.Size = new System.Drawing.Size(20, 20);
            this.cbOpenMSNHotSpot.TabIndex = 9;
            // 
            // cbRunMailClient
            // 
            this.cbRunMailClient.Location = new System.Drawing.Point(19, 163);
            this.cbRunMailClient.Name = "cbRunMailClient";
            this.cbRunMailClient.Size = new System.Drawing.Size(20, 20);
            this.cbRunMailClient.TabIndex = 10;
            // 
            // cbRunApplication
            // 
            this.cbRunApplication.Location = new System.Drawing.Point(19, 189);
            this.cbRunApplication.Name = "cbRunApplication";
            this.cbRunApplication.Size = new System.Drawing.Size(20, 20);
            this.cbRunApplication.TabIndex = 11;
            this.cbRunApplication.CheckStateChanged += new System.EventHandler(this.cbRunApplication_CheckStateChanged);
            // 
            // tbUserApp
            // 
            this.tbUserApp.Location = new System.Drawing.Point(46, 210);
            this.tbUserApp.MaxLength = 32767;
            this.tbUserApp.Name = "tbUserApp";
            this.tbUserApp.Size = new System.Drawing.Size(153, 21);
            this.tbUserApp.TabIndex = 12;
            this.tbUserApp.Text = "skype.exe";
            // 
            // btnChooseApp
            // 
            this.btnChooseApp.Location = new System.Drawing.Point(200, 210);
            this.btnChooseApp.Name = "btnChooseApp";
            this.btnChooseApp.Size = new System.Drawing.Size(21, 21);
            this.btnChooseApp.TabIndex = 13;
            this.btnChooseApp.Text = "...";
            this.btnChooseApp.Click += new System.EventHandler(this.btnChooseApp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(149, 245);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 20);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(71, 245);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(72, 20);
            this.btnSave.TabIndex = 16;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(45, 92);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(113, 17);
            this.label4.Text = "Open browser at";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(45, 139);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(176, 17);
            this.label5.Text = "Open MSN WiFi hotspot page";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(45, 165);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(176, 17);
            this.label6.Text = "Run default mail client";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(45, 191);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(170, 17);
            this.label7.Text = "Run application:";
            // 
            // frmOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnChooseApp);
            this.Controls.Add(this.tbUserApp);
            this.Controls.Add(this.cbRunApplication);
            this.Controls.Add(this.cbRunMailClient);
            this.Controls.Add(this.cbOpenMSNHotSpot);
            this.Controls.Add(this.tbOpenURL);
            this.Controls.Add(this.cbOpenBrowser);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbWepKey);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbRadarSound);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.Text = "Easy WiFi Settings";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmOptions_Paint);
            this.Load += new System.EventHandler(this.frmOptions_Load);
            this.ResumeLayout(false);

		}
		#endregion
		
		#region == Constructor & Destructor ==
		public frmOptions()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Labels are drawn in the Paint handler
            foreach (Control c in this.Controls) {
                // Hidden labels keep their Text, Font, ForeColor and Bounds, and frmOptions_Paint
                // reads these to draw the labels.
                if (c is Label) {
                    Label l = (Label)c;
                    l.Visible = false;
                }
            }
		}
		#endregion

		private void frmOptions_Load(object sender, System.EventArgs e)
		{
            cbRadarSound.Checked = ProgramSettings.RegOptions.RadarSound;
            // An empty stored key shows the prompt rather than a blank box.
            if (ProgramSettings.RegOptions.WepKey == "") {
                tbWepKey.Text = WEP_KEY_PROMPT;
            } else {
                tbWepKey.Text = ProgramSettings.RegOptions.WepKey;
            }
            // Open browser
            cbOpenBrowser.Checked = ProgramSettings.RegOptions.GetActionState(ProgramSettings.ActionWhenConnected.OpenWebPage);
            tbOpenURL.Text = ProgramSettings.RegOptions.GetActionValue(ProgramSettings.ActionWhenConnected.OpenWebPage);
            // Called directly so that tbOpenURL's Enabled state matches the loaded checkbox even
            // if setting Checked raised no change event.
            cbOpenBrowser_CheckStateChanged(sender, e);

            // Run Mail client
            cbRunMailClient.Checked = ProgramSettings.RegOptions.GetActionState(ProgramSettings.ActionWhenConnected.RunMailClient);

            // MSN Hotspot
            cbOpenMSNHotSpot.Checked = ProgramSettings.RegOptions.GetActionState(ProgramSettings.ActionWhenConnected.OpenHotSpotsPage);

            // User app
            cbRunApplication.Checked = ProgramSettings.RegOptions.GetActionState(ProgramSettings.ActionWhenConnected.RunApplication);
            tbUserApp.Text = ProgramSettings.RegOptions.GetActionValue(ProgramSettings.ActionWhenConnected.RunApplication);
            // Same reason as above: tbUserApp and btnChooseApp must follow the loaded checkbox
            // state.
            cbRunApplication_CheckStateChanged(sender, e);
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
            ProgramSettings.RegOptions.RadarSound = cbRadarSound.Checked;

            // Mirrors Load: both a blank box and the untouched prompt are stored as an empty key.
            if (tbWepKey.Text == "" || tbWepKey.Text == WEP_KEY_PROMPT) {
                ProgramSettings.RegOptions.WepKey = "";
            } else {
                ProgramSettings.RegOptions.WepKey = tbWepKey.Text;
            }
        
            // Each action stores its checked state plus a value. Text is saved even when its box
            // is disabled, so an unchecked action keeps its URL or path for next time.
            ProgramSettings.RegOptions.SaveAction(ProgramSettings.ActionWhenConnected.OpenWebPage, cbOpenBrowser.Checked, tbOpenURL.Text);
            // The mail-client and hotspot actions take no value, so an empty string is passed.
            ProgramSettings.RegOptions.SaveAction(ProgramSettings.ActionWhenConnected.RunMailClient, cbRunMailClient.Checked, "");
            ProgramSettings.RegOptions.SaveAction(ProgramSettings.ActionWhenConnected.OpenHotSpotsPage, cbOpenMSNHotSpot.Checked, "");
            ProgramSettings.RegOptions.SaveAction(ProgramSettings.ActionWhenConnected.RunApplication, cbRunApplication.Checked, tbUserApp.Text);
            
            this.Close();
		}

		private void btnChooseApp_Click(object sender, System.EventArgs e)
		{
			using (OpenFileDialog f = new OpenFileDialog()) {
                f.Filter = "Applications (*.exe)|*.exe";

                // On Cancel the current path is left unchanged. Any other result copies the chosen
                // file's full path.
                if (DialogResult.Cancel == f.ShowDialog()) {
					return;
				}

                tbUserApp.Text = f.FileName;
			}
		}

        private void frmOptions_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (m_FormBackground != null) {
                // Draw background image
                e.Graphics.DrawImage(this.m_FormBackground, 0, 0);
            }

            // Display label name
            foreach (Control c in this.Controls) {
                if (c is Label) 
                {
                    Label l = (Label)c;
                    // One brush per label, created and disposed on every paint.
                    SolidBrush b = new SolidBrush(l.ForeColor);
                    e.Graphics.DrawString(l.Text, l.Font, b, l.Bounds);
                    b.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs when focus leaves the box. The text is trimmed first, and only its length is
        /// checked. For example, "12345" (length 5) shows a warning, selects all five characters
        /// and sets Cancel so focus stays in the box. Any 10- or 26-character entry passes.
        /// </summary>
        private void tbWepKey_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            tbWepKey.Text = tbWepKey.Text.Trim();
            string strKey = tbWepKey.Text;

            // A blank entry is replaced with the prompt, and leaving the box is allowed.
            if (strKey == "" || strKey == WEP_KEY_PROMPT) {
                // Ignore entry
                tbWepKey.Text = WEP_KEY_PROMPT;
                e.Cancel = false;
                return;
            } else if (strKey.Length != 10 && strKey.Length != 26) {
                DeviceHelper.ShowWarning("WEP key should be 10 or 26 symbols long");
                tbWepKey.SelectionStart = 0;
                tbWepKey.SelectionLength = strKey.Length;
                tbWepKey.Focus();
                e.Cancel = true;
            }
        }

        private void cbOpenBrowser_CheckStateChanged(object sender, System.EventArgs e)
        {
            tbOpenURL.Enabled = cbOpenBrowser.Checked;
        }

        private void cbRunApplication_CheckStateChanged(object sender, System.EventArgs e)
        {
            // The chained assignment enables or disables both the path box and the browse button
            // together.
            tbUserApp.Enabled = btnChooseApp.Enabled = cbRunApplication.Checked;
        }
	}
}

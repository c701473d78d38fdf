/*
 * Settings dialog that reads the radar sound flag, the WEP key and four on-connect actions from
 * RegOptions in Load. It writes them back only when Save passes its check; Cancel writes nothing.
 * Each action checkbox is paired with one ActionWhenConnected value, and Load and Save use the
 * same pairs, so a change to a pairing must be made in both. An empty WEP key is shown as a fixed
 * placeholder text: Load shows it when no key is stored, Validating restores it when the box is
 * left empty, and Save turns it back into an empty key. Labels are hidden after construction, and
 * the Paint handler draws their text instead.
 */
namespace Screens.WirelessSettings {
 using System;
 using System.Drawing;
 using Microsoft.WindowsCE.Forms;
 using System.ComponentModel;
 using System.Windows.Forms;
 using Platform.Device;
 using prilaLor.ProgramSettings;

    /// <summary>
    /// Summary description for WirelessSettingsForm.
    /// </summary>
    public class WirelessSettingsForm : Form {
        private readonly Bitmap backgroundImage;
        private const string WepKeyHint = "WEP-key must be 10 or 26 digits";
        private IContainer components;
        private MainMenu mainMenu;
        private Label soundLabel;
        private CheckBox soundCheckBox;
        private Label wepKeyLabel;
        private TextBox wepKeyTextBox;
        private Label whenConnectedLabel;
        private CheckBox openBrowserCheckBox;
        private TextBox openUrlTextBox;
        private CheckBox sendMailCheckBox;
        private CheckBox sendSmsCheckBox;
        private CheckBox runAppCheckBox;
        private TextBox appPathTextBox;
        private Button chooseAppButton;
        private Button cancelButton;
        private Button saveButton;
        private Label openBrowserLabel;
        private Label sendMailLabel;
        private Label sendSmsLabel;
        private Label runAppLabel;
        public WirelessSettingsForm() {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            //
            // Initialize members
            //

            // Hide all labels
            foreach( Control ctrl in this.Controls ) {
                // Hidden labels are not drawn as controls. WirelessSettingsForm_Paint draws their
                // text at the same bounds, over the optional background.
                if( ctrl is Label ) {
                    Label lbl = (Label)ctrl;
                    lbl.Visible = false;
                }
            }
        }

        protected override void Dispose( bool disposing ) {
            if( disposing && this.components != null ) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() {
            this.SuspendLayout();

            this.mainMenu = new MainMenu();

            this.soundLabel = new Label();
            this.soundLabel.Location = new System.Drawing.Point(3, 7);
            this.soundLabel.Name = Base64Text.td("");
            this.soundLabel.Size = new System.Drawing.Size(76, 17);
            this.soundLabel.Text = Base64Text.td("UgBhAGQAYQByACAAUwBvAHUAbgBkAA==");

            this.soundCheckBox = new CheckBox();
            this.soundCheckBox.Location = new System.Drawing.Point(85, 4);
            this.soundCheckBox.Name = Base64Text.td("YwBiAFIAYQBkAGEAcgBTAG8AdQBuAGQA");
            this.soundCheckBox.Size = new System.Drawing.Size(20, 20);
            this.soundCheckBox.TabIndex = 1;

            this.wepKeyLabel = new Label();
            this.wepKeyLabel.Location = new System.Drawing.Point(3, 24);
            this.wepKeyLabel.Name = Base64Text.td("");
            this.wepKeyLabel.Size = new System.Drawing.Size(131, 17);
            this.wepKeyLabel.Text = Base64Text.td("");

            this.wepKeyTextBox = new TextBox();
            this.wepKeyTextBox.Location = new System.Drawing.Point(3, 42);
            this.wepKeyTextBox.MaxLength = 26;
            this.wepKeyTextBox.Name = Base64Text.td("");
            this.wepKeyTextBox.Size = new System.Drawing.Size(191, 21);
            this.wepKeyTextBox.TabIndex = 4;
            this.wepKeyTextBox.Validating += new CancelEventHandler(this.wepKeyTextBox_Validating);

            this.whenConnectedLabel = new Label();
            this.whenConnectedLabel.Location = new System.Drawing.Point(3, 70);
            this.whenConnectedLabel.Name = Base64Text.td("");
            this.whenConnectedLabel.Size = new System.Drawing.Size(112, 17);
            this.whenConnectedLabel.Text = Base64Text.td("VwBoAGUAbgAgAGMAbwBuAG4AZQBjAHQAZQBkADoA");
            this.openBrowserCheckBox = new CheckBox();
            this.openBrowserCheckBox.Location = new System.Drawing.Point(19, 90);
            this.openBrowserCheckBox.Name = Base64Text.td("YwBiAE8AcABlAG4AQgByAG8AdwBzAGUAcgA=");
            this.openBrowserCheckBox.Size = new System.Drawing.Size(20, 20);
            this.openBrowserCheckBox.TabIndex = 7;
            this.openBrowserCheckBox.CheckStateChanged += new System.EventHandler(this.openBrowserCheckBox_CheckStateChanged);

            this.openUrlTextBox = new TextBox();
            this.openUrlTextBox.Location = new System.Drawing.Point(46, 110);
            this.openUrlTextBox.MaxLength = 32767;
            this.openUrlTextBox.Name = Base64Text.td("dABiAE8AcABlAG4AVQBSAEwA");
            this.openUrlTextBox.Size = new System.Drawing.Size(175, 21);
            this.openUrlTextBox.TabIndex = 8;
            this.openUrlTextBox.Text = Base64Text.td("aAB0AHQAcAA6AC8ALwB3AHcAdwAuAG0AYQBrAGEAeQBhAG0AYQAuAGMAbwBtAA==");

            this.sendMailCheckBox = new CheckBox();
            this.sendMailCheckBox.Location = new System.Drawing.Point(19, 137);
            this.sendMailCheckBox.Name = Base64Text.td("YwBiAE8AcABlAG4ATQBTAE4ASABvAHQAUwBwAG8AdAA=");
            this.sendMailCheckBox.Size = new System.Drawing.Size(20, 20);
            this.sendMailCheckBox.TabIndex = 9;

            this.sendSmsCheckBox = new CheckBox();
            this.sendSmsCheckBox.Location = new System.Drawing.Point(19, 163);
            this.sendSmsCheckBox.Name = Base64Text.td("");
            this.sendSmsCheckBox.Size = new System.Drawing.Size(20, 20);
            this.sendSmsCheckBox.TabIndex = 10;

            this.runAppCheckBox = new CheckBox();
            this.runAppCheckBox.Location = new System.Drawing.Point(19, 189);
            this.runAppCheckBox.Name = Base64Text.td("");
            this.runAppCheckBox.Size = new System.Drawing.Size(20, 20);
            this.runAppCheckBox.TabIndex = 11;
            this.runAppCheckBox.CheckStateChanged += new System.EventHandler(this.runAppCheckBox_CheckStateChanged);

            this.appPathTextBox = new TextBox();
            this.appPathTextBox.Location = new System.Drawing.Point(46, 210);
            this.appPathTextBox.MaxLength = 32767;
            this.appPathTextBox.Name = Base64Text.td("dABiAFUAcwBlAHIAQQBwAHAA");
            this.appPathTextBox.Size = new System.Drawing.Size(153, 21);
            this.appPathTextBox.TabIndex = 12;
            this.appPathTextBox.Text = Base64Text.td("");

            this.chooseAppButton = new Button();
            this.chooseAppButton.Location = new System.Drawing.Point(200, 210);
            this.chooseAppButton.Name = Base64Text.td("YgB0AG4AQwBoAG8AbwBzAGUAQQBwAHAA");
            this.chooseAppButton.Size = new System.Drawing.Size(21, 21);
            this.chooseAppButton.TabIndex = 13;
            this.chooseAppButton.Text = Base64Text.td("LgAuAC4A");
            this.chooseAppButton.Click += new System.EventHandler(this.chooseAppButton_Click);

            this.cancelButton = new Button();
            this.cancelButton.Location = new System.Drawing.Point(149, 245);
            this.cancelButton.Name = Base64Text.td("");
            this.cancelButton.Size = new System.Drawing.Size(72, 20);
            this.cancelButton.TabIndex = 15;
            this.cancelButton.Text = Base64Text.td("");
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);

            this.saveButton = new Button();
            this.saveButton.Location = new System.Drawing.Point(71, 245);
            this.saveButton.Name = Base64Text.td("YgB0AG4AUwBhAHYAZQA=");
            this.saveButton.Size = new System.Drawing.Size(72, 20);
            this.saveButton.TabIndex = 16;
            this.saveButton.Text = Base64Text.td("UwBhAHYAZQA=");
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);

            this.openBrowserLabel = new Label();
            this.openBrowserLabel.Location = new System.Drawing.Point(45, 92);
            this.openBrowserLabel.Name = Base64Text.td("");
            this.openBrowserLabel.Size = new System.Drawing.Size(113, 17);
            this.openBrowserLabel.Text = Base64Text.td("");

            this.sendMailLabel = new Label();
            this.sendMailLabel.Location = new System.Drawing.Point(45, 139);
            this.sendMailLabel.Name = Base64Text.td("");
            this.sendMailLabel.Size = new System.Drawing.Size(176, 17);
            this.sendMailLabel.Text = Base64Text.td("");

            this.sendSmsLabel = new Label();
            this.sendSmsLabel.Location = new System.Drawing.Point(45, 165);
            this.sendSmsLabel.Name = Base64Text.td("");
            this.sendSmsLabel.Size = new System.Drawing.Size(176, 17);
            this.sendSmsLabel.Text = Base64Text.td("UgB1AG4AIABkAGUAZgBhAHUAbAB0ACAAbQBhAGkAbAAgAGMAbABpAGUAbgB0AA==");

            this.runAppLabel = new Label();
            this.runAppLabel.Location = new System.Drawing.Point(45, 191);
            this.runAppLabel.Name = Base64Text.td("");
            this.runAppLabel.Size = new System.Drawing.Size(170, 17);
            this.runAppLabel.Text = Base64Text.td("");
            this.runAppLabel.ParentChanged += new System.EventHandler(this.runAppLabel_ParentChanged);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.runAppLabel);
            this.Controls.Add(this.sendSmsLabel);
            this.Controls.Add(this.sendMailLabel);
            this.Controls.Add(this.openBrowserLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.chooseAppButton);
            this.Controls.Add(this.appPathTextBox);
            this.Controls.Add(this.runAppCheckBox);
            this.Controls.Add(this.sendSmsCheckBox);
            this.Controls.Add(this.sendMailCheckBox);
            this.Controls.Add(this.openUrlTextBox);
            this.Controls.Add(this.openBrowserCheckBox);
            this.Controls.Add(this.whenConnectedLabel);
            this.Controls.Add(this.wepKeyTextBox);
            this.Controls.Add(this.wepKeyLabel);
            this.Controls.Add(this.soundCheckBox);
            this.Controls.Add(this.soundLabel);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = Base64Text.td("");
            this.Text = Base64Text.td("RQBhAHMAeQAgAFcAaQBGAGkAIABTAGUAdAB0AGkAbgBnAHMA");
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.WirelessSettingsForm_Paint);
            this.Load += new System.EventHandler(this.WirelessSettingsForm_Load);
            this.ResumeLayout(false);
        }
        #endregion

        private void WirelessSettingsForm_Load(object sender , EventArgs e) {
            // Values are loaded in Load, after InitializeComponent has built every control they
            // are written into.
            this.soundCheckBox.Checked = RegOptions.RadarSound;

            // A stored empty key is shown as the placeholder. Save and Validating both recognise
            // this same text as meaning no key.
            if (RegOptions.WepKey == "") {
                this.wepKeyTextBox.Text = Base64Text.td("VwBFAFAALQBrAGUAeQAgAG0AdQBzAHQAIABiAGUAIAAxADAAIABvAHIAIAAyADYAIABkAGkAZwBpAHQAcwA=");
            } else {
                this.wepKeyTextBox.Text = RegOptions.WepKey;
            }

            // Open browser
            this.openBrowserCheckBox.Checked = RegOptions.GetActionState( ActionWhenConnected.OpenWebPage );
            this.openUrlTextBox.Text = RegOptions.GetActionValue( ActionWhenConnected.OpenWebPage );
            // The handler is called directly because setting Checked to the value it already has
            // raises no CheckStateChanged event. Without this call, the text box's Enabled state
            // could disagree with the loaded flag.
            this.openBrowserCheckBox_CheckStateChanged( sender , e );

            // Send SMS to Course Master
            this.sendSmsCheckBox.Checked = RegOptions.GetActionState( ActionWhenConnected.RunMailClient );

            // Send Mail to Course Master
            this.sendMailCheckBox.Checked = RegOptions.GetActionState( ActionWhenConnected.OpenHotSpotsPage );

            // Run application
            this.runAppCheckBox.Checked = RegOptions.GetActionState( ActionWhenConnected.RunApplication );
            this.appPathTextBox.Text = RegOptions.GetActionValue( ActionWhenConnected.RunApplication );
            // Same reason as for the browser box: this brings the path box and the chooser button
            // into line with the loaded flag.
            this.runAppCheckBox_CheckStateChanged( sender , e );
        }
        /// <summary>
        /// 取消修改操作
        /// </summary>
        private void cancelButton_Click(object sender , EventArgs e) {
            // Closes without writing anything, so all edits are discarded.
            this.Close();
        }
        /// <summary>
        /// 保存结果并退出
        /// </summary>
        private void saveButton_Click(object sender , EventArgs e) {
            // A checked run-application action needs a non-blank path. This check comes before any
            // RegOptions write, so a failed Save stores nothing and the form stays open.
            if( this.runAppCheckBox.Checked ) {
                if( this.appPathTextBox.Text.Trim() == "" ) {
                    DeviceHelper.ShowWarning( Base64Text.td("UABsAGUAYQBzAGUAIABzAGUAbABlAGMAdAAgAGEAbgAgAGEAcABwAGwAaQBjAGEAdABpAG8AbgAgAHQAbwAgAHIAdQBuACAAbwByACAAcgBlAG0AbwB2AGUAIAAiAFIAdQBuACAAYQBwAHAAbABpAGMAYQB0AGkAbwBuACIAIABmAGwAYQBnACEA") );
                    return;
                }
            }

            RegOptions.RadarSound = this.soundCheckBox.Checked;

            // Empty text and the placeholder both store an empty key. Any other text is stored as
            // it is. Validating trims it and rejects lengths other than 10 or 26 when the box
            // loses focus.
            if( this.wepKeyTextBox.Text == "" ) {
                RegOptions.WepKey = "";
            } else if( this.wepKeyTextBox.Text == Base64Text.td("VwBFAFAALQBrAGUAeQAgAG0AdQBzAHQAIABiAGUAIAAxADAAIABvAHIAIAAyADYAIABkAGkAZwBpAHQAcwA=") ) {
                RegOptions.WepKey = "";
            } else {
                RegOptions.WepKey = this.wepKeyTextBox.Text;
            }

            // Open browser
            RegOptions.SaveAction( ActionWhenConnected.OpenWebPage , this.openBrowserCheckBox.Checked , this.openUrlTextBox.Text );

            // Send SMS to Course Master
            RegOptions.SaveAction( ActionWhenConnected.RunMailClient , this.sendSmsCheckBox.Checked , "" );

            // Send Mail to Course Master
            RegOptions.SaveAction( ActionWhenConnected.OpenHotSpotsPage , this.sendMailCheckBox.Checked , "" );

            // Run Application
            RegOptions.SaveAction( ActionWhenConnected.RunApplication , this.runAppCheckBox.Checked , this.appPathTextBox.Text );

            // The form closes only after every value has been written.
            this.Close();
        }

        /// <summary>
        /// 设置“处理程序”文本
        /// </summary>
        private void SetApplicationText(object sender , EventArgs e) {
            // Takes the path from sender's ToString(), so the sender's string form must be the
            // path itself.
            this.appPathTextBox.Text = sender.ToString();
        }

        private void chooseAppButton_Click(object sender , EventArgs e) {
            using( OpenFileDialog temp = new OpenFileDialog() ) {
                // Cancel leaves the current path unchanged. The using block disposes the dialog on
                // both paths.
                if( DialogResult.Cancel == temp.ShowDialog() ) {
                    return;
                }
                this.appPathTextBox.Text = temp.FileName;
            }
        }

        private void WirelessSettingsForm_Paint(object sender , PaintEventArgs pa) {
            // Background
            if( this.backgroundImage != null ) {
                // The image is drawn at the origin without scaling, before the label text, so the
                // text appears on top of it.
                pa.Graphics.DrawImage( this.backgroundImage , 0 , 0 );
            }

            // Controls
            foreach( Control ctrl in this.Controls ) {
                if( ctrl is Label ) {
                    Label lbl = (Label)ctrl;
                    // One brush per label, disposed right after use. The text is drawn inside the
                    // label's bounds, so hidden labels still show their text.
                    SolidBrush cbTextBrush = new SolidBrush( lbl.ForeColor );
                    pa.Graphics.DrawString( lbl.Text , lbl.Font , cbTextBrush , lbl.Bounds );
                    cbTextBrush.Dispose();
                }
            }
        }

        private void wepKeyTextBox_Validating(object sender , CancelEventArgs e) {
            // The trimmed text is written back to the box, so Save later reads the trimmed value.
            this.wepKeyTextBox.Text = this.wepKeyTextBox.Text.Trim();
            string key = this.wepKeyTextBox.Text;
            // Empty text and the placeholder both become the placeholder, and focus is allowed to
            // leave.
            if( key == "" || key == Base64Text.td("VwBFAFAALQBrAGUAeQAgAG0AdQBzAHQAIABiAGUAIAAxADAAIABvAHIAIAAyADYAIABkAGkAZwBpAHQAcwA=") ) {
                this.wepKeyTextBox.Text = Base64Text.td("VwBFAFAALQBrAGUAeQAgAG0AdQBzAHQAIABiAGUAIAAxADAAIABvAHIAIAAyADYAIABkAGkAZwBpAHQAcwA=");
                e.Cancel = false;
            } else if( key.Length != 10 && key.Length != 26 ) {
                // Any length other than 10 or 26, such as a 12-character entry, shows a warning
                // and selects the whole entry. Setting e.Cancel keeps focus in the box. Only the
                // length is checked, not which characters are used.
                DeviceHelper.ShowWarning( Base64Text.td("VwBFAFAAIABrAGUAeQAgAHMAaABvAHUAbABkACAAYgBlACAAMQAwACAAbwByACAAMgA2ACAAcwB5AG0AYgBvAGwAcwAgAGwAbwBuAGcA" ) );
                this.wepKeyTextBox.SelectionStart = 0;
                this.wepKeyTextBox.SelectionLength = key.Length;
                this.wepKeyTextBox.Focus();
                e.Cancel = true;
            }
        }
        /// <summary>
        /// 浏览器地址输入文本框是否可用
        /// </summary>
        private void openBrowserCheckBox_CheckStateChanged(object sender , EventArgs e) {
            // The URL box is enabled only while the browser action is checked. Save still writes
            // whatever text the box holds.
            this.openUrlTextBox.Enabled = this.openBrowserCheckBox.Checked;
        }
        /// <summary>
        /// 窗体上的可用控件是否可用
        /// </summary>
        private void runAppCheckBox_CheckStateChanged(object sender , EventArgs e) {
            // The chained assignment enables or disables both the path box and the chooser button
            // together.
            this.appPathTextBox.Enabled = this.chooseAppButton.Enabled = this.runAppCheckBox.Checked;
        }

        private void runAppLabel_ParentChanged(object sender , EventArgs e) {
        }
    }
}

/*
 * Modal dialog that asks for an activation code, checks it with RegOptions.IsActivationCodeValid,
 * and stores it in RegOptions.ActivationCode only when it is valid. The caller reads DialogResult:
 * OK after a code has been stored, and Cancel from the cancel button. The control box is turned
 * off, so these two buttons are the form's own ways to close.
 */
namespace Screens.Activation {
 using System;
 using System.Drawing;
 using Microsoft.WindowsCE.Forms;
 using System.ComponentModel;
 using System.Windows.Forms;
 using Platform.Device;
 using prilaLor.ProgramSettings;

    /// <summary>
    /// Summary description for ActivationForm.
    /// </summary>
    public class ActivationForm : System.Windows.Forms.Form {
        private IContainer components;
        private MainMenu mainMenu;
        private Button okButton;
        private Button cancelButton;
        private TextBox codeTextBox;
        private Label promptLabel;
        public ActivationForm() {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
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

            //
            // mainMenu
            // 
            this.mainMenu = new MainMenu();

            //
            // okButton
            //
            this.okButton = new Button();
            this.okButton.Location = new System.Drawing.Point(79, 235);
            this.okButton.Name = Base64Text.td("YgB0AG4AUwBhAHYAZQA=");
            this.okButton.Size = new System.Drawing.Size(72, 20);
            this.okButton.TabIndex = 20;
            this.okButton.Text = Base64Text.td("TwBLAA==");
            this.okButton.Click += new System.EventHandler(this.okButton_Click);

            //
            // cancelButton
            //
            this.cancelButton = new Button();
            this.cancelButton.Location = new System.Drawing.Point(157, 235);
            this.cancelButton.Name = Base64Text.td("");
            this.cancelButton.Size = new System.Drawing.Size(72, 20);
            this.cancelButton.TabIndex = 19;
            this.cancelButton.Text = Base64Text.td("");
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);

            //
            // codeTextBox
            //
            this.codeTextBox = new TextBox();
            this.codeTextBox.Location = new System.Drawing.Point(79, 63);
            this.codeTextBox.MaxLength = 26;
            this.codeTextBox.Name = Base64Text.td("");
            this.codeTextBox.Size = new System.Drawing.Size(150, 21);
            this.codeTextBox.TabIndex = 18;

            //
            // promptLabel
            //
            this.promptLabel = new Label();
            this.promptLabel.Location = new System.Drawing.Point(3, 42);
            this.promptLabel.Name = Base64Text.td("");
            this.promptLabel.Size = new System.Drawing.Size(191, 18);
            this.promptLabel.Text = Base64Text.td("UABsAGUAYQBzAGUAIABlAG4AdABlAHIAIABhAGMAdABpAHYAYQB0AGkAbwBuACAAYwBvAGQAZQA6AA==");

            //
            // ActivationForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.codeTextBox);
            this.Controls.Add(this.promptLabel);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = Base64Text.td("ZgByAG0AQQBjAHQAaQB2AGEAdABpAG8AbgBDAG8AZABlAA==");
            this.Text = Base64Text.td("RQBhAHMAeQAgAFcAaQBGAGkAIABSAGEAZABhAHIA");
            this.ResumeLayout(false);
        }
        #endregion
        private void okButton_Click( object sender , EventArgs e ) {
            // The code is trimmed once here, so the empty check, the validity check and the stored
            // value all see it without surrounding spaces.
            string strEnteredCode = this.codeTextBox.Text.Trim();
            if( strEnteredCode == "" ) {
                // On either warning the form stays open, so the user can correct the entry and
                // press the button again.
                DeviceHelper.ShowWarning( Base64Text.td("UABsAGUAYQBzAGUAIABlAG4AdABlAHIAIABzAG8AZgB0AHcAYQByAGUAIABhAGMAdABpAHYAYQB0AGkAbwBuACAAYwBvAGQAZQAhAA==") );
            } else if( !RegOptions.IsActivationCodeValid( strEnteredCode ) ) {
                DeviceHelper.ShowWarning( Base64Text.td("UwBvAGYAdAB3AGEAcgBlACAAYQBjAHQAaQB2AGEAdABpAG8AbgAgAGMAbwBkAGUAIABpAHMAIABuAG8AdAAgAHYAYQBsAGkAZAAsACAAcABsAGUAYQBzAGUAIAB0AHIAeQAgAGEAZwBhAGkAbgAhAA==") );
            } else {
                // The code is stored only after it passes validation, so an invalid entry never
                // reaches RegOptions.
                RegOptions.ActivationCode = strEnteredCode;
                // DialogResult is set before Close because it is what ShowDialog hands back to the
                // caller.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
        private void cancelButton_Click( object sender , EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}

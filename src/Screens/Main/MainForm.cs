/*
 * About screen that fills the form with a background bitmap chosen by resolution, squareness and
 * orientation. Resizing keeps the close button pinned to the bottom-right corner. Tapping a fixed
 * rectangle of the image starts a process. The tap is split across two events: MouseDown records
 * in isOverHomePage whether the press fell inside the rectangle, and Click then acts on that flag,
 * so Click depends on MouseDown having run first for the same tap.
 */
namespace Screens.Main {
 using System.Drawing;
 using System.Diagnostics;
 using System.Windows.Forms;
 using System.ComponentModel;
 using Microsoft.WindowsCE.Forms;
 using Platform.Device;
 using prilaLor.Helpers;
 using prilaLor.Resources;
    
    /// <summary>
    /// 关于程序
    /// </summary>
    public class MainForm : Form {
        private IContainer components;
        private MainMenu mainMenu;
        private PictureBox pictureBox;
        private Button closeButton;
        /// <summary>
        /// Written by pictureBox_MouseDown and read by pictureBox_Click. It is false until the
        /// first press.
        /// </summary>
        private bool isOverHomePage = false;
        public MainForm() {
            // Required for Windows Form Designer support

            this.InitializeComponent();
            Bitmap image;
            // The VGA and non-VGA branches differ only in the landscape case, which uses the
            // 640x480 bitmap on VGA and the 320x240 bitmap otherwise. Square and portrait screens
            // get the same bitmaps in both branches.
            if (DeviceHelper.GetScreenLayout() == ScreenResolution.VGA) {
                if (DeviceHelper.IsSquareScreen()) {
                    image = ResourcesManager.FenvarioBackground_240_240;
                } else if (DeviceHelper.IsPortrait()) {
                    image = ResourcesManager.FenvarioBackground_240_320;
                } else {
                    image = ResourcesManager.FenvarioBackground_640_480;
                }
            } else {
                if (DeviceHelper.IsSquareScreen()) {
                    image = ResourcesManager.FenvarioBackground_240_240;
                } else if (DeviceHelper.IsPortrait()) {
                    image = ResourcesManager.FenvarioBackground_240_320;
                } else {
                    image = ResourcesManager.FenvarioBackground_320_240;
                }
            }
            // With StretchImage and the form's size, the chosen bitmap fills the form whatever its
            // pixel size. The size is taken once, here; MainForm_Resize moves only the close
            // button.
            this.pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox.Image = image;
            this.pictureBox.Left = 0;
            this.pictureBox.Top = 0;
            this.pictureBox.Width = this.Width;
            this.pictureBox.Height = this.Height;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing && this.components != null ) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support;
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.SuspendLayout();

            //
            // mainMenu
            //
            this.mainMenu = new MainMenu();


            //
            // pictureBox
            // 
            this.pictureBox = new PictureBox();
            this.pictureBox.Image = ((Image)(resources.GetObject(Base64Text.td(""))));
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.Name = Base64Text.td("");
            this.pictureBox.Size = new System.Drawing.Size(240, 320);
            this.pictureBox.Click += new System.EventHandler(this.pictureBox_Click);
            this.pictureBox.MouseDown += new MouseEventHandler(this.pictureBox_MouseDown);

            //
            // closeButton
            //
            this.closeButton = new Button();
            this.closeButton.Location = new System.Drawing.Point(165, 263);
            this.closeButton.Name = Base64Text.td("");
            this.closeButton.Size = new System.Drawing.Size(72, 20);
            this.closeButton.TabIndex = 18;
            this.closeButton.Text = Base64Text.td("");
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);

            //
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.pictureBox);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = Base64Text.td("ZgByAG0AQQBiAG8AdQB0AA==");
            this.Text = Base64Text.td("QQBiAG8AdQB0ACAARQBhAHMAeQAgAFcAaQBGAGkA");
            this.WindowState = FormWindowState.Maximized;
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.ResumeLayout(false);
        }
        #endregion

        private void MainForm_Paint(object sender , PaintEventArgs pa) {
            base.OnPaint( pa );
        }

        private void MainForm_Resize(object sender, System.EventArgs e) {
            // Pins the button to the bottom edge. In portrait it is raised by one more button
            // height: with a form height of 320 and a button height of 20, Top becomes 280 instead
            // of 300.
            this.closeButton.Top = this.Height - this.closeButton.Height;
            if (DeviceHelper.IsPortrait()) {
                this.closeButton.Top -= this.closeButton.Height;
            }
            // Aligns the button's right edge with the form's right edge.
            this.closeButton.Left = this.Width - this.closeButton.Width;
        }

        private void closeButton_Click(object sender, System.EventArgs e) {
            this.Close();
        }

        private void pictureBox_Click(object sender, System.EventArgs e) {
            // Acts only if the last MouseDown fell inside the rectangle. A tap elsewhere leaves
            // the flag false and does nothing.
            if (this.isOverHomePage) {
                // 跳转首页
                ProcessStartInfo processStartInfo =
                    new ProcessStartInfo(Base64Text.td(""), Base64Text.td("aAB0AHQAcAA6AC8ALwB3AHcAdwAuAG0AYQBrAGEAeQBhAG0AYQAuAGMAbwBtAA=="));
                // Starts the program named by the first encoded string, passing the second encoded
                // string as its argument.
                Process.Start( processStartInfo );
            }
        }

        private void pictureBox_MouseDown(object sender , MouseEventArgs e) {
            // 当鼠标移动到"产品主页"上时，点击事件才有效
            Rectangle rect;
            
            // Non-square screens use the larger rectangle lower on the image, and square screens
            // use the smaller, higher one. Both are measured from the picture box's top-left
            // corner.
            if (!DeviceHelper.IsSquareScreen()) {
                rect = new Rectangle(0, 275, 148, 31);
            }
            else { 
                rect = new Rectangle(0, 207, 102, 22);
            }
            // The rectangles are in 96 dpi pixels; a VGA screen's higher dpi scales the form and its image up.
            float scale = this.CurrentAutoScaleDimensions.Height / this.AutoScaleDimensions.Height;

            // Dividing the press position by scale maps it back to 96-dpi units, and the int cast
            // truncates. At 192 dpi the scale is 2, so a press at (100, 560) tests (50, 280),
            // which lies inside the 0, 275, 148, 31 rectangle.
            this.isOverHomePage = rect.Contains((int)(e.X / scale), (int)(e.Y / scale));
        }
    }
}

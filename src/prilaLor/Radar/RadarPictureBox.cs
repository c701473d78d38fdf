/*
 * Shows a radar scope whose scan line rotates while access point blips glow and fade behind it. A
 * rotation timer advances the angle and calls UpdateImage. UpdateImage locks m_Radar, has the
 * native CreateImage draw the scope, paints the blips over it, unlocks, and invalidates. OnPaint
 * stretches m_Radar to the control, which is twice the image size on VGA. Pointer moves are tested
 * first against three drawn buttons, which raise OnButtonClick and start a fade animation, then
 * against blips, which ask the user and raise OnAPConnectionRequest. LoadAPsList places access
 * points at random among fixed slots.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using prilaLor.Resources;
using prilaLor.WiFi;
using prilaLor.Helpers;
using Platform.Device;

namespace prilaLor.Radar
{
    /// <summary>
    /// Picture box that draws the radar sweep and access point blips into a 32-bit RGB bitmap
    /// and handles taps on the blips and on the drawn buttons.
    /// </summary>
    public class RadarPictureBox : PictureBox
    {
        public delegate void APConnectionRequest(AccessPoint ap);
        /// <summary>
        /// Called when the user confirms connecting to a tapped blip. It is invoked without a null
        /// check, so it must be assigned before blips can be confirmed.
        /// </summary>
        public APConnectionRequest OnAPConnectionRequest;

        private List<APPoint> m_APPoints = new List<APPoint>();

        /// <summary>
        /// 64 fixed blip positions in image coordinates, not screen coordinates, ordered by x then
        /// y; LoadAPsList picks from them at random.
        /// </summary>
        private static readonly List<Point> lstAvailPoints;
        static RadarPictureBox()
        {
            lstAvailPoints = new List<Point>();
            lstAvailPoints.Add(new Point(18, 92));
            lstAvailPoints.Add(new Point(20, 104));
            lstAvailPoints.Add(new Point(21, 63));
            lstAvailPoints.Add(new Point(25, 116));
            lstAvailPoints.Add(new Point(27, 50));
            lstAvailPoints.Add(new Point(30, 92));
            lstAvailPoints.Add(new Point(32, 104));
            lstAvailPoints.Add(new Point(33, 62));
            lstAvailPoints.Add(new Point(36, 38));
            lstAvailPoints.Add(new Point(37, 116));
            lstAvailPoints.Add(new Point(39, 50));
            lstAvailPoints.Add(new Point(42, 92));
            lstAvailPoints.Add(new Point(44, 104));
            lstAvailPoints.Add(new Point(45, 62));
            lstAvailPoints.Add(new Point(48, 28));
            lstAvailPoints.Add(new Point(49, 116));
            lstAvailPoints.Add(new Point(51, 40));
            lstAvailPoints.Add(new Point(54, 92));
            lstAvailPoints.Add(new Point(56, 104));
            lstAvailPoints.Add(new Point(57, 52));
            lstAvailPoints.Add(new Point(57, 64));
            lstAvailPoints.Add(new Point(60, 22));
            lstAvailPoints.Add(new Point(61, 116));
            lstAvailPoints.Add(new Point(63, 34));
            lstAvailPoints.Add(new Point(66, 92));
            lstAvailPoints.Add(new Point(68, 104));
            lstAvailPoints.Add(new Point(69, 46));
            lstAvailPoints.Add(new Point(69, 58));
            lstAvailPoints.Add(new Point(72, 19));
            lstAvailPoints.Add(new Point(73, 116));
            lstAvailPoints.Add(new Point(75, 31));
            lstAvailPoints.Add(new Point(78, 92));
            lstAvailPoints.Add(new Point(80, 104));
            lstAvailPoints.Add(new Point(81, 43));
            lstAvailPoints.Add(new Point(81, 55));
            lstAvailPoints.Add(new Point(84, 18));
            lstAvailPoints.Add(new Point(85, 116));
            lstAvailPoints.Add(new Point(87, 30));
            lstAvailPoints.Add(new Point(90, 92));
            lstAvailPoints.Add(new Point(92, 104));
            lstAvailPoints.Add(new Point(93, 42));
            lstAvailPoints.Add(new Point(93, 54));
            lstAvailPoints.Add(new Point(96, 18));
            lstAvailPoints.Add(new Point(97, 116));
            lstAvailPoints.Add(new Point(99, 30));
            lstAvailPoints.Add(new Point(102, 92));
            lstAvailPoints.Add(new Point(104, 104));
            lstAvailPoints.Add(new Point(105, 51));
            lstAvailPoints.Add(new Point(105, 63));
            lstAvailPoints.Add(new Point(109, 116));
            lstAvailPoints.Add(new Point(114, 92));
            lstAvailPoints.Add(new Point(116, 104));
            lstAvailPoints.Add(new Point(117, 51));
            lstAvailPoints.Add(new Point(117, 63));
            lstAvailPoints.Add(new Point(121, 116));
            lstAvailPoints.Add(new Point(126, 92));
            lstAvailPoints.Add(new Point(128, 104));
            lstAvailPoints.Add(new Point(129, 51));
            lstAvailPoints.Add(new Point(129, 63));
            lstAvailPoints.Add(new Point(133, 116));
            lstAvailPoints.Add(new Point(138, 92));
            lstAvailPoints.Add(new Point(140, 104));
            lstAvailPoints.Add(new Point(141, 51));
            lstAvailPoints.Add(new Point(141, 63));
        }

        /// <summary>
        /// Scans a 170 x 123 grid of image points, with x in the outer loop. It rejects points
        /// inside the button area or the text band, points whose surrounding rectangle overlaps an
        /// already accepted point, and points nearer than 7 or farther than 67 pixels from (85,
        /// 85). Each accepted point is returned as a lstAvailPoints.Add statement in the same form
        /// as the static constructor's list.
        /// </summary>
        private static string CreateListOfAvailablePoints()
        {
            Rectangle rectButtons = new Rectangle(102, 17, 42, 34);
            Rectangle rectText = new Rectangle(11, 65, 149, 27);

            List<APPoint> lstForTest = new List<APPoint>();
            string resStr = "";
            for (int x = 0; x < 170; x++ )
                for (int y = 0; y < 123; y++)
                {
                    int r = (int)(Math.Sqrt((x - 85) * (x - 85) + (y - 85) * (y - 85)));
                    int phi = (int)(((Math.PI + Math.Atan2(y - 85, x - 85)) * 180 / Math.PI));

                    if (rectButtons.Contains(x, y)) { continue; }
                    if (rectText.Contains(x, y)) { continue; }
                    
                    {
                        bool bExist = false;
                        foreach (APPoint pt in lstForTest)
                        {
                            if (pt.GetSurroundingRect().IntersectsWith(APPoint.GetSurroundingRect(x, y)))
                            {
                                bExist = true;
                                break;
                            }
                        }
                        if (bExist) { continue; } 
                    }
                    
                    if ((r > 67) || (r < 7)) { continue; }

                    // A throwaway blip built from a default APInfo, kept only so its surrounding
                    // rectangle can be tested against later candidates.
                    APPoint apTest = new APPoint(new AccessPoint(default(APInfo)));
                    apTest.SetPosition(r, phi, x, y);
                    
                    lstForTest.Add(apTest);
                    resStr += "lstAvailPoints.Add(new Point(" + x + ", " + y + "));\r\n";
                }
            
            return resStr; 
        }


        /// <summary>
        /// Places each access point at a random free slot; a slot already taken is drawn again.
        /// </summary>
        public void LoadAPsList(List<AccessPoint> APs)
        {
            // Seeded from the clock, so each call gives a different layout.
            Random rnd = new Random();

            List<int> alreadySetIndexes = new List<int>();
            foreach (AccessPoint ap in APs)
            {
                int indx = rnd.Next(0, lstAvailPoints.Count);
                // Draws again until an unused slot comes up. The cap below stops placement at 45,
                // so at least 20 slots are still free whenever this loop runs.
                while (alreadySetIndexes.Contains(indx)) { indx = rnd.Next(0, lstAvailPoints.Count); }

                int x = lstAvailPoints[indx].X;
                int y = lstAvailPoints[indx].Y;
                int r, phi;
                // r is the distance from the scope centre (85, 85); phi is the Atan2 angle shifted
                // by pi into whole degrees from 0 to 360. Example: slot (18, 92) gives dx -67 and
                // dy 7, so r = 67 and phi = 354.
                r = (int)(Math.Sqrt((x - 85) * (x - 85) + (y - 85) * (y - 85)));
                phi = (int)(((Math.PI + Math.Atan2(y - 85, x - 85)) * 180 / Math.PI));

                APPoint apPoint = new APPoint(ap);
                apPoint.SetPosition(r, phi, x, y);

                // Blips are added to those already held, and alreadySetIndexes is local to this
                // call. Call ClearAPs first to replace the set rather than add to it.
                m_APPoints.Add(apPoint);

                alreadySetIndexes.Add(indx);

                // Stops after 45 blips, because 45 + 20 exceeds the 64 slots; any further access
                // points in APs are not shown.
                if ((alreadySetIndexes.Count + 20) > lstAvailPoints.Count)
                {
                    break;
                }
            }

            // Draws a frame at once, advancing the angle by one step, so new blips appear even
            // while rotation is stopped.
            m_RotateTimer_Tick(this, EventArgs.Empty);
        }


        public void ClearAPs() { m_APPoints.Clear(); }
        
        
        /// <summary>
        /// Writes straight into the locked 32-bit RGB buffer; blip bounds must lie inside the image,
        /// because nothing here clips them.
        /// </summary>
        private unsafe void DrawAPPoints(BitmapData bdDest, int ScanLineAngle)
        {
            if (m_APPoints == null) { return; }

            foreach (APPoint apPoint in m_APPoints)
            {
                // Degrees the scan line has travelled since it passed the blip, from 0 to 359.
                // Adding 360 keeps the remainder non-negative.
                int dPhi = (360 + ScanLineAngle - apPoint.PositionRPhi.Y) % 360;
                
                double quotient = (double)dPhi / 360;
                quotient *= quotient;
                
                // Brightness falls with the square of that fraction of a turn. Example: scan 90
                // and phi 354 give dPhi 96, quotient 0.267, squared 0.071, col 236. A colour
                // channel of 200 then becomes 236*200>>8 = 184.
                byte col = (byte)(255 * (1 - quotient));
                byte B = (byte)((col * apPoint.PointColor.B) >> 8);
                byte G = (byte)((col * apPoint.PointColor.G) >> 8);
                byte R = (byte)((col * apPoint.PointColor.R) >> 8);
                
                // Packs to 32-bit RGB: blue in the low byte, then green, then red, and an opaque alpha.
                uint clr = 0xff000000 | ((uint)R << 16) | ((uint)G << 8) | B;
                
                for (int y = 0; y < apPoint.Bounds.Height; ++y)
                {
                    // Row offset uses Width in 32-bit pixels, assuming the stride equals Width*4
                    // with no padding.
                    uint* pDest = (uint*)bdDest.Scan0 +
                        (apPoint.Bounds.Top + y) * bdDest.Width +
                        apPoint.Bounds.Left;
                                        
                    for (int x = 0; x < apPoint.Bounds.Width; ++x)
                    {
                        pDest[x] = clr;
                    }
                }
            }
        }
            

        
        private bool APPointClick(int x, int y)
        {
            if (m_APPoints == null) { return false; }
            
            // Converts screen coordinates to image coordinates. On VGA the control is drawn at
            // twice the image size, so a tap at (200, 100) maps to (100, 50).
            x >>= m_ScaleCoef;
            y >>= m_ScaleCoef;

            // Loops over a copy, so the handler may change m_APPoints without breaking the loop.
            // Each blip under the point asks in turn until one gets a Yes.
            foreach (APPoint apPoint in m_APPoints.ToArray())
            {
                if (apPoint.Bounds.Contains(x, y))
                {
                    if (DialogResult.Yes == DeviceHelper.ShowYesNo(apPoint.ToolTip +
                        "\r\nDo you want to connect to this AP?"))
                    {
                        OnAPConnectionRequest(apPoint.m_AP);
                        return true;
                    }
                }
            }

            return false;
        }


        #region Buttons
        /// <summary>
        /// In image coordinates; CheckForButton scales them to the screen.
        /// </summary>
        private readonly Rectangle m_ButtonsRectExit = new Rectangle(118, 27, 13, 13);
        private readonly Rectangle m_ButtonsRectStop = new Rectangle(52, 133, 19, 19);
        private readonly Rectangle m_ButtonsRectPlay = new Rectangle(98, 133, 19, 19);

        public delegate void ButtonClicked(Buttons button);
        private ButtonClicked m_ButtonClick;
        public ButtonClicked OnButtonClick
        {
            get { return m_ButtonClick; }
            set { m_ButtonClick = value; }
        }
        #endregion

        #region Animated On/Off
        private int m_TimerInterval = 50;
        /// <summary>
        /// Read only in the constructor, when the rotation timer is created. Setting it later
        /// changes the field but not the running timer's interval.
        /// </summary>
        public int TimerInterval { get { return m_TimerInterval; } set { m_TimerInterval = value; } }

        public bool IsTimerEnabled { get { return m_RotateTimer.Enabled; } }
        
        public void StopRayRotation()
        {
            m_RotateTimer.Enabled = false;
        }

        public void StartRayRotation()
        {
            m_RotateTimer.Enabled = true;
        }
        #endregion

        #region Scanline
        private int m_ScanAngleStep = 3;
        /// <summary>
        /// Degrees added per rotation tick. With the 50 ms interval, 3 degrees make a full turn in
        /// 120 ticks, about 6 seconds.
        /// </summary>
        public int ScanAngleStep { get { return m_ScanAngleStep; } set { m_ScanAngleStep = value; } }
        #endregion


        #region Private Data
        private readonly Bitmap m_RadarBackground;
        private readonly Bitmap m_RadarForeground;
        private readonly BitmapData m_bdRadarBackground;
        private readonly BitmapData m_bdRadarForeground;
        /// <summary>
        /// Covers the whole background image; every LockBits call here and in ButtonAnimation uses
        /// it.
        /// </summary>
        private readonly Rectangle m_ImageRect;
        #endregion


        /// <summary>
        /// Working copy of the background: every frame is drawn into it, and OnPaint shows it.
        /// </summary>
        private Bitmap m_Radar;
        
        /// <summary>
        /// 1 on VGA screens and 0 otherwise. It is used as a shift count, so image-to-screen sizes
        /// are either doubled or kept.
        /// </summary>
        private readonly int m_ScaleCoef;

        private bool m_bVGAMode;
        
        private ButtonAnimation m_AnimatedButton;

        private Timer m_RotateTimer;
        private int m_ScanLineAngle;


        public RadarPictureBox()
        {
            m_RadarBackground = ResourcesManager.RadarBackground;
            m_RadarForeground = ResourcesManager.RadarForeground;

            m_ImageRect = new Rectangle(0, 0, m_RadarBackground.Width, m_RadarBackground.Height);
            // Both source bitmaps stay locked, since this class never unlocks them. Their
            // BitmapData is read through raw pointers by ButtonAnimation and SetBackgroundBitmap.
            m_bdRadarBackground = m_RadarBackground.LockBits(m_ImageRect, ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
            m_bdRadarForeground = m_RadarForeground.LockBits(m_ImageRect, ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);

            m_Radar = new Bitmap(m_RadarBackground);
            
            this.m_ScaleCoef = (DeviceHelper.GetScreenLayout() == ScreenResolution.VGA ? 1 : 0);
            // Example: on VGA a W x H image gives a 2W x 2H control.
            this.Size = new Size(m_Radar.Width << m_ScaleCoef, m_Radar.Height << m_ScaleCoef);

            // OnPaint draws m_Radar without calling the base method, so this Image is not what the
            // control shows.
            Image = m_RadarBackground;
            SizeMode = PictureBoxSizeMode.StretchImage;

            m_RotateTimer = new Timer();
            m_RotateTimer.Interval = m_TimerInterval;
            m_RotateTimer.Enabled = false;
            m_RotateTimer.Tick += new EventHandler(m_RotateTimer_Tick);

            DllFunctions.InitRadarFader(this.Handle, m_RadarBackground.GetHbitmap(), m_RadarForeground.GetHbitmap());

            // The foreground is the on image and the background the off image for the
            // tapped-button fade.
            m_AnimatedButton = new ButtonAnimation(this, m_Radar, m_bdRadarForeground, m_bdRadarBackground, m_ImageRect);

            // Random start angle from 0 to 358. The tick below advances it by one step and draws
            // the first frame before rotation is started.
            m_ScanLineAngle = new Random().Next(0, 359);
            m_RotateTimer_Tick(this, EventArgs.Empty);

            // Raises the priority of the thread that created the control.
            System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.AboveNormal;
        }
        

        private void m_RotateTimer_Tick(object sender, EventArgs e)
        {
            m_ScanLineAngle += m_ScanAngleStep;
            // Keeps the angle within 0 to 359; for example, 358 + 3 gives 1.
            m_ScanLineAngle %= 360;

            UpdateImage(m_ScanLineAngle);
        }

        /// <summary>
        /// Changes m_Radar only and does not invalidate the control, so the change appears on the
        /// next repaint.
        /// </summary>
        public unsafe void SetBackgroundColor(Color clr)
        {
            BitmapData bdDest = m_Radar.LockBits(m_ImageRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);

            // The scope area is left out; only pure-white (0xffffffff) pixels outside it get
            // recoloured.
            Rectangle rectErase = new Rectangle(8, 8, 153, 153);
            uint erase = 0xff000000 | ((uint)clr.R << 16) | ((uint)clr.G << 8) | clr.B;

            for (int y = 0; y < m_ImageRect.Height; ++y)
            {
                uint* pDest = (uint*)bdDest.Scan0 + y * m_ImageRect.Width;
                
                for (int x = 0; x < m_ImageRect.Width; ++x)
                {
                    if (rectErase.Contains(x, y)) { continue; }

                    if (pDest[x] == 0xffffffff)
                        pDest[x] = erase;
                }
            }

            m_Radar.UnlockBits(bdDest);
        }

        /// <summary>
        /// Fills the white pixels of the original background outside the scope square with bm's
        /// pixels at the control's own position on screen.
        /// </summary>
        public unsafe void SetBackgroundBitmap(Bitmap bm)
        {
            BitmapData bdDest = m_Radar.LockBits(m_ImageRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
            BitmapData bdImage = bm.LockBits(new Rectangle(0, 0, bm.Width, bm.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);

            Rectangle rectErase = new Rectangle(8, 8, 153, 153);
            
            for (int y = 0; y < m_ImageRect.Height; ++y)
            {
                uint* pDest = (uint*)bdDest.Scan0 + y * m_ImageRect.Width;
                uint* pBackSrc = (uint*)m_bdRadarBackground.Scan0 + y * m_ImageRect.Width;
                // The source row is the control's Top plus the image row scaled to the screen, and
                // columns are scaled the same way, so on VGA every second pixel is taken. Example:
                // on VGA with Top 40, y 10 gives source row 60 and x 5 gives column Left + 10. bm
                // must be large enough to cover those rows and columns.
                uint* pSrc = (uint*)bdImage.Scan0 + (this.Top + (y << m_ScaleCoef)) * bm.Width + this.Left;
                
                for (int x = 0; x < m_ImageRect.Width; ++x)
                {
                    if (rectErase.Contains(x, y)) { continue; }

                    // Tests the untouched background, not m_Radar, so pixels that were already
                    // replaced are still found; alpha is forced opaque.
                    if (pBackSrc[x] == 0xffffffff)
                        pDest[x] = pSrc[x << m_ScaleCoef] | 0xff000000;
                }
            }

            m_Radar.UnlockBits(bdDest);
            bm.UnlockBits(bdImage);
        }

        
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rectDest = new Rectangle(0, 0, this.Width, this.Height);
            // Stretches the whole image to the control's size, which doubles it on VGA.
            e.Graphics.DrawImage(m_Radar, rectDest, m_ImageRect, GraphicsUnit.Pixel);
        }

        public void UpdateImage(int ScanLineAngle)
        {
            BitmapData bdDest = m_Radar.LockBits(m_ImageRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);

            // The native call draws the scope into the locked buffer first, and the blips are
            // painted over it. The bitmap is unlocked before Invalidate so that OnPaint can draw
            // it.
            DllFunctions.CreateImage(m_bVGAMode, bdDest.Scan0, ScanLineAngle, 12, 12, 158, 128);
            
            DrawAPPoints(bdDest, ScanLineAngle);
            
            m_Radar.UnlockBits(bdDest);

            this.Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Buttons are tested before blips, and testing stops at the first hit. Only pointer
            // moves that hit nothing reach the base handler.
            if (!CheckForButton(e.X, e.Y, m_ButtonsRectStop, Buttons.Stop) && 
                !CheckForButton(e.X, e.Y, m_ButtonsRectPlay, Buttons.Play) && 
                !CheckForButton(e.X, e.Y, m_ButtonsRectExit, Buttons.Exit) &&
                !APPointClick(e.X, e.Y))
            {
                base.OnMouseMove(e);
            }
        }
        
        private bool CheckForButton(int screenX, int screenY, Rectangle imgRect, Buttons btnToCheck)
        {
            // Scales the image rectangle to the screen. Example: on VGA the Stop rectangle (52,
            // 133, 19, 19) becomes (104, 266, 38, 38).
            Rectangle rectScreen = new Rectangle(imgRect.X << m_ScaleCoef, 
                imgRect.Y << m_ScaleCoef, imgRect.Width << m_ScaleCoef, imgRect.Height << m_ScaleCoef);
            if (rectScreen.Contains(screenX, screenY))
            {
                // While a button animates, hits are absorbed without raising the event, so a
                // repeated pointer move fires at most once per 800 ms animation. m_ButtonClick
                // must be assigned before any button is hit.
                if (!m_AnimatedButton.IsClicked)
                {
                    m_ButtonClick(btnToCheck);
                    m_AnimatedButton.ButtonClick(imgRect);
                }
                return true;
            }
            return false;
        }

    }
}

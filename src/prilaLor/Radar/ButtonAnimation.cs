/*
 * Animates a tapped button on the radar bitmap. A 50 ms timer repaints the tapped rectangle,
 * blending each pixel between an off-state image and an on-state image. The opacity ramps up,
 * holds, then ramps down over 800 ms. ButtonClick records the tick count and the rectangle and
 * starts the timer. DrawClickedButton writes into the shared bitmap, invalidates the owning
 * picture box, and switches the timer off once the cycle ends.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace prilaLor.Radar
{
    internal class ButtonAnimation
    {
        private const int m_TimerInterval = 50;

        /// <summary>
        /// Timeline: fade in over 300 ms, stay full on until 500 ms, then fade out and end at 800
        /// ms. The show duration equals twice the fade time plus the full-on time, so the fade-out
        /// starts at 255 and ends at 0.
        /// </summary>
        private const int m_ButtonShow_Duration = 800;
        private const int m_ButtonFullOn_Duration = 200;
        private const int m_ButtonFadeInOut_Duration = 300;

        private Timer m_AnimationTimer;

        /// <summary>
        /// Locked pixel data owned by the caller. It must stay locked while the animation can run,
        /// because the loops read it through Scan0.
        /// </summary>
        private readonly BitmapData m_bdOffState;
        private readonly BitmapData m_bdOnState;
        private readonly Rectangle m_ImageRect;

        private readonly Bitmap m_MainBitmap;
        private readonly RadarPictureBox m_Parent;
        
        private Rectangle m_ClickedButton;
        private uint m_ButtonClickedTime;

        public ButtonAnimation(RadarPictureBox parent, Bitmap bmDest, 
            BitmapData bdOnState, BitmapData bdOffState, Rectangle rect)
        {
            m_Parent = parent;

            m_MainBitmap = bmDest;
            m_bdOffState = bdOffState;
            m_bdOnState = bdOnState;
            m_ImageRect = rect;

            m_AnimationTimer = new Timer();
            m_AnimationTimer.Interval = m_TimerInterval;
            m_AnimationTimer.Enabled = false;
            m_AnimationTimer.Tick += delegate(object sender, EventArgs e) { DrawClickedButton(); };
        }

        /// <summary>
        /// True while the animation runs; RadarPictureBox ignores button hits during that time.
        /// </summary>
        public bool IsClicked { get { return m_AnimationTimer.Enabled; } }

        public void ButtonClick(Rectangle rect)
        {
            m_ButtonClickedTime = DllFunctions.GetTickCount();
            m_ClickedButton = rect;
            // A second call while the timer runs restarts the timeline and moves the effect to the
            // new rectangle.
            m_AnimationTimer.Enabled = true;
        }

        public unsafe void DrawClickedButton()
        {
            // The last tick disables the timer only after this check, so the opacity-0 frame is
            // still drawn and the button returns to its off image.
            if (!m_AnimationTimer.Enabled) { return; }

            byte currOpacity = 0;

            // Unsigned subtraction still gives the elapsed milliseconds if the tick counter wraps
            // between the tap and now.
            uint timePassed = DllFunctions.GetTickCount() - m_ButtonClickedTime;
            if (timePassed <= m_ButtonFadeInOut_Duration)
            {
                // Example: 150 ms after the tap, 255*150/300 gives 127; at exactly 300 ms this
                // branch gives 255.
                currOpacity = (byte)(((double)255) * timePassed / m_ButtonFadeInOut_Duration);
            }
            else if ((timePassed > m_ButtonFadeInOut_Duration) && (timePassed < (m_ButtonFadeInOut_Duration + m_ButtonFullOn_Duration)))
            {
                currOpacity = 255;
            }
            else if ((timePassed >= (m_ButtonFadeInOut_Duration + m_ButtonFullOn_Duration)) && (timePassed < m_ButtonShow_Duration))
            {
                // Example: at 650 ms, 255*(800-650)/300 gives 127. At 500 ms it gives 255, so
                // there is no jump after the full-on phase.
                currOpacity = (byte)(((double)255) * (m_ButtonShow_Duration - timePassed) / m_ButtonFadeInOut_Duration);
            }
            else
            {
                currOpacity = 0;
                m_AnimationTimer.Enabled = false;
            }

            // The whole image is locked but only the tapped rectangle is written. The rectangle is
            // in image coordinates, and rows are addressed as y*Width, like the two source
            // buffers.
            BitmapData bdDest = m_MainBitmap.LockBits(m_ImageRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);

            for (int y = m_ClickedButton.Top; y < m_ClickedButton.Bottom; y++)
            {
                uint* pOffMapPt = (uint*)m_bdOffState.Scan0 + y * m_bdOffState.Width;
                uint* pOnMapPt = (uint*)m_bdOnState.Scan0 + y * m_bdOnState.Width;
                uint* pDestPt = (uint*)bdDest.Scan0 + y * bdDest.Width;

                for (int x = m_ClickedButton.Left; x < m_ClickedButton.Right; x++)
                {
                    uint clrOff = pOffMapPt[x];
                    uint clrOn = pOnMapPt[x];

                    // 8 bits a channel: blue in the low byte, then green, then red.
                    byte B1 = (byte)(clrOff & 0xff);
                    byte B2 = (byte)(clrOn & 0xff);

                    byte G1 = (byte)((clrOff >> 8) & 0xff);
                    byte G2 = (byte)((clrOn >> 8) & 0xff);

                    byte R1 = (byte)((clrOff >> 16) & 0xff);
                    byte R2 = (byte)((clrOn >> 16) & 0xff);


                    // Linear blend, opacity/256: at 127, a 0→255 channel gives 126.
                    byte R = (byte)(((currOpacity * (R2 - R1)) >> 8) + R1);
                    byte G = (byte)(((currOpacity * (G2 - G1)) >> 8) + G1);
                    byte B = (byte)(((currOpacity * (B2 - B1)) >> 8) + B1);

                    pDestPt[x] = 0xff000000 | ((uint)R << 16) | ((uint)G << 8) | B;
                }
            }

            m_MainBitmap.UnlockBits(bdDest);

            m_Parent.Invalidate();
        }
    }
}

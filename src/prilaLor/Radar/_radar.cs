using System;

namespace prilaLor.Radar
{
	using System.Drawing;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	// ******************************
	// ******* DLL functions ********
	// ******************************
	internal class DllFunctions
	{
		#region == External Functions ==
		/// <summary>
		/// Native helpers in fendevio.dll; these signatures must match its exports.
		/// </summary>
		[DllImport("fendevio.dll")]
		public static extern int InitRadarFader (IntPtr hWnd, IntPtr hBitmapBack, IntPtr hBitmapFront);

		[DllImport("fendevio.dll")]
		public static extern int CreateImage (bool	bVGAMode,
											  IntPtr pBuffer,
											  int	ScanAngle, 
											  int	xMin, 
											  int	yMin, 
											  int	xMax, 
											  int	yMax);

		// GetTickCount
		// Retrieves the number of milliseconds that have elapsed since Windows CE was started.
		// It has not function parameters but has the return type of uint;
		[DllImport("Coredll.dll")]
		public static extern UInt32 GetTickCount();
		#endregion
	}

	/// <summary>
	/// APPoint structure
	/// It can describe circle: can idicate color and tool-tip for it. 
	/// It can tell about polar and cartesian coordinats
	/// </summary>
	internal struct APPoint
	{
		#region == Variables ==
		/// <summary>
		/// Marker width and height in pixels.
		/// </summary>
		private const int			point_size = 5;

        
		// Computed parameters

		private	readonly Color		m_PointColor;

		// Cartesian coordinates
		private	Rectangle			m_Rect;
		// Polar coordinates
		private	Point				m_ptRPhi;
        // Signal strength
        private readonly int		m_SignalStrengthdBm;
        // Is WEP enabled 
        private readonly Boolean	m_IsEncrypted;

        public readonly string SSID;

        public readonly prilaLor.WiFi.AccessPoint m_AP;

        /// <summary>
        /// Signal at or above this level counts as strong. Example: -75 dBm is weak and shows
        /// yellow, while -70 dBm shows green.
        /// </summary>
        private const int STRONG_WEAK_dBm_THRESHOLD = -70;
		#endregion

        public APPoint(prilaLor.WiFi.AccessPoint ap)
        {
            m_AP = ap;
            SSID = m_AP.SSID;
            m_SignalStrengthdBm = m_AP.SignalStrength;
            m_IsEncrypted = ap.IsEncrypted;
            // Encryption takes priority over signal strength, so an encrypted access point is
            // always red.
            if (m_IsEncrypted) {
                m_PointColor = Color.Red;
            } else {
                if (m_SignalStrengthdBm < STRONG_WEAK_dBm_THRESHOLD) {
                    m_PointColor = Color.Yellow;
                } else {
                    // Green
                    m_PointColor = Color.FromArgb(0, 255, 0);
                }
            }


            // Default Location
			m_Rect = new Rectangle (0, 0, point_size, point_size);
			// The position stays at zero until SetPosition is called.
			m_ptRPhi = new Point(0, 0);
		}

		
		#region == Public properties ==
		/// <summary>
		/// X holds the radius and Y the angle, as set by SetPosition.
		/// </summary>
		public Point PositionRPhi
		{
			get
			{
				return (this.m_ptRPhi);
			}
		}

		public Rectangle Bounds
		{
			get
			{
				return (this.m_Rect);
			}
		}

		public Color PointColor
		{
			get
			{
				return (this.m_PointColor);
			}
		}

		#endregion

		#region == Public methods ==
		/// <summary>
		/// Only the marker's top-left corner moves; its size stays point_size.
		/// </summary>
		public void SetPosition (int R, int phi, int x, int y)
		{
			m_ptRPhi.X	= R;
			m_ptRPhi.Y	= phi;
			m_Rect.Location = new Point (x, y);
		}

		public string ToolTip
		{
			get
			{
				return 	"SSID: " + SSID 
					+ "\r\nRSSI: " + m_SignalStrengthdBm.ToString() + " dBm"
					+ "\r\nWEP:  " + (m_IsEncrypted ? "enabled" : "disabled");
			}
		}


		public static Rectangle GetSurroundingRect (int x, int y)
		{
			// Example: x = 100 gives Left 95 and Width 9.
			return new Rectangle (x - point_size, y - point_size, point_size * 2 - 1, point_size * 2 - 1);
		}

        public Rectangle GetSurroundingRect()
        {
            // Assume that point is in center
            return GetSurroundingRect(m_Rect.Left, m_Rect.Top);
        }
        #endregion
    }
}

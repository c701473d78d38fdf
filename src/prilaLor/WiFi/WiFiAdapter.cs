/*
 * Runs one Wi-Fi operation at a time on a worker thread: a scan, a connection to an access point,
 * or an IP renewal. Results are posted to the form's UI thread through BeginInvoke. Each start
 * method first cancels the current activity, which aborts its worker. It then sets m_CurrentStatus
 * under the lock and has AsyncHelper start a new thread. The worker calls back the matching
 * OnAsync method, which drops the result if the status was reset to None and otherwise clears the
 * status and posts the result. GetBestAP picks the strongest unencrypted access point from a list.
 */
using System.Collections.Generic;
using System.Threading;
using prilaLor.ProgramSettings;

namespace prilaLor.WiFi
{
    internal class WiFiAdapter
    {
        /// <summary>
        /// Seconds. The scan waits this long before reading its results; the other two limits are
        /// passed to the native connect and DHCP calls.
        /// </summary>
        internal const int AP_SCAN_DELAY_SEC = 3;
        internal const int MAX_WAIT_TIME_FOR_DHCP_RENEWAL_SEC = 45;
        internal const int MAX_WAIT_TIME_FOR_SSID_CONNECT_SEC = 45;

        #region Events
        public delegate void OnScanCompleted(List<AccessPoint> lstAPs);
        public delegate void OnConnectedToAp(AccessPoint ap, bool bSuccess);
        public delegate void OnIPAddressRenew(AccessPoint ap, bool bSuccess);

        public OnScanCompleted m_OnScanCompleted;
        public OnConnectedToAp m_OnConnectedToAp;
        public OnIPAddressRenew m_OnIPAddressRenew;
        #endregion

        /// <summary>
        /// Guards m_CurrentStatus and the start of each worker thread.
        /// </summary>
        private object m_CurrentStatusLock = new object();
        
        private List<AccessPoint> m_APsList = new List<AccessPoint>();


        private enum CurrentStatus { None, ScanningForAPs, ConnectingToAP, RenewingIPAddress } ;
        private CurrentStatus m_CurrentStatus;

        private readonly AsyncHelper m_AsyncHelper;

        private readonly frmRadar m_frmParent;

        private bool m_bConnectedToNdis;


        public bool IsWirelessAdapterFound { get { return m_bConnectedToNdis; } }

        public WiFiAdapter(frmRadar pParent)
        {
            m_bConnectedToNdis = false;
            m_frmParent = pParent;
            m_AsyncHelper = new AsyncHelper(this);
        }


        /// <summary>
        /// Must be called before IsWirelessAdapterFound reports the adapter.
        /// </summary>
        public void OpenWirelessAdapter() { m_bConnectedToNdis = WiFiDllWrapper.ConnectToNdis(); }

        public void CancelActivity()
        {
            lock (m_CurrentStatusLock)
            {
                // Aborts the worker only while an operation is in progress. Resetting the status
                // to None also makes any late result from that worker be discarded.
                if (m_CurrentStatus != CurrentStatus.None)
                { m_AsyncHelper.Stop(); }

                m_CurrentStatus = CurrentStatus.None;
            }
        }

        #region Util
        #region ScanForNetworks
        public void StartScanForAPs()
        {
            CancelActivity();
            lock (m_CurrentStatusLock)
            {
                m_CurrentStatus = CurrentStatus.ScanningForAPs;
                m_AsyncHelper.StartScanForAPs();
            }
        }
        internal void OnAsyncScanCompleted(List<AccessPoint> lstAPs)
        {
            // A result that arrives after CancelActivity finds None and is discarded; otherwise
            // the handler runs on the form's UI thread.
            if (m_CurrentStatus == CurrentStatus.None) { return; }

            lock (m_CurrentStatusLock)
            {
                m_CurrentStatus = CurrentStatus.None;
                m_frmParent.BeginInvoke(m_OnScanCompleted, new object[] { lstAPs });
            }
        }
        #endregion

        #region ConnectToNetwork
        public void ConnectToAP(AccessPoint ap, string wepKey)
        {
            CancelActivity();
            lock (m_CurrentStatusLock)
            {
                m_CurrentStatus = CurrentStatus.ConnectingToAP;
                if (ap.IsEncrypted)
                { m_AsyncHelper.ConnectToAP(ap); }
                else
                { m_AsyncHelper.ConnectToAP(ap); }
            }
        }
        internal void OnAsyncConnectedToAP(AccessPoint ap, bool bRes)
        {
            if (m_CurrentStatus == CurrentStatus.None) { return; }

            lock (m_CurrentStatusLock)
            {
                m_CurrentStatus = CurrentStatus.None;
                m_frmParent.BeginInvoke(m_OnConnectedToAp, new object[] { ap, bRes });
            }
        }
        #endregion

        #region GetIP
        public void GetIPAddress(AccessPoint ap)
        {
            CancelActivity();
            lock (m_CurrentStatusLock)
            {
                m_CurrentStatus = CurrentStatus.RenewingIPAddress;
                m_AsyncHelper.GetIPAddress(ap);
            }
        }
        public void OnAsyncGetIPAddress(AccessPoint ap, bool bSuccess)
        {
            if (m_CurrentStatus == CurrentStatus.None) { return; }

            lock (m_CurrentStatusLock)
            {
                m_CurrentStatus = CurrentStatus.None;
                m_frmParent.BeginInvoke(m_OnIPAddressRenew, new object[] { ap, bSuccess });
            }
        }
        #endregion

        /// <summary>
        /// Cancels any running worker before the native disconnect.
        /// </summary>
        public void Disconnect()
        {
            CancelActivity();
            WiFiDllWrapper.DisconnectFromNdis();
        }
        #endregion



        #region Static Functions
        /// <summary>
        /// Returns the strongest unencrypted access point, or null when the list is null, empty or
        /// entirely encrypted; on equal strength the earlier one wins. Example: open -70, encrypted
        /// -50 and open -60 give the -60 one.
        /// </summary>
        public static AccessPoint GetBestAP(List<AccessPoint> lstAPs)
        {
            if (lstAPs == null) { return null; }
            if (lstAPs.Count == 0) { return null; }

            AccessPoint resAP = null;
            int bstRssi = -1000;
            foreach (AccessPoint ap in lstAPs)
            {
                if (ap.SignalStrength > bstRssi)
                {
                    if (!ap.IsEncrypted)
                    {
                        bstRssi = ap.SignalStrength;
                        resAP = ap;
                    }
                }
            }
            return resAP;
        }
        #endregion
    }

    /// <summary>
    /// Runs each operation on its own thread and reports to WiFiAdapter's OnAsync methods. Only the
    /// latest thread is kept, for Stop.
    /// </summary>
    internal class AsyncHelper
    {
        private WiFiAdapter m_pParent;
        /// <summary>
        /// Passed from the starting method to the worker, which copies it as soon as it starts.
        /// </summary>
        private AccessPoint m_CurrentAP;
        private Thread m_CurrentThread;

        public AsyncHelper(WiFiAdapter pParent)
        {
            m_pParent = pParent;
        }

        public void Stop()
        {
            if (m_CurrentThread != null)
            {
                // An abort during the native call or the sleep ends the worker before it reaches
                // its callback.
                m_CurrentThread.Abort();
                m_CurrentThread = null;
            }
        }

        #region Scan
        private void StartScanForAPsAsync()
        {
            WiFiDllWrapper.StartScan();
            // 3000 ms with the current delay.
            Thread.Sleep(1000 * WiFiAdapter.AP_SCAN_DELAY_SEC);
            // A failed list read is reported as a scan that found nothing.
            List<AccessPoint> lstAPs;
            try { lstAPs = WiFiDllWrapper.GetAPsList(); }
            catch (System.Exception) { lstAPs = new List<AccessPoint>(); }
            m_pParent.OnAsyncScanCompleted(lstAPs);
        }


        public void StartScanForAPs()
        {
            m_CurrentThread = new Thread(StartScanForAPsAsync);
            m_CurrentThread.Start();
        }
        #endregion

        #region ConnectToAP
        public void ConnectToAP(AccessPoint ap)
        {
            m_CurrentAP = ap;

            m_CurrentThread = new Thread(ConnectToAPAsync);
            m_CurrentThread.Start();
        }
        private void ConnectToAPAsync()
        {
            AccessPoint ap = m_CurrentAP;
            // The WEP key is read from the stored setting at the moment the worker runs.
            bool bRes = WiFiDllWrapper.ConnectToAP(WiFiAdapter.MAX_WAIT_TIME_FOR_SSID_CONNECT_SEC, ap.SSID, ap.IsEncrypted, RegOptions.WepKey);
            m_pParent.OnAsyncConnectedToAP(ap, bRes);
        }
        #endregion

        #region GetIP
        public void GetIPAddress(AccessPoint ap)
        {
            m_CurrentAP = ap;
            m_CurrentThread = new Thread(GetIPAddressAsync);
            m_CurrentThread.Start();
        }
        public void GetIPAddressAsync()
        {
            AccessPoint ap = m_CurrentAP;
            // The renewal itself does not use the access point; it is only passed back in the
            // callback.
            bool bRes = WiFiDllWrapper.RenewIPAddress(WiFiAdapter.MAX_WAIT_TIME_FOR_DHCP_RENEWAL_SEC);
            m_pParent.OnAsyncGetIPAddress(ap, bRes);
        }
        #endregion
    }
}

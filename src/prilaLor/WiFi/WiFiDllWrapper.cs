/*
 * Thin static wrapper over a native library's exports for the wireless adapter: open and close the
 * adapter, trigger a scan, read scan results, join a network and renew the IP address. The native
 * declarations sit in a private nested class, and the public methods forward to them, passing
 * results back as booleans. GetAPsList is the one method that converts native results into managed
 * AccessPoint objects, and it turns a native failure into an exception.
 */
using System;
using System.Runtime.InteropServices;

namespace prilaLor.WiFi
{
	public class WiFiDllWrapper
	{
		/// <summary>
		/// Capacity of the array handed to the native list call, so at most 30 entries are
		/// requested per call.
		/// </summary>
		private const int MAX_AP = 30;

		private class DllFunctions
		{
			[DllImport("fendevio.dll", EntryPoint="ConnectToAdapter")]
			internal static extern bool ConnectToAdapter();

			[DllImport("fendevio.dll", EntryPoint="DisconnectFromAdapter")]
			internal static extern bool DisconnectFromAdapter();

			[DllImport("fendevio.dll", EntryPoint="StartScan")]
			internal static extern bool StartScan();

			/// <summary>
			/// The native side fills the caller-allocated array and writes the number of entries it
			/// found into foundAPs.
			/// </summary>
			[DllImport("fendevio.dll", EntryPoint="GetAPsList")]
			internal static extern bool GetAPsList(
				[Out, In] APInfo[] pAPs,	
				int maxAPs,
				ref int foundAPs);

			[DllImport("fendevio.dll", EntryPoint="ConnectToAP")]
			internal static extern bool ConnectToAP(
				int maxWaitTimeSeconds,
				string ssid,
				bool isWepEnabled,
				string wepKey);

			[DllImport("fendevio.dll", EntryPoint="RenewIPAddress")]
			internal static extern bool RenewIPAddress(int maxWaitTimeSeconds);

		}

		public static bool ConnectToNdis()
		{
			Platform.Device.DeviceHelper.GetOsFamily();            
			return DllFunctions.ConnectToAdapter();
		}
		public static bool DisconnectFromNdis()		
		{			
			return DllFunctions.DisconnectFromAdapter();		
		}
		public static void StartScan()				
		{			
			DllFunctions.StartScan();			
		}
		public static bool ConnectToAP(int maxWaitTimeSeconds, string ssid, bool isWepEnabled, string wepKey)			
			{			
			return DllFunctions.ConnectToAP(maxWaitTimeSeconds, ssid, isWepEnabled, wepKey);			
			}		
		
		public static bool RenewIPAddress(int maxWaitTimeSeconds)
		{			
			return DllFunctions.RenewIPAddress(maxWaitTimeSeconds);   		
		}
		public static System.Collections.Generic.List<AccessPoint> GetAPsList()		
		{	
			int				foundAPs = 0;			
			// A fresh array is allocated on each call; the native side fills its first foundAPs
			// slots.
			APInfo[]		aAPs = new APInfo[MAX_AP];			
			// A false native return raises a generic exception rather than yielding an empty list.
			if(false == DllFunctions.GetAPsList(aAPs, MAX_AP, ref foundAPs))			
				{				
				throw new Exception("AP scan failed!");		
				}		
			System.Collections.Generic.List<AccessPoint> lstAPs = new System.Collections.Generic.List<AccessPoint>();			
			for(int i = 0 ; i < foundAPs ; i++)				
				{				
				lstAPs.Add(new AccessPoint(aAPs[i]));				
				}			
			return lstAPs;			
			}	
	}
}

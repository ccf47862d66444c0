using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using Lanrovel.Engineering;

namespace Lanrovel.SystemManagement.Utilities.Communication
{
	/// <summary>
	/// Wrapper class for Lanrovel IPConnect API.
	/// </summary>
	public static class LanrovelIPConnect
	{
		/// <summary>
		/// Status code from the native registration without ping that means the address is
		/// available; it is the only value treated as success.
		/// </summary>
		private const uint IpConnMgrIpAddrAvailable = 0xA517;

		private static IntPtr ScanNewDataCollection()
		{
			try
			{
				// Any failure, including a missing native DLL, yields IntPtr.Zero, which is then
				// passed on to the scan calls.
				return NativeMethods.ScanNewDataCollection();
			}
			catch (Exception)
			{
				return IntPtr.Zero;
			}
		}

		/// <summary>
		/// Scans for all IP addresses on the Ethernet POWERLINE.
		/// </summary>
		/// <returns>A collection of all IP addresses from all devices over ethernet connections.</returns>
		public static Collection<IPAddress> ScanIPAddresses()
		{
			IntPtr ptrDataColl = ScanNewDataCollection();
			
			NativeMethods.ScanAddParameter2DataCollection(
				ref ptrDataColl, 
				NativeMethods.EsdcpParamId.CEsdcpParamidIpAddr);

			NativeMethods.EsdcpDevType devType;
			// Device type filter for the scan; only devices of type "IPC_" are enumerated.
			devType.dwCmpCtrl = 0x1010;
			devType.SzType = "IPC_";
			
			List<IPAddress> ipList = new List<IPAddress>();
			int iDevCount = 0;
			// Zero means success; on failure an empty collection is returned rather than an error.
			if (NativeMethods.ScanScanFor1Type(devType, ref ptrDataColl, ref iDevCount) == 0)
			{
				for (int i = 0; i < iDevCount; i++)
				{
					ushort res = NativeMethods.CommonError;
					uint val = 0;
					// Devices whose address cannot be read are skipped, so the result can hold
					// fewer entries than iDevCount.
					if (NativeMethods.ScanGetInAddrValuePerDword(
						ptrDataColl,
						NativeMethods.EsdcpParamId.CEsdcpParamidIpAddr,
						i,
						ref val,
						ref res) == 0)
					{
						// The IPAddress(long) constructor reads the value in network order from
						// the low byte, matching the native DWORD layout.
						IPAddress ipAddress = new IPAddress(val);
						ipList.Add(ipAddress);
					}
				}
			}
			
			return new Collection<IPAddress>(ipList);
		}

		/// <summary>
		/// Configures a specified ipAddress.
		/// </summary>
		/// <param name="ipAddress">The IP Address.</param>
		/// <returns>a value indicating the success.</returns>
		public static bool RegisterIPAddress(IPAddress ipAddress)
		{
			if (ipAddress == null)
			{
				return false;
			}

			// Assumes IPv4; an IPv6 address has 16 bytes and only its first four would be packed.
			byte[] adrBytes = ipAddress.GetAddressBytes();
			if (NativeMethods.IpSetupRegisterIpPerDword(
				(uint)((adrBytes[3] << 24) | (adrBytes[2] << 16) | (adrBytes[1] << 8) | adrBytes[0]), 0) 
				== 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Configures a specified ipAddress without ping.
		/// </summary>
		/// <param name="ipAddress">The IP Address.</param>
		/// <returns>a value indicating the success.</returns>
		public static bool RegisterIPAddressWithoutPing(IPAddress ipAddress)
		{
			if (ipAddress == null)
			{
				return false;
			}

			byte[] adrBytes = ipAddress.GetAddressBytes();
			if (NativeMethods.IpSetup_RegisterIpPerDwordWithoutPing(
				(uint)((adrBytes[3] << 24) | (adrBytes[2] << 16) | (adrBytes[1] << 8) | adrBytes[0]), 0)
				== IpConnMgrIpAddrAvailable)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Releases the specified ip address.
		/// </summary>
		/// <param name="ipAddress">The IP Address.</param>
		/// <returns>The native method return value.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="ipAddress"/> is <see langword="null" />.</exception>
		public static uint ReleaseIPAddress(IPAddress ipAddress)
		{
			if (ipAddress == null)
			{
				throw new ArgumentNullException("ipAddress");
			}

			byte[] adrBytes = ipAddress.GetAddressBytes();
			// The raw native status is returned unchanged, unlike the register methods which
			// reduce it to bool.
			return NativeMethods.IpSetupReleaseIpPerDword(
				(uint)((adrBytes[3] << 24) | (adrBytes[2] << 16) | (adrBytes[1] << 8) | adrBytes[0]));
		}
	}
}

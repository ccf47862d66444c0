/*
 * Reads and writes device network settings through LEthernetL1.dll by marshalling a fixed-layout
 * record to and from unmanaged memory. IPConfigurations fills an array of NumMaxDevices records,
 * each pointing at zeroed MAC and name buffers. It lets GetIPConfig write into them, copies the
 * filled records into IPConfigData objects, then frees every buffer. SetIPConfig packs one
 * IPConfigData into a single record and sends it. Native failures and exceptions become an empty
 * collection or false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using Lanrovel.Engineering;

namespace Lanrovel.SystemManagement.Utilities.Communication
{
	/// <summary>
	/// Provides methods for accessing LEthernetL1.dll.
	/// The API is only available in 32bit.
	/// </summary>
	public static class LEthernetL1Access
	{
		private const uint CConfigIP = 0x00000001;
		private const uint CConfigNetmask = 0x00000002;
		private const uint CConfigGwaddr = 0x00000004;
		private const uint CConfigReset = 0x00008000;
		
		private const uint Timeout = 5000;
		/// <summary>
		/// Byte size of one IPConfig record: five 4-byte fields, which holds only while IntPtr is 4
		/// bytes; every step through the record array uses it.
		/// </summary>
		private const int SizeOfStruct = 0x14;
		private const int SizeOfMac = 6;
		private const int SizeOfStationName = 255;
		private const int NumMaxDevices = 255;
		/// <summary>
		/// Equals CConfigIP | CConfigNetmask | CConfigGwaddr | CConfigReset (1 | 2 | 4 | 0x8000),
		/// so one set call carries all four flags.
		/// </summary>
		private const uint ControlFlags = 0x00008007;

		/// <summary>
		/// Field order and types must stay as they are, since the record is copied byte for byte to
		/// and from native memory; MAC and StationName point at separately allocated buffers owned
		/// by the caller.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct IPConfig : IDisposable
		{
			public IntPtr MAC;
			public uint IP;
			public uint Subnet;
			public uint Gateway;
			public IntPtr StationName;

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// Gets the IP configurations of the devices found.
		/// </summary>
		/// <value>
		///   The IP configurations, or an empty collection if they are unavailable.
		/// </value>
		public static Lanrovel.Engineering.IReadOnlyCollection<IPConfigData> IPConfigurations
		{
			get
			{
				List<IPConfigData> tempInfo = new List<IPConfigData>(NumMaxDevices);
				IntPtr ptrIpConfigArray = Marshal.AllocCoTaskMem(NumMaxDevices * SizeOfStruct);
				IntPtr ptrLoopIpConfigs = ptrIpConfigArray;
				for (int i = 0; i < NumMaxDevices; i++)
				{
					// Each record gets its own 6-byte MAC buffer and 255-byte name buffer, zeroed
					// so an entry the DLL leaves alone reads as an all-zero MAC and an empty name.
					IPConfig ipConfig2 = new IPConfig
					{
						MAC = Marshal.AllocCoTaskMem(SizeOfMac),
						IP = 0,
						Subnet = 0,
						Gateway = 0,
						StationName = Marshal.AllocCoTaskMem(SizeOfStationName)
					};
					for (int j = 0; j < SizeOfMac; j++)
					{
						Marshal.WriteByte(ipConfig2.MAC, j, 0);
					}
					for (int j = 0; j < SizeOfStationName; j++)
					{
						Marshal.WriteByte(ipConfig2.StationName, j, 0);
					}
					Marshal.StructureToPtr(ipConfig2, ptrLoopIpConfigs, false);
					ptrLoopIpConfigs = (IntPtr)((int)ptrLoopIpConfigs + SizeOfStruct);
				}
				// Goes in as the array capacity (255) and comes back as the number of records the
				// DLL filled; only that many are read.
				byte foundDevices = Convert.ToByte(NumMaxDevices);

				try
				{
					uint res = NativeMethods.GetIPConfig(ref foundDevices, ref ptrIpConfigArray, Timeout);
					if (res != 0)
					{
						throw new InvalidOperationException(
							string.Format(CultureInfo.InvariantCulture, "Get IP configuration failed: {0}", res));
					}
					ptrLoopIpConfigs = ptrIpConfigArray;
					for (int i = 0; i < foundDevices; i++)
					{
						IPConfig ipConfig2 = (IPConfig)Marshal.PtrToStructure(ptrLoopIpConfigs, typeof(IPConfig));
						IPConfigData ipConfigData = new IPConfigData();
						List<byte> mac = new List<byte>(SizeOfMac);
						for (int j = 0; j < SizeOfMac; j++)
						{
							mac.Add(Marshal.ReadByte(ipConfig2.MAC, j));
						}

						ipConfigData.MAC = new ReadOnlyCollection<byte>(mac);
						ipConfigData.IP = new IPAddress(BitConverter.GetBytes(ipConfig2.IP));
						ipConfigData.SubNet = new IPAddress(BitConverter.GetBytes(ipConfig2.Subnet));
						ipConfigData.Gateway = new IPAddress(BitConverter.GetBytes(ipConfig2.Gateway));
						ipConfigData.StationName = Marshal.PtrToStringAnsi(ipConfig2.StationName);
						
						tempInfo.Add(ipConfigData);
						ptrLoopIpConfigs = (IntPtr)((int)ptrLoopIpConfigs + SizeOfStruct);
					}
				}
				catch (Exception)
				{
					// A non-zero native result is thrown above and caught here, as is any
					// marshalling error; the freeing below still runs.
					tempInfo = null;
				}
				/*Free memory*/
				ptrLoopIpConfigs = ptrIpConfigArray;
				// All NumMaxDevices entries are freed, including those no device filled in.
				for (int i = 0; i < NumMaxDevices; i++)
				{
					IPConfig ipConfig2 = (IPConfig)Marshal.PtrToStructure(ptrLoopIpConfigs, typeof(IPConfig));
					Marshal.FreeCoTaskMem(ipConfig2.MAC);
					ipConfig2.MAC = IntPtr.Zero;
					Marshal.FreeCoTaskMem(ipConfig2.StationName);
					ipConfig2.StationName = IntPtr.Zero;
					Marshal.DestroyStructure(ptrLoopIpConfigs, typeof(IPConfig));
					ptrLoopIpConfigs = (IntPtr)((int)ptrLoopIpConfigs + SizeOfStruct);
				}
				Marshal.FreeCoTaskMem(ptrIpConfigArray);

				if (tempInfo == null)
				{
					return new ReadOnlyCollection<IPConfigData>(new IPConfigData[0]);
				}
				return new ReadOnlyCollection<IPConfigData>(tempInfo);
			}
		}

		/// <summary>
		/// Sets the ip configuration of a <see cref="IPConfigData"/>.
		/// </summary>
		/// <param name="data">The data to set.</param>
		/// <returns>a value indicating whether the operation succeeded.</returns>
		public static bool SetIPConfig(IPConfigData data)
		{
			if (data == null)
			{
				return false;
			}

			bool status;
			IPConfig ipConfig2 = new IPConfig();
			ipConfig2.MAC = Marshal.AllocCoTaskMem(SizeOfMac);
			for (int i = 0; i < SizeOfMac; i++)
			{
				// Reads MAC bytes 0 to 5, so data.MAC must hold at least six bytes or this throws
				// before any native call.
				Marshal.WriteByte(ipConfig2.MAC, i, data.MAC[i]);
			}
			ipConfig2.IP = BitConverter.ToUInt32(data.IP.GetAddressBytes(), 0);
			ipConfig2.Subnet = BitConverter.ToUInt32(data.SubNet.GetAddressBytes(), 0);
			ipConfig2.Gateway = BitConverter.ToUInt32(data.Gateway.GetAddressBytes(), 0);
			ipConfig2.StationName = IntPtr.Zero;
			IntPtr x = Marshal.AllocCoTaskMem(SizeOfStruct);
			Marshal.StructureToPtr(ipConfig2, x, false);
			try
			{
				// Success means the DLL returned 0; any exception, such as a missing DLL, also
				// gives false.
				status = NativeMethods.SetIPConfig(ControlFlags, x, Timeout) == 0;
			}
			catch (Exception)
			{
				status = false;
			}
			Marshal.FreeCoTaskMem(ipConfig2.MAC);
			ipConfig2.MAC = IntPtr.Zero;
			Marshal.FreeCoTaskMem(ipConfig2.StationName);
			ipConfig2.StationName = IntPtr.Zero;
			Marshal.DestroyStructure(x, typeof(IPConfig));
			Marshal.FreeCoTaskMem(x);

			return status;
		}
	}
}

/*
 * Structs with native layout carry addresses as unmanaged buffers of 16-bit parts, with the high
 * byte first. PEERADDR builds such a buffer from a dotted hexadecimal address string, and NODEADDR
 * reads one back into that form. Both free their buffer with FreeHGlobal, so the buffer must come
 * from AllocHGlobal.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	internal struct NODEADDR : IDisposable
	{
		public IntPtr address;
		public ushort usLength;

		public void Dispose()
		{
			if(address != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(address);
				address = IntPtr.Zero;
			}
		}

		public override string ToString()
		{
			StringBuilder sbAddress = new StringBuilder();
			for(int i = 0; i < usLength; i++)
			{
				if(i > 0)
					sbAddress.Append(".");
				// Each part takes two bytes with the high byte first, so parts 0x001A and 0x2B3C
				// print as "001A.2B3C".
				sbAddress.Append(Marshal.ReadByte(address, i*2).ToString("X2"));
				sbAddress.Append(Marshal.ReadByte(address, i*2+1).ToString("X2"));
			}
			return sbAddress.ToString();
		}
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	internal struct PEERADDR : IDisposable
	{
		public int nAddressType;
		public int nAddressOffset;
		public int nLength;
		public IntPtr pAddress;

		public PEERADDR(IDeviceAddress addr)
		{
			pAddress = IntPtr.Zero;
			try
			{
				nAddressType = AddressType.Absolute;
				nAddressOffset = 0;
				string[] strings = addr.ToString().Split('.');
				nLength = strings.Length;
				// nLength counts parts, not bytes, so the buffer is twice as long as the part
				// count.
				pAddress = Marshal.AllocHGlobal(strings.Length*2);
				int index = 0;
				foreach(string str in strings)
				{
					// An empty part, a non-hexadecimal part or a value above FFFF throws here;
					// "1A.2B3C" writes the bytes 00 1A 2B 3C.
					ushort addrPart = ushort.Parse(str, NumberStyles.HexNumber);
					Marshal.WriteByte(pAddress, index, (byte)((addrPart & 0xFF00)>> 8));
					Marshal.WriteByte(pAddress, index+1, (byte)(addrPart & 0x00FF));
					index += 2;
				}
			}
			catch(Exception)
			{
				// Frees the partly filled buffer before rethrowing, so a failed parse leaves
				// nothing allocated.
				if(pAddress != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(pAddress);
					pAddress = IntPtr.Zero;
				}
				throw;
			}
		}

		public void Dispose()
		{
			if(pAddress != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(pAddress);
				pAddress = IntPtr.Zero;
			}
		}
	}
	
	internal class AddressType
	{
		public static readonly int Absolute = 0;
		public static readonly int Relative = 1;
	}
}	

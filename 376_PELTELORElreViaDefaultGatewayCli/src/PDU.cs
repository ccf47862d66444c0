/*
 * Holds an unmanaged data buffer and its count. Dispose frees the buffer and sets the count to
 * zero, and later calls do nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	internal struct PDU : IDisposable
	{
		public IntPtr data;
		public uint nCount;

		public void Dispose()
		{
			if(data != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(data);
				data = IntPtr.Zero;
				nCount = 0;
			}
		}
	}
}

/*
 * PARAMETER pairs an id and a type with an unmanaged value buffer that Dispose frees. PARAMLIST
 * holds a count and an inline parameter array.
 */
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	internal struct PARAMETER : IDisposable
	{
		public uint dwParamId;
		public uint dwType;
		public IntPtr pValue;

		public void Dispose()
		{
			if(pValue != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(pValue);
				pValue = IntPtr.Zero;
			}
		}
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	internal struct PARAMLIST : IDisposable
	{
		public int nNumParams;
		/// <summary>
		/// Marshaling fixes the inline array at one element, while Dispose walks nNumParams
		/// entries.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=1)]
		public PARAMETER[] paramsList;

		public void Dispose()
		{
			if(paramsList != null)
			{
					for(int i = 0; i < nNumParams; i++)
						paramsList[i].Dispose();
			}
		}
	}
}	

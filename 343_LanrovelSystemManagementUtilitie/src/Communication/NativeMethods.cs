/*
 * Declares the platform-invoke entry points of LEthernetL1.dll and LIpConnectDll.dll with the
 * record and parameter types they take. The wrappers in this namespace treat a return of 0 as
 * success, except register-without-ping, whose success code is compared separately.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Lanrovel.SystemManagement.Utilities.Communication
{
	/// <summary>
	/// Provides wrapper methods for LanrovelIpConnect.
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>
		/// Seeds the result argument of ScanGetInAddrValuePerDword before the DLL writes its own
		/// value into it.
		/// </summary>
		public const ushort CommonError = 0xA000;

		/// <summary>
		/// num carries the array capacity in and the filled count out; ipConfig points at the
		/// caller's record array.
		/// </summary>
		[DllImport("LEthernetL1.dll", EntryPoint = "GetIpConfig")]
		public static extern uint GetIPConfig([In] ref byte num, [In] ref IntPtr ipConfig, [In] uint timeout);

		[DllImport("LEthernetL1.dll", EntryPoint = "SetIpConfig")]
		public static extern uint SetIPConfig([In] uint ctrl, [In] IntPtr ipConfig, [In] uint timeout);

		[DllImport("LIpConnectDll.dll", EntryPoint = "Scan_NewDataCollection")]
		public static extern IntPtr ScanNewDataCollection();
        
		[DllImport("LIpConnectDll.dll", EntryPoint = "Scan_AddParameter2DataCollection")]
		public static extern void ScanAddParameter2DataCollection(
			[In] ref IntPtr pValLstColl,
			[In] EsdcpParamId esdcpParamId);

		[DllImport("LIpConnectDll.dll", EntryPoint = "Scan_ScanFor1Type")]
		public static extern uint ScanScanFor1Type([In] EsdcpDevType cType, [In] ref IntPtr ppDataCollection, [In] ref int pdwDevices);
		
		[DllImport("LIpConnectDll.dll", EntryPoint = "Scan_GetInAddrValuePerDword")]
		public static extern int ScanGetInAddrValuePerDword(
			[In] IntPtr pValueListCollection,
			[In] EsdcpParamId ceParamId,
			[In] int cdwDevIdx,
			[In] ref uint piaVal,
			[In] ref ushort iRes);
		
		[DllImport("LIpConnectDll.dll", EntryPoint = "IpSetup_RegisterIpPerDword")]
		public static extern uint IpSetupRegisterIpPerDword([In] uint ciaTarget, [In] uint caiRouter);

		/// <summary>
		/// Only this import declares Cdecl; the others keep the DllImport default of Winapi.
		/// </summary>
		[DllImport("LIpConnectDll.dll", EntryPoint = "IpSetup_RegisterIpPerDwordWithoutPing", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint IpSetup_RegisterIpPerDwordWithoutPing(uint targetIp, uint gateway);

		[DllImport("LIpConnectDll.dll", EntryPoint = "IpSetup_ReleaseIpPerDword")]
		public static extern uint IpSetupReleaseIpPerDword([In] uint cdwTarget);
		
		/// <summary>
		/// SzType is marshalled as a pointer to a UTF-16 string, so the native side sees a 4-byte
		/// value followed by a wide-string pointer.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct EsdcpDevType
		{
			public uint dwCmpCtrl;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string SzType;
		}

		/// <summary>
		/// Values up to CEsdcpParamidFlagNew are single bits; the last two add a high bit to
		/// CEsdcpParamidDevX, e.g. 0x00100000 | 0x0200 = 0x00100200.
		/// </summary>
		public enum EsdcpParamId
		{
			CEsdcpParamidNop = 0,

			CEsdcpParamidDevName = 0x0001,

			CEsdcpParamidSerNum = 0x0002,

			CEsdcpParamidIpAddr = 0x0004,

			CEsdcpParamidNetMask = 0x0008,

			CEsdcpParamidGwAddr = 0x0010,

			CEsdcpParamidFwVer = 0x0020,

			CEsdcpParamidAppVer = 0x0040,

			CEsdcpParamidReset = 0x0080,

			CEsdcpParamidDevType = 0x0100,

			CEsdcpParamidDevX = 0x0200,

			CEsdcpParamidDevXDesc = 0x0400,

			CEsdcpParamidMacAddr = 0x0800,

			CEsdcpParamidFlagNew = 0x00001000,

			CEsdcpParamidDevXUsrName = 0x00100000 | CEsdcpParamidDevX,

			CEsdcpParamidDevXDhcp = 0x00200000 | CEsdcpParamidDevX
		}
	}
}

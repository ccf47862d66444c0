/*
 * Declares P/Invoke entry points into the native BlowFishDll.dll. Each one takes a license number,
 * marshalled as a UTF-16 wide-string pointer, and returns one value read from it.
 * LicenseManager.EncryptLicenseNumber calls four of them in turn on the same string. The DLL must
 * be loadable when one is first called, or the call throws DllNotFoundException.
 */
namespace Lanrovel.Implementations.Licenses {
    using System.Runtime.InteropServices;

    internal class BlowFishNative {
        [DllImport("BlowFishDll.dll", EntryPoint = "GetTool")]
        public static extern byte GetTool([MarshalAs(UnmanagedType.LPWStr)] string licenseNumber);

        [DllImport("BlowFishDll.dll", EntryPoint = "GetLicenseType")]
        public static extern byte GetLicenseType([MarshalAs(UnmanagedType.LPWStr)] string licenseNumber);

        /// <summary>
        /// Unlike the byte-returning entry points, this one returns a 64-bit value, so the native
        /// export must return a matching 64-bit integer.
        /// </summary>
        [DllImport("BlowFishDll.dll", EntryPoint = "GetConsecutiveNumber")]
        public static extern long GetConsecutiveNumber([MarshalAs(UnmanagedType.LPWStr)] string licenseNumber);

        [DllImport("BlowFishDll.dll", EntryPoint = "GetLicenseVersion")]
        public static extern byte GetLicenseVersion([MarshalAs(UnmanagedType.LPWStr)] string licenseNumber);

        [DllImport("BlowFishDll.dll", EntryPoint = "GetControlByte")]
        public static extern byte GetControlByte([MarshalAs(UnmanagedType.LPWStr)] string licenseNumber);

        [DllImport("BlowFishDll.dll", EntryPoint = "GetReservedByte")]
        public static extern byte GetReservedByte([MarshalAs(UnmanagedType.LPWStr)] string licenseNumber);
    }
}

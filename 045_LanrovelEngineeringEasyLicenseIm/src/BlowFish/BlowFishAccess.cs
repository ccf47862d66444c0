/*
 * Reads four single-byte fields of a licence number (tool, licence type, licence version and
 * control byte) by passing the number to the native BlowFishDll library, one export per field. The
 * instance methods only forward to the private static P/Invoke declarations.
 */
namespace Lanrovel.Engineering.EasyLicense.Implementations.BlowFish
{
    using System.Runtime.InteropServices;

    /// <summary>Reads the fields a new-format licence number encodes, through the native licence library.</summary>
    internal class BlowFishAccess
    {
        public byte GetTool(string licenseNumber) => NativeMethods.GetTool(licenseNumber);

        public byte GetLicenseType(string licenseNumber) => NativeMethods.GetLicenseType(licenseNumber);

        public byte GetLicenseVersion(string licenseNumber) => NativeMethods.GetLicenseVersion(licenseNumber);

        public byte GetControlByte(string licenseNumber) => NativeMethods.GetControlByte(licenseNumber);

        private static class NativeMethods
        {
            /// <summary>
            /// Each export takes the licence number as a UTF-16 string pointer and returns one
            /// byte. The DLL is loaded on the first call, which throws if it cannot be found.
            /// </summary>
            [DllImport("BlowFishDll.dll", EntryPoint = "GetTool")]
            public static extern byte GetTool([MarshalAs(UnmanagedType.LPWStr)] string licenseNumber);

            [DllImport("BlowFishDll.dll", EntryPoint = "GetLicenseType")]
            public static extern byte GetLicenseType([MarshalAs(UnmanagedType.LPWStr)] string licenseNumber);

            [DllImport("BlowFishDll.dll", EntryPoint = "GetLicenseVersion")]
            public static extern byte GetLicenseVersion([MarshalAs(UnmanagedType.LPWStr)] string licenseNumber);

            [DllImport("BlowFishDll.dll", EntryPoint = "GetControlByte")]
            public static extern byte GetControlByte([MarshalAs(UnmanagedType.LPWStr)] string licenseNumber);
        }
    }
}

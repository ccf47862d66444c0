/*
 * Declares kernel32 imports that load a native library at run time, look up an exported function
 * in it by name and release the library again.
 */
namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Motor
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Loads the motor calculation DLL and finds its calculation function.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern IntPtr LoadLibrary(string libraryName);

        /// <summary>
        /// Export names are ANSI strings, so the name is marshalled as ANSI, with best-fit mapping
        /// turned off.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi, BestFitMapping = false)]
        internal static extern IntPtr GetProcAddress(IntPtr libraryHandle, string procedureName);

        [DllImport("kernel32", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool FreeLibrary(IntPtr libraryHandle);
    }
}

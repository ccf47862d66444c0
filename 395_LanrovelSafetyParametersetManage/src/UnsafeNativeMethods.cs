using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Lanrovel.Safety.ParametersetManager
{
    /// <summary>
    /// Class implements the unsafe native methods declarations
    /// </summary>
    internal class UnsafeNativeMethods
    {
        /// <summary>
        /// Size of the read buffer in bytes
        /// </summary>
        private const int DefaultBufferSize = 4096;

        /// <summary>
        /// Open a file for native access
        /// </summary>
        /// <param name="lpFileName">File name</param>
        /// <param name="dwDesiredAccess">Desired access</param>
        /// <param name="dwShareMode">Share mode</param>
        /// <param name="securityAttributes">Security attributes</param>
        /// <param name="dwCreationDisposition">C reation disposition</param>
        /// <param name="dwFlagsAndAttributes">Flag and attributes</param>
        /// <param name="hTemplateFile">Template file</param>
        /// <returns>File handle</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern SafeFileHandle CreateFile([MarshalAs(UnmanagedType.LPWStr)] string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr securityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        /// <summary>
        /// Read the file
        /// </summary>
        /// <param name="handle">File handle</param>
        /// <param name="buff">Buffer handle</param>
        /// <param name="noOfBytesToRead">No of bytes to read</param>
        /// <param name="noOfActualBytesRead">No of actual bytes read</param>
        /// <param name="lpOverLapped">Overlap handle</param>
        /// <returns>Integer value</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern unsafe int ReadFile(SafeFileHandle handle, IntPtr buff, int noOfBytesToRead, ref int noOfActualBytesRead, System.Threading.NativeOverlapped* lpOverLapped);

        /// <summary>
        /// Read all bytes
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <returns>Collection of bytes</returns>
        public static unsafe byte[] ReadAllBytes(string filePath)
        {
            // Returns null when the file cannot be opened, the buffer cannot be allocated, or
            // ReadFile fails. Otherwise it returns the bytes actually read.
            byte[] bytes = null;

            // Opens with generic read access, read sharing, and open-existing disposition, so a
            // missing file gives an invalid handle rather than creating one.
            using (SafeFileHandle handle = CreateFile(filePath, 0x80000000, 1, IntPtr.Zero, 0x3, 0x80, IntPtr.Zero))
            {
                if (!handle.IsInvalid)
                {
                    int value = 0;
                    IntPtr intPtr;

                    try
                    {
                        // A failed allocation is reported as a null result instead of propagating.
                        intPtr = Marshal.AllocHGlobal(DefaultBufferSize);
                    }
                    catch (OutOfMemoryException)
                    {
                        // This is done to prevent crash error while allocating sufficient memory for buffer
                        return null;
                    }

                    // Read the contents of the file into the buffer
                    using (MemoryStream stream = new MemoryStream())
                    {
                        byte[] chunk = new byte[DefaultBufferSize];
                        while (ReadFile(handle, intPtr, DefaultBufferSize, ref value, null) == 1)
                        {
                            // Reads of at most DefaultBufferSize bytes repeat until the end of the
                            // file is reached. An empty file yields an empty array.
                            if (value == 0)
                            {
                                bytes = stream.ToArray();
                                break;
                            }

                            Marshal.Copy(intPtr, chunk, 0, value);
                            stream.Write(chunk, 0, value);
                        }
                    }

                    // The unmanaged buffer is not reclaimed by the garbage collector, so it is
                    // freed explicitly after the copy.
                    Marshal.FreeHGlobal(intPtr);
                }
            }

            return bytes;
        }
    }
}

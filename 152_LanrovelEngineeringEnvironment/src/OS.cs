using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Management;
using System.Runtime.InteropServices;


namespace Lanrovel.Engineering.Environment
{
   /// <summary>
   /// Provides information about the operating system.
   /// </summary>
   public static class OperatingSystemInfo
   {
      /// <summary>
      /// Filled once by the static constructor from WMI; later reads never query again, so values
      /// reflect the system at first use.
      /// </summary>
      static readonly Dictionary<string, string> Properties = new Dictionary<string, string>();

      static OperatingSystemInfo()
      {
         using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
         {
            foreach (var managementObject in searcher.Get())
            {
               if (managementObject is ManagementObject mo)
               {
                  foreach (var data in mo.Properties)
                  {
                     // When several Win32_OperatingSystem instances are returned, the last one's
                     // values win; a null WMI value is stored as null, not as an empty string.
                     Properties[data.Name] = data.Value?.ToString();
                  }
               }
            }
         }
      }

      /// <summary>
      /// Gets the name of the operating system.
      /// </summary>
      public static string Name => GetProperty("Caption");

      /// <summary>
      /// Gets the CSD version of the operating system.
      /// </summary>
      public static string CsdVersion => GetProperty("CSDVersion");


      /// <summary>
      /// Gets the build number of the operating system.
      /// </summary>
      public static string BuildNumber => GetProperty("BuildNumber");

      /// <summary>
      /// Gets the formatted operating system info.
      /// </summary>
      public static string FormattedOperatingSystemInfo => string.Format(CultureInfo.InvariantCulture, "{0} (Build {1}) - {2} bit", Name, BuildNumber, Is64Bit ? 64 : 32);

      /// <summary>
      /// A delegate to the <c>IsWow64Process</c> method.
      /// </summary>
      private delegate bool IsWow64ProcessDelegate([In] IntPtr handle, [Out] out bool isWow64Process);

      private static string GetProperty(string name)
      {
         // Missing properties yield an empty string, so callers never get an exception for an
         // unknown name.
         return Properties.ContainsKey(name) ? Properties[name] : string.Empty;
      }


      /// <summary>
      /// Gets a value indicating whether the operating system is 64-bit.
      /// </summary>
      public static bool Is64Bit => IntPtr.Size == 8 || (IntPtr.Size == 4 && Is32BitProcessOn64BitProcessor());

      static bool Is32BitProcessOn64BitProcessor()
      {
         var retVal = false;

         try
         {
            var fnDelegate = GetIsWow64ProcessDelegate();

            if (fnDelegate == null)
            {
               return false;
            }

            // The handle from GetCurrentProcess is a pseudo-style handle owned by the Process
            // object; a false return means the call failed, so the result is treated as not WOW64.
            if (!fnDelegate(Process.GetCurrentProcess().Handle, out retVal))
            {
               return false;
            }

            return retVal;
         }
         catch
         {
            // Any failure during the native call reports 32-bit rather than throwing.
            return retVal;
         }
      }

      /// <summary>
      /// Gets a delegate to the <c>IsWow64Process</c> method.
      /// </summary>
      private static IsWow64ProcessDelegate GetIsWow64ProcessDelegate()
      {
         try
         {
            var handle = NativeMethods.LoadLibrary("kernel32");
            if (handle != IntPtr.Zero)
            {
               // Looked up dynamically so that a kernel32 lacking IsWow64Process yields null
               // instead of a load failure.
               var fnPtr = NativeMethods.GetProcAddress(handle, "IsWow64Process");

               if (fnPtr != IntPtr.Zero)
               {

                  return
                       (IsWow64ProcessDelegate)
                       Marshal.GetDelegateForFunctionPointer(
                               fnPtr,
                               typeof(IsWow64ProcessDelegate));
               }
            }
         }
         catch
         {
            return null;
         }

         return null;
      }
   }

   internal static class NativeMethods
   {
      [DllImport("kernel32", SetLastError = true)]
      public static extern IntPtr LoadLibrary(string libraryName);

      [DllImport("kernel32", SetLastError = true)]
      public static extern IntPtr GetProcAddress(IntPtr hwnd, string procedureName);
   }
}

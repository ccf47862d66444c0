using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeletePlugInCache
{
	class Program
	{
        public const string PARAM_ADDITIONAL_FOLDER = "--additionalfolder=";

        /// <summary>
        /// Loads the specified module into the address space of the calling process. The specified module may cause other modules to be loaded.
        /// </summary>
        /// <param name="lpFileName">
        /// The name of the module. This can be either a library module (a .dll file) or an executable module (an .exe file). 
        /// The name specified is the file name of the module and is not related to the name stored in the library module itself, 
        /// as specified by the LIBRARY keyword in the module-definition (.def) file.
        /// If the string specifies a full path, the function searches only that path for the module. 
        /// If the string specifies a relative path or a module name without a path, the function uses a standard search strategy to find the module; 
        /// for more information, see the Remarks.
        /// If the function cannot find the module, the function fails. 
        /// When specifying a path, be sure to use backslashes (\), not forward slashes (/). 
        /// For more information about paths, see Naming a File or Directory.
        /// If the string specifies a module name without a path and the file name extension is omitted, the function appends the default library extension .dll to the module name. 
        /// To prevent the function from appending .dll to the module name, include a trailing point character (.) in the module name string.
        /// If no file name extension is specified in the lpProcName parameter (no period character is in the file name), and no path information is specified (no backslash character, '\'), 
        /// the system attempts to find the file name as Unicode, ASCII, then Unicode with ".Dll" appended, and finally ASCII with ".Dll" appended.
        /// Starting with Windows Vista:  LoadLibrary searches for files in this order:
        /// - The directory from which the application loaded.
        ///   (for more information, see the download parameter in ElreVia Automation Server Connect)
        /// - The application's current directory (for more information, see the Remarks section).
        /// - System direcitory.
        /// - System32 direcitory.
        /// </param>
        [DllImport("kernel32.dll")]
        static extern IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// Frees the loaded dynamic-link library (DLL) module and, if necessary, decrements its reference count. 
        /// When the reference count reaches zero, the module is unloaded from the address space of the calling process 
        /// and the handle is no longer valid.
        /// </summary>
        /// <param name="hModule">
        /// Handle to the loaded DLL module. 
        /// The LoadLibrary or GetModuleHandle function returns this handle
        /// </param>
        /// <returns>
        /// If the function succeeds, the return value is nonzero.
        /// If the function fails, the return value is zero. To get extended error information, call the GetLastError function.
        /// </returns>
        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Retrieves the address of an exported function or variable from the specified dynamic-link library (DLL).
        /// </summary>
        /// <param name="hModule">
        /// Handle to the DLL module that contains the function or variable.
        /// The LoadLibrary or GetModuleHandle function returns this handle.
        /// </param>
        /// <param name="lpProcName">A procedure or function name in ASCII character set or
        /// An ordinal value that is the function to call. If the specified value is less than 0x10000, the value must be the ordinal value of the procedure to call.
        /// 
        /// </param>
        /// <returns>
        /// If the function succeeds, the return value is 
        /// - the address of the exported function or variable 
        /// - the function fails, the return value is NULL. 
        /// To get extended error information, call GetLastError.
        /// </returns>
        [DllImport("kernel32.dll")]
        static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        static int Main(string[] args)
        {
            // Shadow copying is turned on before any other work, at the very start of Main.
            AppDomain.CurrentDomain.SetShadowCopyFiles();

            Console.WriteLine(((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title);
            Console.WriteLine(((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false)).Copyright);
            Console.WriteLine();

            // Exactly one or two arguments are accepted: the root folder first, then optionally
            // the additional folder option.
            if (args.Length < 1 || args.Length > 2)
            {
                Usage("Invalid command line specification.");
                return 1;
            }

            // The additional folder is processed before the root folder, and a failure there
            // returns early so the root folder is left untouched.
            if (args.Length == 2)
            {
                string stParameter = args[1].Trim();
                // The prefix match is case-sensitive and the option must be the second argument.
                if (stParameter.StartsWith(PARAM_ADDITIONAL_FOLDER))
                {
                    int nReturn = DeleteAdditionalFolderPluginCache(stParameter);
                    if (nReturn != 0)
                        return nReturn;
                }
                else
                {
                    Usage("Unknown parameter: " + stParameter);
                    return 1;
                }
            }

            string stRootFolder = args[0];
            // Resolved before the existence check, so a folder that does not exist raises
            // DirectoryNotFoundException here rather than reaching the error message below.
            stRootFolder = GetNonVirtualizedFolderName(stRootFolder);
            if (!Directory.Exists(stRootFolder))
            {
                Console.WriteLine("ERROR:");
                Console.WriteLine("The specified root folder does not exist.");
                Console.WriteLine();
                return 1;
            }

            bool bError = false;
            return DeletePluginCache(stRootFolder, ref bError);
        }

        private static void Usage(string stMessage)
        {
            Console.WriteLine("ERROR:");
            Console.WriteLine(stMessage);
            Console.WriteLine();
            Console.WriteLine("USAGE:");
            Console.WriteLine("DeletePlugInCache <root-folder>");
            Console.WriteLine("   <root-folder>   The absolute path to the Automation Platform root folder.");
            Console.WriteLine();
            Console.WriteLine("With additional folder:");
            Console.WriteLine();
            Console.WriteLine("DeletePlugInCache <root-folder> --additionalfolder=<additional-folder>");
            Console.WriteLine("   <additional-folder>   The absolute path to the additional folder.");
            Console.WriteLine();
        }

        private static int DeleteAdditionalFolderPluginCache(string stParameter)
        {
            string stAdditionalFolder = stParameter.Substring(PARAM_ADDITIONAL_FOLDER.Length);
            try
            {
                stAdditionalFolder = GetNonVirtualizedFolderName(stAdditionalFolder);
            }
            catch (DirectoryNotFoundException e)
            {
                // The user might have moved the ELREVIA installation to another location.
                // Try to find replace the first invalid part of the path with the latest non-virtualized path found.
                string stCanonicalizedPath = stAdditionalFolder;

                // Walks up one level at a time until some ancestor resolves. For example, with
                // C:\A\B\C where only C:\A exists, C:\A\B throws, C:\A resolves to its real path,
                // and B\C is appended to that.
                while (true)
                {
                    stCanonicalizedPath = Path.GetDirectoryName(stCanonicalizedPath);
                    // No ancestor resolved, so the original exception is rethrown and ends the
                    // program.
                    if (string.IsNullOrEmpty(stCanonicalizedPath))
                        throw e;

                    try
                    {
                        string stExistingPath = GetNonVirtualizedFolderName(stCanonicalizedPath);
                        // The +1 skips the separator between the ancestor and the rest of the
                        // path.
                        string stRemaining = stAdditionalFolder.Substring(stCanonicalizedPath.Length + 1);

                        stAdditionalFolder = Path.Combine(stExistingPath, stRemaining);
                        break;
                    }
                    catch (DirectoryNotFoundException)
                    {
                    }
                }
            }

            bool bError = false;
            return DeletePluginCache(stAdditionalFolder, ref bError);
        }

        /// <summary>
        /// Each of the two deletion steps has its own try block, so a failure in the first step
        /// still lets the plugin.cache deletion run. Returns 1 if either step failed, otherwise 0.
        /// A missing file is reported and does not count as an error.
        /// </summary>
        private static int DeletePluginCache(string stRootFolder, ref bool bError)
        {
            try
            {
                // The list of cache file names comes from the component library for this root
                // folder.
                string[] stFileNames = ComponentManager.CalculatePlugInCacheFile(stRootFolder);
                foreach (string stFileName in stFileNames)
                {
                    Console.WriteLine("Trying to delete {0}", stFileName);
                    if (File.Exists(stFileName))
                    {
                        File.Delete(stFileName);
                        Console.WriteLine("Deleted.");
                    }
                    else
                    {
                        Console.WriteLine("Does not exist.");
                    }
                    Console.WriteLine();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ERROR:");
                Console.WriteLine(e.Message);
                Console.WriteLine();
                bError = true;
            }

            try
            {
                // This file is deleted separately from the calculated list, at
                // PlugIns\plugin.cache under the folder.
                string stPluginCacheFile = Path.Combine(Path.Combine(stRootFolder, "PlugIns"), "plugin.cache");
                Console.WriteLine("Trying to delete {0}", stPluginCacheFile);
                if (File.Exists(stPluginCacheFile))
                {
                    File.Delete(stPluginCacheFile);
                    Console.WriteLine("Deleted.");
                }
                else
                {
                    Console.WriteLine("Does not exist.");
                }
                Console.WriteLine();
            }
            catch (Exception e)
            {
                Console.WriteLine("ERROR:");
                Console.WriteLine(e.Message);
                Console.WriteLine();
                bError = true;
            }

            return (bError ? 1 : 0);
        }

        /// <summary>
        /// Finds the real folder by creating a uniquely named temporary file in the folder and
        /// asking Windows for that file's final path; the folder part of the result is returned.
        /// Throws DirectoryNotFoundException when the folder does not exist, which the caller uses
        /// to walk up the path. Falls back to returning the input unchanged when the function
        /// cannot be bound.
        /// </summary>
        private static string GetNonVirtualizedFolderName(string stFolder)
        {
            IntPtr hKernelDll;
            try
            {
                hKernelDll = LoadLibrary("kernel32.dll");
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // No kernel32 on this system (e.g. under Mono): the function cannot be bound.
                hKernelDll = IntPtr.Zero;
            }
            if (hKernelDll != IntPtr.Zero)
            {
                try
                {
                    const string Function_GetFinalPathNameByHandle = "GetFinalPathNameByHandleA";

                    // Bound at runtime rather than through DllImport so that systems without this
                    // export fall back to the input path instead of failing to start.
                    IntPtr hFunction = GetProcAddress(hKernelDll, Function_GetFinalPathNameByHandle);
                    if (hFunction != IntPtr.Zero)
                    {
                        GetFinalPathNameByHandle getFinalPathNameByHandle = Marshal.GetDelegateForFunctionPointer(hFunction, typeof(GetFinalPathNameByHandle)) as GetFinalPathNameByHandle;
                        if (getFinalPathNameByHandle != null)
                        {
                            // A new GUID name makes a collision with an existing file in the
                            // folder practically impossible, so the delete in the finally block
                            // only removes the file created here.
                            string stFilePath = Path.Combine(stFolder, Guid.NewGuid().ToString());
                            try
                            {
                                StringBuilder lpszFilePath = new StringBuilder(1024);
                                using (FileStream fileStream = File.Create(stFilePath))
                                {
                                    // Must be called while the stream is open, because the handle
                                    // is only valid inside the using block. The return value is
                                    // ignored, so a failed call leaves the builder empty.
                                    getFinalPathNameByHandle(fileStream.SafeFileHandle, lpszFilePath, 1024, 0);
                                }

                                string stFinalFolder = Path.GetDirectoryName(lpszFilePath.ToString());
                                // The final path comes back with the extended-length prefix, for
                                // example \\?\C:\Root\guid, which gives C:\Root once the directory
                                // part is taken and the prefix is stripped.
                                if (stFinalFolder.StartsWith(@"\\?\"))
                                    stFinalFolder = stFinalFolder.Substring(@"\\?\".Length);

                                return stFinalFolder;
                            }
                            finally
                            {
                                // Runs even when the lookup throws, so no temporary file is left
                                // behind in the folder.
                                File.Delete(stFilePath);
                            }
                        }
                    }
                }
                finally
                {
                    FreeLibrary(hKernelDll);
                }
            }

            return stFolder;
        }


        /// <summary>
        /// The signature matches GetFinalPathNameByHandleA. A flags value of 0 requests the
        /// normalized DOS-style path, and 1024 is the buffer size in characters.
        /// </summary>
        private delegate int  GetFinalPathNameByHandle(Microsoft.Win32.SafeHandles.SafeFileHandle hFile, StringBuilder lpszFilePath, int cchFilePath, int dwFlags);
    }
}

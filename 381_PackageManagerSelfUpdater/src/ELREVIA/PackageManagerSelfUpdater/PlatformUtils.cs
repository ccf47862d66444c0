using System;
using System.IO;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace ELREVIA.PackageManagerSelfUpdater
{
    internal static class PlatformUtils
    {
        [SuppressMessage("Automation Platform", "AP0035:Use constructors from _3S.ElreVia.Utilities.AuthFileStream when accessing a file.",
            Justification = "The PackageManagerSelfUpdater should only depend on  the ComponentModel")]
        public static bool Is64BitExecutable(string executablePath)
        {
            // Opened for reading only and shared with other readers and writers, so a running
            // or read-only executable can still be inspected.
            using (Stream stream = new FileStream(executablePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    if (reader.ReadUInt16() == 0x5A4D) //Windows NT executable
                    {
                        //This will get the address for the WinHeader
                        stream.Position = 0x3C;
                        uint headerStartAddress = reader.ReadUInt32();

                        //Move to the machine type to read its value
                        stream.Position = (long)(headerStartAddress + 4);
                        UInt16 headerType = reader.ReadUInt16();

                        // These are the machine types of 64 bit executables
                        // 0x8664  AMD64
                        // 0x0200  IA64

                        if (headerType == 0x8664) return true;
                        if (headerType == 0x0200) return true;
                    }
                }
            }
            // Any file without the MZ signature, or with another machine type such as 0x014C,
            // counts as 32-bit.
            return false;
        }


        public static int MoveAppDomainAndRelaunch(string[] args, string appBasePath)
        {
            // The new domain has its base in the target's common folder and shadow copying
            // switched on, so assemblies loaded from there are copied aside and the originals can
            // be overwritten.
            var domain = AppDomain.CreateDomain("ComponentManagerProxy", null, appBasePath, null, true);
            // Runs this same executable again with the same arguments; Main returns no value, so
            // the exit code it set becomes the result. The domain is unloaded even when it throws.
            try { domain.ExecuteAssembly(Assembly.GetExecutingAssembly().Location, args); return Environment.ExitCode; }
            finally { AppDomain.Unload(domain); }
        }
    }
}

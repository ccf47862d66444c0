using System;
using System.IO;
using System.Reflection;
using System.Security.Policy;

namespace PackageManagerSelfUpdater
{
    internal static class PlatformUtils
    {
        /// <summary>
        /// Reads an executable's PE header and returns whether the executable is 64 bit or not.
        /// </summary>
        public static bool Is64BitExecutable(string executablePath)
        {
            using (Stream stream = new FileStream(executablePath, FileMode.Open, FileAccess.Read))
            using (var reader = new BinaryReader(stream))
            {
                // file should start with the 'MZ' DOS signature
                if (reader.ReadUInt16() == 0x5A4D)
                {
                    // read to PE/COFF header offset position
                    stream.Position = 60;
                    var peHeaderOffset = reader.ReadUInt32();
                    // Skips the 4-byte PE signature to land on the COFF Machine field.
                    stream.Position = peHeaderOffset + 4;
                    // see https://msdn.microsoft.com/en-us/library/windows/desktop/ms680339(v=vs.85).aspx
                    var architecture = reader.ReadUInt16();
                    if (architecture == 0x8664)
                    {
                        return true;
                    }
                    // 0x0200 is the Itanium machine type, which is also treated as 64 bit.
                    if (architecture == 0x0200)
                    {
                        return true;
                    }
                }
            }
            // A file without the MZ signature, or with any other machine type, counts as 32 bit.
            return false;
        }

        /// <summary>
        /// Creates new AppDomain overriding its base path and relaunches the assembly of the current executing
        /// assembly in the new AppDomain.
        /// </summary>
        /// <returns>Exit code of the new process</returns>
        public static int MoveAppDomainAndRelaunch(string[] args, string appBasePath)
        {
            // We cannot move our current AppDomain to be relocated. Thus we create a new one
            var newAppDomain = AppDomain.CreateDomain(
                friendlyName: "ComponentManagerProxy", securityInfo: null,
                appBasePath: appBasePath, appRelativeSearchPath: null, shadowCopyFiles: true);

            // Shadow copying lets files in the target folder be replaced while this assembly runs
            // from it.
            try
            {
                // Blocks until the relaunched Main returns. Main returns no value, so the exit
                // code it set becomes this call's result.
                newAppDomain.ExecuteAssembly(Assembly.GetExecutingAssembly().Location, args);
                return Environment.ExitCode;
            }
            finally
            {
                // Unload runs even if the relaunched code throws, so the extra domain never
                // outlives the call.
                AppDomain.Unload(newAppDomain);
            }
        }
    }
}

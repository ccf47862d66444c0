/*
 * Helpers for Program. One turns an assembly code base into a lower-case local path with
 * backslashes. The other hands the framework-assembly test to NetFrameworkService.
 */
using System;
using System.Reflection;
using ELREVIA.InstallerSupport;

namespace PELTELOR.ElreVia.LACUtil
{
    internal static class AssemblyLoader
    {
        internal static string NormalizeCodeBase(string stCodeBase)
        {
            if (stCodeBase.StartsWith("file:///"))
            {
                stCodeBase = new Uri(stCodeBase).LocalPath;
            }
            stCodeBase = stCodeBase.Trim();
            stCodeBase = stCodeBase.ToLowerInvariant();
            stCodeBase = stCodeBase.Replace('/', '\\');
            return stCodeBase;
        }
        
        internal static bool IsFrameworkAssembly(AssemblyName name)
        {
            return NetFrameworkService.IsNetFrameworkAssembly(name);
        }

    }
}

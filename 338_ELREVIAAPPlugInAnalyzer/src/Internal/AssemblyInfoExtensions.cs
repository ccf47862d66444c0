/*
 * Extension methods that derive an assembly's full name and classify it. An assembly is a plug-in
 * when PlugInInfo is set, and strong-named (GAC) when its token is neither empty nor the text
 * "null". It is an interface component when neither holds.
 */
using System;
using System.Linq;

namespace ELREVIA.APPlugInAnalyzer.Internal
{
    internal static class AssemblyInfoExtensions
    {
        public static string GetFullName(this _AssemblyInfo assemblyInfo)
        {
            return NameHelper.GetAssemblyFullName(assemblyInfo.Name, assemblyInfo.Version, assemblyInfo.Culture, assemblyInfo.PublicKeyToken);
        }

        public static bool IsPlugIn(this _AssemblyInfo assemblyInfo) => assemblyInfo.PlugInInfo != null;

        public static bool IsGac(this _AssemblyInfo assemblyInfo) => !string.IsNullOrEmpty(assemblyInfo.PublicKeyToken) && assemblyInfo.PublicKeyToken != "null";

        public static bool IsInterface(this _AssemblyInfo assemblyInfo) => !assemblyInfo.IsPlugIn() && !assemblyInfo.IsGac();

        /// <summary>
        /// Appends ".dll" when it is missing, so "Foo" is checked as "Foo.dll". That name is then
        /// compared, ignoring case, with each listed file reference as a literal name.
        /// </summary>
        public static bool IsAdditionalFileReference(this _AssemblyInfo assemblyInfo, string referencedAssemblyName)
        {
            if (assemblyInfo == null) throw new ArgumentNullException(nameof(assemblyInfo));
            if (string.IsNullOrEmpty(referencedAssemblyName)) return false;
            if (assemblyInfo.AdditionalFileReferences == null) return false;


            if (!referencedAssemblyName.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
                referencedAssemblyName += ".dll";

            var isAF_ADSJSON = assemblyInfo.AdditionalFileReferences.Any() && assemblyInfo.AdditionalFileReferences.Any(fr => fr.FileReferences.Any(adfr => adfr.Equals(referencedAssemblyName, StringComparison.InvariantCultureIgnoreCase)));

            return isAF_ADSJSON;
        }
    }
}

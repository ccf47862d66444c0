/*
 * Maps a few fixed library placeholder names to a library display name and default namespace, but
 * only when the compiler version is at least 3.5.18.0. The static table holds one
 * LibraryResolutionInfo per placeholder name, and ResolvePlaceholder looks the name up in it. It
 * then fills the out namespace and an info text, and returns the text from ToDisplayName. The
 * shorter overload forwards to it and drops the info text.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace ELREVIA.ProjectLanguageModelProvider
{
    [TypeGuid("{59A86042-F01D-46A6-8A9B-BBE7D8D3E2EE}")]
    public class EssentialsCompilerDependentSecondLevelResolution : ISecondLevelPlaceholderResolution2
    {
        /// <summary>
        /// Keys are matched exactly and case-sensitively, since the dictionary uses the default
        /// string comparer.
        /// </summary>
        internal static readonly Dictionary<string, LibraryResolutionInfo> Resolutions = new Dictionary<string, LibraryResolutionInfo>()
        {
            { "BreakpointLogging", new LibraryResolutionInfo("Breakpoint Logging Functions", new Version(3,5,17,0), "PELTELOR - Smart Software Solutions GmbH", "BPLog") },
            { "FENVAVEL_MemMan", new LibraryResolutionInfo("ElreVia Memory Manager", new Version(3,5,18,0), "PELTELOR - Smart Software Solutions GmbH", "CMM") }
        };

        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
        {
            // Both outputs start as null, so a null return (no match, null name or older compiler)
            // never leaves stale values behind.
            stDefaultNamespace = null;
            stResolutionInfo = null;
            // The null check is needed because Dictionary.TryGetValue throws ArgumentNullException
            // on a null key.
            if (stPlaceholderName != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0))
            {
                if (Resolutions.TryGetValue(stPlaceholderName, out var resInfo))
                {
                    stDefaultNamespace = resInfo.DefaultNamespace;
                    // The info text embeds the version of the assembly holding this class.
                    stResolutionInfo = string.Format(Strings.LibResolutionByEssentials, GetType().Assembly.GetName().Version);
                    return resInfo.ToDisplayName();
                }
            }
            return null;
        }

        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
        {
            return ResolvePlaceholder(tarset, typeGuidFirstLevelResolver, stPlaceholderName, stDefaultLibrary,
                                      out stDefaultNamespace, out _);
        }
    }

    internal struct LibraryResolutionInfo
    {
        internal readonly string LibName;
        internal readonly Version Version;
        internal readonly string Company;
        internal readonly string DefaultNamespace;

        internal LibraryResolutionInfo(string libName, Version version, string company, string defaultNamespace)
        {
            LibName = libName;
            Version = version;
            Company = company;
            DefaultNamespace = defaultNamespace;
        }

        internal string ToDisplayName()
        {
            return $"{LibName}, {Version.ToString()} ({Company})";
        }
    }
}

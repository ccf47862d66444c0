/*
 * Second-level placeholder resolver that pins the "SymbolicVarsBase" and "IecVarAccess"
 * placeholders to fixed library entries. The same Resolutions table feeds both the resolver
 * interface methods and the internal ResolvePlaceholder. RequiredLibraryConsumer uses that
 * internal method, so the declared default and the later resolution come from one place.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.PreCompile
{
    [TypeGuid("{746D3C99-8A01-4B89-B8DD-763E21DD3AD8}")]
    public class IecVarAccessSecondLevelResolution : ISecondLevelPlaceholderResolution2
    {
        //Special resolution for the IecVarAccess and the SymbolicVarsBase placeholders, 
        //so that these libraries are resolved to fixed versions.

        internal static readonly Dictionary<string, LibraryResolutionInfo> Resolutions = new Dictionary<string, LibraryResolutionInfo>
        {
            { "SymbolicVarsBase",
                new LibraryResolutionInfo("SymbolicVarsBase", new Version(4,4,0,0), "System", "SymbolicVarsBase")},
            { "IecVarAccess",
                new LibraryResolutionInfo("IecVarAccess", new Version(4,4,0,0), "System", "IecVarAccessLibrary")},
        };
        
        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver,
            string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
        {
            stDefaultNamespace = null;
            stResolutionInfo = null;

            if (stPlaceholderName != null && Resolutions.TryGetValue(stPlaceholderName, out var res))
            {
                stDefaultNamespace = res.DefaultNamespace;
                stResolutionInfo = string.Format(Strings.LibResolutionBySymbolPublishing, GetType().Assembly.GetName().Version);
                return res.ToDisplayName();
            }
            
            return null;
        }
 
        /// <summary>
        /// Same lookup with the resolution info discarded.
        /// </summary>
        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver,
            string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
        {
            return ResolvePlaceholder(tarset, typeGuidFirstLevelResolver, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out _);
        }

        /// <summary>
        /// Unlike the public overloads, there is no null check, and Dictionary.TryGetValue throws
        /// on a null key. An unknown name returns a record with Placeholder and DefaultResolution
        /// left unset.
        /// </summary>
        internal static IRequiredPlaceholderLibrary ResolvePlaceholder(string placeholderName)
        {
            IRequiredPlaceholderLibrary reqStdLib = APEnvironment.CreateRequiredPlaceholderLibrary();

            if (Resolutions.TryGetValue(placeholderName, out LibraryResolutionInfo res))
            {
                reqStdLib.Placeholder = placeholderName;
                reqStdLib.DefaultResolution = res.ToDisplayName();
            }

            return reqStdLib;
        }
    }
}

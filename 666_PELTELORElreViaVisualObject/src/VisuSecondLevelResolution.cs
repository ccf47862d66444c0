/*
 * Resolves library placeholder names to fixed library references for the visualization. Known
 * names come from a lookup table. One additional name is resolved only for targets with
 * TargetVisuLight enabled and a runtime below a fixed version. Unknown names give null, with no
 * namespace and no resolution info.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using Version = System.Version;

#pragma warning disable 1591

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{B12EEE9E-D3D0-4F18-B83C-1815209B266C}")]
    public class VisuSecondLevelResolution : ISecondLevelPlaceholderResolution2
    {
        private readonly Dictionary<string, Tuple<string, string, string, string>> s_dictResolutions =
            new Dictionary<string, Tuple<string, string, string, string>>
            {
                {"VisuFPlot", new Tuple<string, string, string, string>("VisuFPlot", "4.8.0.0", "Intern", "VisuFPlot")},
                {"TargetVisuLight", new Tuple<string, string, string, string>("TargetVisuLight", "4.5.0.0", "System", "TVL") },
                {"VisuDialogs", new Tuple<string, string, string, string>("VisuDialogs", "4.9.0.0", "System", "VisuDialogs")},
                {"VisuUserManagement", new Tuple<string, string, string, string>("VisuUserMgmt", "4.9.0.0", "System", "VisuUserManagement")},
                {"VisuGlobalClientManager", new Tuple<string, string, string, string>("VisuGlobalClientManager", "4.5.0.0", "System", "VisuGlobalClientManager")},
                {"VisuTrendStorageAccess", new Tuple<string, string, string, string>("VisuTrendStorageAccess", "4.9.0.0", "System", "VisuTrendStorageAccess")},
                {"TraceMgrUtils", new Tuple<string, string, string, string>("Trace Mgr Utils", "4.9.0.0", "Intern", "TraceMgr_Utils")},
                {"VisuShared", new Tuple<string, string, string, string>("VisuShared", "4.8.0.0", "System", "VisuShared")},
                {"VisuUtils", new Tuple<string, string, string, string>("Visu Utils", "4.9.0.0", "System", "VU")},
            };

        /// <summary>
        /// Both outputs start as null, so every path that returns null leaves them null. A table
        /// hit returns Item1, Item2 (Item3), sets the namespace from Item4, and builds the info
        /// text from this assembly's version.
        /// </summary>
        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
        {
            stDefaultNamespace = null;
            stResolutionInfo = null;

            if (stPlaceholderName == null)
                return null;

            Tuple<string, string, string, string> info;
            if (s_dictResolutions.TryGetValue(stPlaceholderName, out info))
            {
                stDefaultNamespace = info.Item4;
                stResolutionInfo = String.Format(Strings.LibResolutionByVisu, GetType().Assembly.GetName().Version);
                return $"{info.Item1}, {info.Item2} ({info.Item3})";
            }

            if ("SysGraphicLight Implementation".Equals(stPlaceholderName))
            {
                var visuTarget = new VisualizationTargetsettings(tarset);
                if (visuTarget.TargetVisuLight && visuTarget.RuntimeVersion < new Version(3, 5, 17, 20))
                {
                    stResolutionInfo = String.Format(Strings.LibResolutionByVisu, GetType().Assembly.GetName().Version);
                    stDefaultNamespace = "";
                    return "SysGraphicLight Implementation, 3.5.17.11 (System)";
                }
            }

            return null;
        }

        /// <summary>
        /// Performs the same resolution; the info text is computed and then discarded.
        /// </summary>
        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
        {
            string stResolutionInfo;
            return ResolvePlaceholder(tarset, typeGuidFirstLevelResolver, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out stResolutionInfo);
        }
    }
}

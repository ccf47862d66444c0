/*
 * Resolves the TextListUtils library placeholder to a fixed library reference when asked as a
 * second-level resolver. The newer ResolvePlaceholder looks the name up in a one-entry table and
 * returns the name, version and company. It also sets the default namespace and describes the
 * resolution using this assembly's version. Unknown or null names return null, with both outputs
 * null. The older overload delegates to it and discards the info text.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TextList
{
  [TypeGuid("{62C57087-73E7-4C4E-A593-DE31EDB7D17D}")]
  public class TextlistSecondLevelResolution : ISecondLevelPlaceholderResolution2
  {
    /// <summary>
    /// Each entry maps a placeholder name to name, version, company and default namespace, in that
    /// tuple order; lookups are case-sensitive.
    /// </summary>
    private readonly Dictionary<string, Tuple<string, string, string, string>> s_dictResolutions = new Dictionary<string, Tuple<string, string, string, string>>
    {
        // Placeholder --> Tuple[ Name, VisVersion, Company, DefaultNamespace ]
        { "TextListUtils", new Tuple<string, string, string, string>("TextListUtils", "4.6.0.0", "System", "TextListUtils") }
    };
    #region ISecondLevelPlaceholderResolution2 Members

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
        stResolutionInfo = string.Format(Strings.LibResolutionByVisuSupport, GetType().Assembly.GetName().Version);
        return info.Item1 + ", " + info.Item2 + " (" + info.Item3 + ")";
      }

      return null;
    }

    #endregion

    #region ISecondLevelPlaceholderResolution Members

    public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
    {
      string stResolutionInfo;
      return ResolvePlaceholder(tarset, typeGuidFirstLevelResolver, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out stResolutionInfo);
    }

    #endregion
  }
}

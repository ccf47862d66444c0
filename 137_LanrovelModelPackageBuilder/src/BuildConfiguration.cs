/*
 * Holds a default package name and display-nodes text, plus per-culture overrides kept in two
 * private dictionaries keyed by CultureInfo. Setting a culture again overwrites its earlier entry.
 * Getters return null for cultures with no entry. The culture lists enumerate only cultures that
 * have been set.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.Model.PackageBuilder
{
    public class BuildConfiguration
    {
        public string PackageName { get; set; }
        public void SetLocalizedPackageName(CultureInfo culture, string packageName)
        {
            packageNames[culture] = packageName;
        }
        public IEnumerable<CultureInfo> PackageCultures => packageNames.Keys;
        public string GetLocalizedPackageName(CultureInfo culture)
        {
            // There is no fallback to PackageName here, so callers must apply the default
            // themselves when this returns null.
            return packageNames.ContainsKey(culture) ? packageNames[culture] : null;
        }
        public string DisplayNodes { get; set; }
        public void SetLocalizedDisplayNodes(CultureInfo culture, string displayNodes)
        {
            displayNodesText[culture] = displayNodes;
        }
        public IEnumerable<CultureInfo> DisplayNodesCultures => displayNodesText.Keys;
        public string GetLocalizedDisplayNodes(CultureInfo culture)
        {
            return displayNodesText.ContainsKey(culture) ? displayNodesText[culture] : null;
        }

        private readonly Dictionary<CultureInfo, string> packageNames = new Dictionary<CultureInfo, string>();
        private readonly Dictionary<CultureInfo, string> displayNodesText = new Dictionary<CultureInfo, string>();
    }
}

/*
 * Holds a package name and display-nodes text, each with optional per-culture overrides kept in a
 * private dictionary keyed by CultureInfo. Setting a culture again replaces its earlier value.
 * Getters return null for cultures never set, and the culture properties expose the dictionary
 * keys directly.
 */
namespace Lanrovel.Engineering.PackageBuilder.Contracts.Model
{
    using System.Collections.Generic;
    using System.Globalization;

    public class BuildConfiguration
    {
        public string PackageName { get; set; }
        private readonly Dictionary<CultureInfo, string> packageNames = new Dictionary<CultureInfo, string>();

        public void SetLocalizedPackageName(CultureInfo culture, string packageName)
        {
            // The indexer adds or overwrites, so setting a culture twice keeps only the last name.
            this.packageNames[culture] = packageName;
        }
        public IEnumerable<CultureInfo> PackageCultures => this.packageNames.Keys;
        public string GetLocalizedPackageName(CultureInfo culture)
        {
            // An unset culture yields null here, not the PackageName value.
            return this.packageNames.ContainsKey(culture)
                ? this.packageNames[culture]
                : null;
        }




        public string DisplayNodes { get; set; }
        private readonly Dictionary<CultureInfo, string> displayNodesText = new Dictionary<CultureInfo, string>();

        public void SetLocalizedDisplayNodes(CultureInfo culture, string displayNodes)
        {
            this.displayNodesText[culture] = displayNodes;
        }
        public IEnumerable<CultureInfo> DisplayNodesCultures => this.displayNodesText.Keys;
        public string GetLocalizedDisplayNodes(CultureInfo culture)
        {
            return this.displayNodesText.ContainsKey(culture)
                ? this.displayNodesText[culture]
                : null;
        }
    }

}

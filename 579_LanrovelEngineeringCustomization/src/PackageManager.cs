/*
 * Adds package-server, license and feature settings to the base program data from the
 * PackageManager element, reading each value anew on every access. Missing or unparsable booleans
 * fall back to per-property defaults.
 */
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Linq;

    internal class PackageManager : Program, IPackageManager
    {
        #region construction

        public PackageManager(XElement programElement, DirectoryInfo customizationDirectory)
            : base(programElement, customizationDirectory)
        {
        }
        #endregion

        #region IPackageManager members

        /// <summary>
        /// Null when there is no PackageServerAddress element.
        /// </summary>
        public string PackageServerAddress => ProgramElement.Element("PackageServerAddress")?.Value;

        public bool IsServerAddressEditable
        {
            get
            {
                // Editable unless PackageServerAddress has an IsEditable attribute that parses to
                // false. A missing element, a missing attribute or bad text all give true.
                var element = ProgramElement.Element("PackageServerAddress");
                if (element != null)
                {
                    var attribute = element.Attribute("IsEditable");
                    if (attribute != null)
                    {
                        bool isEditable;
                        if (bool.TryParse(attribute.Value, out isEditable))
                        {
                            return isEditable;
                        }
                    }
                }

                return true;
            }
        }

        public IEnumerable<PackageManagerFeature> DisabledFeatures
        {
            get
            {
                var disabledFeatures = new List<PackageManagerFeature>();
                var disabledFeaturesRootNode = ProgramElement.Element("DisabledFeatures");
                if (disabledFeaturesRootNode == null)
                {
                    return disabledFeatures;
                }

                foreach (var disabledFeatureNode in disabledFeaturesRootNode.Elements("Feature"))
                {
                    PackageManagerFeature feature;
                    // Feature text that TryParse rejects is skipped without error, and duplicates
                    // are kept.
                    if (PackageManagerFeature.TryParse(disabledFeatureNode.Value, out feature))
                    {
                        disabledFeatures.Add(feature);
                    }
                }

                return disabledFeatures;
            }
        }

        public bool ShowToolsState
        {
            get
            {
                var toolsStateEnabledNode = ProgramElement.Element("ShowToolsState");
                bool showToolsState;
                // bool.TryParse returns false for null, so a missing ShowToolsState element gives
                // the default of true.
                if (bool.TryParse(toolsStateEnabledNode?.Value, out showToolsState))
                {
                    return showToolsState;
                }

                return true;
            }
        }

        /// <summary>
        /// Reporting is switched on by the mere presence of LicenseInformationServer, even if its
        /// address text is empty.
        /// </summary>
        public bool SendLicenseReport => ProgramElement.Element("LicenseInformationServer") != null;

        public string LicenseInformationServerAddress
            => ProgramElement.Element("LicenseInformationServer")?.Value;

        public bool UseOnlyCompanySpecificPackages
        {
            get
            {
                var xmlElement = ProgramElement.Element("CompanySpecificPackages");
                bool useOnly;
                // Defaults to false, so company-specific filtering applies only when
                // CompanySpecificPackages parses to true.
                if (bool.TryParse(xmlElement?.Value, out useOnly))
                {
                    return useOnly;
                }

                return false;
            }
        }
        #endregion
    }
}

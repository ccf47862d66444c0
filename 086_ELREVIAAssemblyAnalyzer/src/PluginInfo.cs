/*
 * Holds settable plugin settings: a Guid, key and flags, a nullable layer and license protection
 * lists; only one derived check adds logic.
 */
using System;

namespace ELREVIA.AssemblyAnalyzer
{
    internal class PluginInfo
    {
        public Guid Guid { get; set; }
        public string Key { get; set; }
        public string[] KeyFlags { get; set; }
        public int? APLayer { get; set; }
        public string[] LicenseProtection { get; set; }
        public string[] AlternateLicenseProtection { get; set; }
        public string AlternativeLicenseInformationTextName { get; set; }
        public string AlternativeLicenseInformationTextIdenifier { get; set; }

        /// <summary>
        /// True only when both name and identifier are non-null and non-empty; either one missing
        /// makes it false.
        /// </summary>
        public bool HasAlternativeLicenseInformationText
        {
            get
            {
                return !string.IsNullOrEmpty(AlternativeLicenseInformationTextName)
                    && !string.IsNullOrEmpty(AlternativeLicenseInformationTextIdenifier);
            }
        }
    }
}

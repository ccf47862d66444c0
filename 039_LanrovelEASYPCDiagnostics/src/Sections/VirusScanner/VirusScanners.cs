/*
 * Holds the display name and version text of one antivirus product, read from WMI and the registry
 * or from a saved report; Version may be null or the fallback dash.
 */
using System;

namespace Lanrovel.EASYPCDiagnostics.Sections.VirusScanner
{
    public  class VirusScanners
    {
        private string nameField;
        private string versionField;

        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        public string Version
        {
            get
            {
                return versionField;
            }
            set
            {
                versionField = value;
            }
        }
    }
}

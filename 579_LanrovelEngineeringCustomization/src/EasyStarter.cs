/*
 * Describes the main program from the Main element, adding communication, settings, offline
 * package rules and feature switches to the base program data. The constructor reads
 * Communication, Settings and OfflinePackageNames once. The boolean switches re-read their
 * elements on every access. Each switch parses its element with bool.TryParse and falls back to
 * its own default when the element is missing or is not a valid boolean.
 */
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using System.Xml.XPath;

    internal class EasyStarter : Program, IEasyStarter
    {
        #region fields

        /// <summary>
        /// Entries are regular expression patterns, not literal names; empty entries are dropped
        /// when they are read.
        /// </summary>
        private readonly List<string> offlinePackageNames = new List<string>();
        #endregion

        #region construction

        internal EasyStarter(XElement programElement, DirectoryInfo customizationDirectory)
            : base(programElement, customizationDirectory)
        {
            // Communication and SettingsCustomization both accept a null element, so a missing
            // section gives empty lists or default switch values.
            Communication = new Communication(programElement.Element("Communication"));
            SettingsCustomization = new SettingsCustomization(programElement.Element("Settings"));
            InitializeOfflinePackageNames(programElement.Element("OfflinePackageNames"));
        }
        #endregion

        #region IEasyStarter members

        public string ReportHeaderImageFileName => ProgramElement.Element("ReportHeaderFileName")?.Value;

        /// <summary>
        /// Loads the file named by ReportHeaderFileName from the customization directory. Returns
        /// null when the name is unset or the file is missing or unreadable.
        /// </summary>
        public Image ReportHeaderImage => GetImage(ReportHeaderImageFileName);

        public bool IsOfflinePackage(string packageName)
        {
            foreach (var offlinePackageName in offlinePackageNames)
            {
                // Patterns are unanchored, so "Foo" matches "MyFooPack", and one matching pattern
                // is enough. A pattern that is not valid regex syntax throws ArgumentException
                // here.
                var regularExpression = new Regex(offlinePackageName);
                if (regularExpression.IsMatch(packageName))
                {
                    return true;
                }
            }

            return false;
        }

        public ICommunication Communication { get; }

        /// <summary>
        /// Only the presence of ExportFormats/CSV/ReduceHeader counts; its content is ignored.
        /// </summary>
        public bool UseReducedReportHeaders => ProgramElement.XPathSelectElement("ExportFormats/CSV/ReduceHeader") != null;

        public bool HelpAsPdf
        {
            get
            {
                // bool.TryParse accepts "true" or "false" in any letter case. Anything else, or a
                // missing element, gives this property's default of false.
                string strValue = this.ProgramElement.Element("HelpAsPdf")?.Value;
                bool result;
                if (strValue != null && bool.TryParse(strValue, out result))
                {
                    return result;
                }

                return false;
            }
        }

        public bool ShowSystemBusConfiguration
        {
            get
            {
                // Defaults to true, so the system bus configuration is shown unless explicitly set
                // to false.
                string strValue = this.ProgramElement.Element("ShowSystemBusConfiguration")?.Value;
                bool result;
                if (strValue != null && bool.TryParse(strValue, out result))
                {
                    return result;
                }

                return true;
            }
        }

        public ISettingsCustomization SettingsCustomization { get; private set; }

        public bool IsDcdImportSupported
        {
            get
            {
                // Defaults to false, like HelpAsPdf.
                string strValue = this.ProgramElement.Element("DcdImportSupported")?.Value;
                bool result;
                if (strValue != null && bool.TryParse(strValue, out result))
                {
                    return result;
                }

                return false;
            }
        }

        public bool MotorSelectionEnabled
        {
            get
            {
                // Defaults to true, so motor selection stays enabled unless the value parses to
                // false.
                string strValue = this.ProgramElement.Element("MotorSelectionEnabled")?.Value;
                bool result;
                if (strValue != null && bool.TryParse(strValue, out result))
                {
                    return result;
                }

                return true;
            }
        }

        public bool ProductInfoEnabled
        {
            get
            {
                // Defaults to true, like MotorSelectionEnabled.
                string strValue = this.ProgramElement.Element("ProductInfoEnabled")?.Value;
                bool result;
                if (strValue != null && bool.TryParse(strValue, out result))
                {
                    return result;
                }

                return true;
            }
        }

        /// <summary>
        /// Not read from the XML; it stays null until a caller assigns it.
        /// </summary>
        public Icon Icon { get; set; }
        #endregion

        #region private

        private void InitializeOfflinePackageNames(XElement packageNamesElement)
        {
            offlinePackageNames.Clear();
            if (packageNamesElement == null)
            {
                return;
            }

            foreach (var packageNameElement in packageNamesElement.Elements("PackageName"))
            {
                var packageName = packageNameElement.Value;
                if (!string.IsNullOrEmpty(packageName))
                {
                    offlinePackageNames.Add(packageName);
                }
            }
        }
        #endregion
    }
}

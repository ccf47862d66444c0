/*
 * Gathers license details into a report section in three steps. First it reads the install date,
 * user and company from the registry. Next it asks the ILicenseManager service for the license
 * level, the license type and test-license data. Last it builds XML from the properties. Each of
 * the first two steps has its own try, so a failure in one still lets the other run, and the XML
 * is written either way. LoadSectionData fills the same properties back from a saved report for
 * RegisteredEASYLicenseControl.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.Engineering;
using Lanrovel.Engineering.EasyLicense.Contracts.Services;

using Microsoft.Win32;

using Lanrovel.EASYPCDiagnostics.Properties;

namespace Lanrovel.EASYPCDiagnostics.Sections.RegisteredEASYLicense
{
    [Export(typeof(SectionBase))]
    public class RegisteredEASYLicenseSection : SectionBase
    {
        #region Constants
        private const string RegisteredEASYLicenseRegistry = @"Lanrovel\Licenses";
        /// <summary>
        /// Root element name, used both when writing this section and when looking it up in the
        /// report.
        /// </summary>
        private const string SectionName = "RegisteredEASYLicense";
        private const string LicenseLevelElement = "LicenseLevel";
        private const string LicenseTypeElement = "LicenseType";
        private const string TestLicenseRemainingDaysElement = "TestLicenseRemainingDays";
        private const string InstallationDateElement = "InstallationDate";
        private const string InstallationDateTestLicenseElement = "InstallationDateTestLicense";
        private const string UserNameElement = "UserName";
        private const string CompanyNameElement = "CompanyName";
        #endregion

        #region Properties
        public string LicenseLevel { get; set; }

        public string LicenseType { get; set; }

        public string InstallationDate { get; set; }

        public string InstallationDateTestLicense { get; set; }

        public string UserName { get; set; }

        public string CompanyName { get; set; }

        public string TestLicenseRemainingDays { get; set; }

        #endregion

        #region Overrides

        public override string DisplayName => Resources.RegisteredEASYLicense;

        public override int Index => 20;

        public override string ReportSectionName => SectionName;

        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {

            try
            {
                setProgressAction(0, "");

                // The "-" defaults are set first, so any value that the registry or the license
                // service fails to supply still appears as "-" in the report.
                InstallationDate = "-";
                InstallationDateTestLicense = "-";
                UserName = "-";
                CompanyName = "-";

                LicenseType = "-";
                LicenseLevel = "-";

                string registrySoftwarePath = string.Format(CultureInfo.InvariantCulture, @"Software\{0}", RegisteredEASYLicenseRegistry);
                // Looks under the native HKLM Software path first, then falls back to Wow6432Node,
                // where 32-bit software on 64-bit Windows keeps its keys.
                RegistryKey applicationRegistryKey = Registry.LocalMachine.OpenSubKey(registrySoftwarePath);

                if (applicationRegistryKey == null)
                {
                    registrySoftwarePath = string.Format(CultureInfo.InvariantCulture, @"Software\Wow6432Node\{0}", RegisteredEASYLicenseRegistry);
                    applicationRegistryKey = Registry.LocalMachine.OpenSubKey(registrySoftwarePath);
                }

                if (applicationRegistryKey != null)
                {
                    // A null read keeps the "-" default instead of storing null.
                    InstallationDate = EasyPCDiagnosticUtility.ReadRegistryKeyValues(applicationRegistryKey, "InstallDate") ?? InstallationDate;
                    UserName = EasyPCDiagnosticUtility.ReadRegistryKeyValues(applicationRegistryKey, UserNameElement) ?? UserName;
                    CompanyName = EasyPCDiagnosticUtility.ReadRegistryKeyValues(applicationRegistryKey, CompanyNameElement) ?? CompanyName;
                }
                setProgressAction(50, "");
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }

            try
            {
                var licenseService = SystemManager.GetService<ILicenseManager>();
                var license = licenseService.ReadLicense();

                // If the service throws before these assignments, LicenseLevel and LicenseType
                // keep "-" from the first step.
                LicenseLevel = licenseService.GetLicenseLevelName(license.LicenseLevel).ToString();
                LicenseType = licenseService.GetLicenseTypeName(license);

                if (string.IsNullOrEmpty(LicenseLevel))
                {
                    LicenseLevel = "-";
                }
                if (string.IsNullOrEmpty(LicenseType))
                {
                    LicenseType = "-";
                }

                // Reset to empty, so the remaining-days element is left out unless a test license
                // is found. Without one, InstallationDateTestLicense also stays "-".
                TestLicenseRemainingDays = "";

                var testLicense = licenseService.ReadTestLicense();
                if (testLicense != null)
                {
                    TestLicenseRemainingDays = licenseService.GetRemainingTestDays(testLicense).ToString(CultureInfo.InvariantCulture);
                    InstallationDateTestLicense = testLicense.InstallationDate.ToString(CultureSettings.InvariantSettings);
                }

                setProgressAction(100, "");
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }

            var xmlDocument = new XmlDocument();
            var xmlElement = xmlDocument.CreateElement(SectionName);
            AppendElement(xmlElement, LicenseLevelElement, LicenseLevel);
            AppendElement(xmlElement, LicenseTypeElement, LicenseType);
            // Only this element is optional. All the others are written even when they still hold
            // their defaults.
            if(!string.IsNullOrEmpty(TestLicenseRemainingDays))
            {
                AppendElement(xmlElement, TestLicenseRemainingDaysElement, TestLicenseRemainingDays);
            }
            AppendElement(xmlElement, InstallationDateElement, InstallationDate);
            AppendElement(xmlElement, InstallationDateTestLicenseElement, InstallationDateTestLicense);
            AppendElement(xmlElement, UserNameElement, UserName);
            AppendElement(xmlElement, CompanyNameElement, CompanyName);

            DiagnosticsReport.AddSectionData(xmlElement);
        }

        /// <summary>
        /// Every property is reset to empty first, so a report without this section leaves the
        /// fields empty rather than "-".
        /// </summary>
        public override void LoadSectionData()
        {
            LicenseLevel = string.Empty;
            LicenseType = string.Empty;
            TestLicenseRemainingDays = string.Empty;
            InstallationDate = string.Empty;
            InstallationDateTestLicense = string.Empty;
            UserName = string.Empty;
            CompanyName = string.Empty;

            var element = DiagnosticsReport.GetSectionData(SectionName);

            if (element != null)
            {
                LicenseLevel = GetValue(element, LicenseLevelElement);

                LicenseType = GetValue(element, LicenseTypeElement);

                TestLicenseRemainingDays = GetValue(element, TestLicenseRemainingDaysElement);

                InstallationDate = GetValue(element, InstallationDateElement);
                
                InstallationDateTestLicense = GetValue(element, InstallationDateTestLicenseElement);

                UserName = GetValue(element, UserNameElement);

                CompanyName = GetValue(element, CompanyNameElement);
            }
        }

        /// <summary>
        /// Each read creates a new control over this section's current property values.
        /// </summary>
        public override Control SectionControl => new RegisteredEASYLicenseControl(this);

        #endregion

    }
}

/*
 * Supplies the Lanrovel branding through ICustomization and ICustomization2: company name, product
 * titles, data folders, registry access, theme, legal notes and text placeholders. The constructor
 * creates the folder, starter and registry objects once, and they are shared for the object's
 * lifetime; the other members are either fixed values or build a new object on each read. The two
 * Replace methods insert fixed strings, so their product names must stay in step with the Program
 * and PackageManager titles.
 */
using Lanrovel.Engineering.Customization.Contracts.Model;
using Lanrovel.Engineering.Customization.Contracts.Services;

namespace Lanrovel.Engineering.Customization.Lanrovel
{
    /// <summary>
    /// Supplies Lanrovel branding; each call to LegalNotes, Theme, SafetyParameterList and
    /// Customers builds a new instance.
    /// </summary>
    public class Customization : ICustomization, ICustomization2
    {
        /// <summary>
        /// The title names the per-application data folder beneath the Lanrovel folder.
        /// </summary>
        public Customization(string title)
        {
            CustomizedFolder = new CustomizedFolder(title);
            EasyStarter = new EasyStarter();
            Registry = new Registry();
        }

        public string CompanyName => "Lanrovel";

        public string CompanyNameKey => "Lanrovel";

        public string PresetLanguage => null;

        public ILegalNotes LegalNotes => new LegalNotes();

        public ITheme Theme => new LanrovelTheme();

        public IEasyStarter EasyStarter { get; }

        public ISafetyParameterList SafetyParameterList => new LanrovelSafetyParameterList();

        /// <summary>
        /// These titles repeat the strings that ReplaceProductNames inserts for {APP_LOAD},
        /// {FIRM_LOAD} and {PAC_MAN}, so changing only one side makes them differ.
        /// </summary>
        public IProgram ApplicationLoader { get; } = new Program("Easy Starter (Application Loader)");

        public IProgram FirmwareLoader { get; } = new Program("Easy Starter (Firmware Loader)");

        public IPackageManager PackageManager { get; } = new PackageManager("EASY Package Manager");

        public IPackageRepository PackageRepository => null;

        /// <summary>
        /// Machine-wide package folder, CommonApplicationData\Lanrovel, with the additional
        /// folder of the package repository when one is given.
        /// </summary>
        public System.IO.DirectoryInfo GetPackageRepositoryDirectory()
        {
            var packageRepositoryPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), CompanyName);
            // PackageRepository is null here, so the null-conditional read yields null and the
            // path stays CommonApplicationData\Lanrovel, for example C:\ProgramData\Lanrovel.
            if (PackageRepository?.AdditionalFolderName != null)
                packageRepositoryPath = System.IO.Path.Combine(packageRepositoryPath, PackageRepository.AdditionalFolderName);

            return new System.IO.DirectoryInfo(packageRepositoryPath);
        }

        /// <summary>
        /// Callers get an empty list they can change without affecting later reads.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ICustomer> Customers => new System.Collections.Generic.List<ICustomer>();

        public IRegistry Registry { get; }

        public ICustomizedFolder CustomizedFolder { get; }

        public string ReplaceProductNames(string text)
        {
            // Null or empty text comes back unchanged. Otherwise every occurrence of each
            // placeholder is replaced, so "Start {EASY_STARTER}" becomes "Start Easy Starter". The
            // inserted names contain no braces, so a replacement cannot create a new placeholder.
            if (string.IsNullOrEmpty(text))
                return text;

            return text
                .Replace("{EASY_STARTER}", "Easy Starter")
                .Replace("{PAC_MAN}", "EASY Package Manager")
                .Replace("{APP_LOAD}", "Easy Starter (Application Loader)")
                .Replace("{FIRM_LOAD}", "Easy Starter (Firmware Loader)");
        }

        public string ReplaceCompanyName(string text)
        {
            // CompanyName is a fixed non-empty string, so only null or empty text returns early.
            // For example, "{OEM_COMPANY} tools" becomes "Lanrovel tools".
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(CompanyName))
                return text;

            return text.Replace("{OEM_COMPANY}", CompanyName);
        }

        public ISecurity Security { get; }
    }
}

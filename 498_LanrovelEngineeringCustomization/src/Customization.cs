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

        /// <summary>
        /// Null leaves the language choice to the host instead of forcing one.
        /// </summary>
        public string PresetLanguage => null;

        public ILegalNotes LegalNotes => new LegalNotes();

        public ITheme Theme => new LanrovelTheme();

        public IEasyStarter EasyStarter { get; }

        public ISafetyParameterList SafetyParameterList => new LanrovelSafetyParameterList();

        public IPackageRepository PackageRepository => null;

        public System.Collections.Generic.IEnumerable<ICustomer> Customers => new System.Collections.Generic.List<ICustomer>();

        public IRegistry Registry { get; }

        public ICustomizedFolder CustomizedFolder { get; }

        /// <summary>
        /// Replacements run in sequence, so a replacement text that contained a later placeholder
        /// would be substituted too.
        /// </summary>
        public string ReplaceProductNames(string text)
        {
            // Null and empty input are returned unchanged, so callers get back exactly what they
            // passed.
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
            // Without a company name the placeholder is left in place rather than replaced by an
            // empty string.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(CompanyName))
                return text;

            return text.Replace("{OEM_COMPANY}", CompanyName);
        }

        /// <summary>
        /// Never assigned here, so this stays null.
        /// </summary>
        public ISecurity Security { get; }
    }
}

/*
 * Supplies the setup UI's texts. Short strings are looked up in the localisation table for the
 * current UI culture on every access. Four of them use the property name as the key, and
 * WelcomeMessageShort uses its own key. The three longer texts, namely the license terms, welcome
 * message and conclusion, are read from text files through WiXTextFileReader on first use and then
 * cached.
 */
using System;
using System.Globalization;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    public class WiXMessageRepository : IMessageRepository
    {
        private const string ConclusionFileName = "conclusion.txt";
        private const string TermsFileName = "lic.txt";
        private const string WelcomeFileName = "welcome.txt";
        private readonly Lazy<string> goodByeMessage;
        private readonly Lazy<string> licenseTerms;
        private readonly Lazy<string> welcomeMessage;
        private readonly IWxlTranslations wxlReader;

        public WiXMessageRepository(IWxlTranslations wxlReader)
        {
            this.wxlReader = wxlReader;
            // Each Lazy runs its file read once on first access and returns the cached text
            // afterwards. By contrast, the table lookups below run again on every get.
            this.licenseTerms = new Lazy<string>(() => WiXMessageRepository.ReadFile(WiXMessageRepository.TermsFileName));
            this.welcomeMessage = new Lazy<string>(() => WiXMessageRepository.ReadFile(WiXMessageRepository.WelcomeFileName));
            this.goodByeMessage = new Lazy<string>(() => WiXMessageRepository.ReadFile(WiXMessageRepository.ConclusionFileName));
        }

        /// <summary>
        /// nameof ties the lookup key to the property name, so renaming the property changes the
        /// key it reads.
        /// </summary>
        public string ForbiddenProcessMessage => this.wxlReader[CultureInfo.CurrentUICulture][nameof(this.ForbiddenProcessMessage)];

        public string GoodByeMessage => this.goodByeMessage.Value;

        public string LicenseAgreementUrl => this.wxlReader[CultureInfo.CurrentUICulture][nameof(this.LicenseAgreementUrl)];

        public string LicenseTerms => this.licenseTerms.Value;

        public string PrivacyLinkUrl => this.wxlReader[CultureInfo.CurrentUICulture][nameof(this.PrivacyLinkUrl)];

        public string ProductTitle => this.wxlReader[CultureInfo.CurrentUICulture][nameof(this.ProductTitle)];
        public string WelcomeMessage => this.welcomeMessage.Value;

        /// <summary>
        /// Unlike its neighbours, this key differs from the property name.
        /// </summary>
        public string WelcomeMessageShort => this.wxlReader[CultureInfo.CurrentUICulture]["PageMessageWelcome"];

        private static string ReadFile(string file)
        {
            var reader = new WiXTextFileReader(file);
            return reader.ReadTranslatedText();
        }
    }
}

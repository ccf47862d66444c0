/*
 * Supplies the installer's user-facing texts from two sources. Short strings are looked up by key
 * in the WXL translations for the current UI culture, again on every property read. The longer
 * welcome, license and conclusion texts are read from text files through WiXTextFileReader. Those
 * file texts are wrapped in Lazy, so each file is read at most once, on first access, and that
 * result is reused even if the UI culture changes later.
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

            licenseTerms = new Lazy<string>(() => ReadFile(TermsFileName));

            welcomeMessage = new Lazy<string>(() => ReadFile(WelcomeFileName));

            goodByeMessage = new Lazy<string>(() => ReadFile(ConclusionFileName));
        }

        /// <summary>
        /// Keyed strings read CurrentUICulture on each access, so a culture switch takes effect
        /// immediately for them, unlike the cached file texts.
        /// </summary>
        public string ForbiddenProcessMessage => wxlReader[CultureInfo.CurrentUICulture]["ForbiddenProcessMessage"];

        public string GoodByeMessage => goodByeMessage.Value;

        public string LicenseAgreementUrl => wxlReader[CultureInfo.CurrentUICulture]["LicenseAgreementUrl"];

        public string LicenseTerms => licenseTerms.Value;

        public string PrivacyLinkUrl => wxlReader[CultureInfo.CurrentUICulture]["PrivacyLinkUrl"];

        public string ProductTitle => wxlReader[CultureInfo.CurrentUICulture]["ProductTitle"];

        public string WelcomeMessage => welcomeMessage.Value;

        public string WelcomeMessageShort => wxlReader[CultureInfo.CurrentUICulture]["PageMessageWelcome"];

        /// <summary>
        /// Only the bare file name is passed; how the file is located and translated is left to
        /// WiXTextFileReader.
        /// </summary>
        private static string ReadFile(string file)
        {
            var localFileReader = new WiXTextFileReader(file);

            return localFileReader.ReadTranslatedText();
        }
    }
}

/*
 * A text item whose Title is looked up on every read, using textKey in the translation table for
 * the current UI culture. A change of culture therefore shows on the next read. Id is only an
 * identifier and is not used as the lookup key.
 */
namespace Lanrovel.Setup.Frame.Engine.Model
{
    using System.Globalization;
    using Contracts;
    using Controller.WiX.Readers;

    public class Translation : ITranslation
    {
        private readonly string textKey;
        private readonly IWxlTranslations translations;

        public Translation(IWxlTranslations translations, string id, string textKey)
        {
            this.translations = translations;
            this.textKey = textKey;
            this.Id = id;
        }

        public string Id { get; }

        public string Title => this.translations[CultureInfo.CurrentUICulture][this.textKey];
    }
}

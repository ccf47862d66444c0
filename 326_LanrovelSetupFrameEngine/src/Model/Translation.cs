/*
 * Resolves display text on demand. It keeps a WXL translations source and a key, and Title looks
 * the key up for the current UI culture on every read, so the text follows culture changes. Id is
 * fixed at construction.
 */
using System.Globalization;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers;

namespace Lanrovel.Setup.Frame.Engine.Model
{
    public class Translation : ITranslation
    {
        private readonly string textKey;
        private readonly IWxlTranslations translations;

        public Translation(IWxlTranslations translations, string id, string textKey)
        {
            this.translations = translations;
            this.textKey = textKey;
            Id = id;
        }

        public string Id { get; }

        public string Title => translations[CultureInfo.CurrentUICulture][textKey];
    }
}

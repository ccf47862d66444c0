/*
 * Holds the translations for one culture as a key-to-text map. The indexer returns null for an
 * unknown key instead of throwing. Append overwrites an existing key, so a later entry with the
 * same key wins.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers
{
    public class LocalisationContent : ILocalisationContent
    {
        private readonly Dictionary<string, string> text;

        public LocalisationContent(CultureInfo culture)
        {
            Culture = culture;
            text = new Dictionary<string, string>();
        }

        public CultureInfo Culture { get; }

        public string this[string key] => text.ContainsKey(key) ? text[key] : null;

        public void Append(string key, string translation)
        {
            if (text.ContainsKey(key))
                text[key] = translation;
            else
                text.Add(key, translation);
        }
    } // class
}

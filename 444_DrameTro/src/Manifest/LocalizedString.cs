/*
 * Pairs a culture with its text; the culture is fixed at construction, while the text stays
 * writable afterwards.
 */
using System.Globalization;

namespace DrameTro.Manifest
{
    public class LocalizedString
    {
        public LocalizedString(CultureInfo culture, string text)
        {
            Culture = culture;
            Text = text;
        }

        public CultureInfo Culture { get; private set;}

        public string Text { get; set; }
    }
}

/*
 * Pairs one culture with its text. The culture is fixed, but the text can be changed later.
 */
using System.Globalization;

namespace Lanrovel.Engineering.Lpk.Manifest
{
    public class LocalizedString
    {
        public LocalizedString(CultureInfo culture, string text)
        {
            Culture = culture;
            Text = text;
        }

        public CultureInfo Culture { get; private set; }

        public string Text { get; set; }
    }
}

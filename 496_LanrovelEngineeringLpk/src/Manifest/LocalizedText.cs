/*
 * Keeps a neutral text plus at most one translation per culture, and falls back to the neutral
 * text when a culture has none. It converts both to and from repeated XML elements that differ
 * only by a Lang attribute. ReadFromXml replaces all state first, so writing and then reading
 * gives back the same texts, apart from elements that reading skips.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Lanrovel.Engineering.Lpk.Manifest
{
    public class LocalizedText
    {
        protected const string LanguageAttribute = "Lang";

        /// <summary>
        /// Keyed by CultureInfo, which compares by culture, so "de-DE" and "de" are separate
        /// entries and neither falls back to the other.
        /// </summary>
        private readonly Dictionary<CultureInfo, LocalizedString> localizedTexts = new Dictionary<CultureInfo, LocalizedString>();

        public LocalizedText()
        {
            Text = string.Empty;
        }

        public LocalizedText(LocalizedText localizedText)
        {
            if (localizedText == null)
            {
                throw new System.ArgumentNullException(nameof(localizedText));
            }

            Text = localizedText.Text;
            // The dictionary is copied but its LocalizedString values are shared. Changing a
            // value's Text through LocalizedTexts on either object therefore shows in both.
            localizedTexts = new Dictionary<CultureInfo, LocalizedString>(localizedText.localizedTexts);
        }

        public string Text { get; set; }

        public IEnumerable<CultureInfo> Cultures => localizedTexts.Keys;

        public void SetLocalizedText(CultureInfo culture, string text)
        {
            // The entry is replaced rather than changed in place, so instances shared with a copy
            // keep their old text.
            localizedTexts[culture] = new LocalizedString(culture, text);
        }

        public bool HasLocalizedText(CultureInfo culture)
        {
            return localizedTexts.ContainsKey(culture);
        }

        public string GetLocalizedText(CultureInfo culture)
        {
            if (culture == null)
            {
                throw new System.ArgumentNullException(nameof(culture));
            }

            if (localizedTexts.TryGetValue(culture, out LocalizedString localizedString))
            {
                return localizedString.Text;
            }

            // A culture without its own entry gets the neutral text. For example, asking for fr-FR
            // when only de-DE is stored returns Text.
            return Text;
        }

        public ReadOnlyCollection<LocalizedString> LocalizedTexts => new ReadOnlyCollection<LocalizedString>(localizedTexts.Values.ToList());

        public void ClearLocalizations()
        {
            localizedTexts.Clear();
        }

        internal void WriteToXml(XmlDocument doc, XmlElement parent, string elementName)
        {
            if (doc == null || parent == null)
            {
                return;
            }

            // An empty neutral text writes no element without Lang, and ReadFromXml reads that
            // back as the same empty string.
            if (!string.IsNullOrEmpty(Text))
            {
                var node = doc.CreateElement(elementName);
                parent.AppendChild(node);
                node.InnerText = Text;
            }

            foreach (var localizedText in LocalizedTexts)
            {
                var node = doc.CreateElement(elementName);
                parent.AppendChild(node);
                node.SetAttribute(LanguageAttribute, localizedText.Culture.Name);
                node.InnerText = localizedText.Text;
            }
        }

        internal void ReadFromXml(XmlElement parent, string elementName)
        {
            localizedTexts.Clear();
            Text = string.Empty;

            if (parent == null)
            {
                return;
            }

            var localizations = parent.SelectNodes(elementName);
            if (localizations == null || localizations.Count == 0)
            {
                return;
            }

            foreach (var item in localizations)
            {
                if (item is XmlElement description)
                {
                    try
                    {
                        var culture = description.GetAttribute(LanguageAttribute);
                        if (string.IsNullOrEmpty(culture))
                        {
                            // When several elements have no Lang, the last one's text is kept.
                            Text = description.InnerText;
                        }
                        else
                        {
                            // A Lang value that CultureInfo rejects throws, and the catch below
                            // skips that element. A repeated culture keeps the last text.
                            SetLocalizedText(new CultureInfo(culture), description.InnerText);
                        }
                    }
                    catch
                    {
                        // Ignore
                    }
                }
            }
        }

        public void RemoveLocalizedText(CultureInfo culture)
        {
            if (localizedTexts.ContainsKey(culture))
            {
                localizedTexts.Remove(culture);
            }
        }
    }
}

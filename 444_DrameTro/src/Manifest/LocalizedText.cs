/*
 * Holds one language-neutral text plus any number of per-culture variants, keyed by CultureInfo so
 * each culture has at most one entry. Lookups fall back to the neutral text when a culture has no
 * entry. The same shape is written to and read from XML as repeated sibling elements of one name:
 * an element without the Lang attribute carries the neutral text, and each element with it carries
 * one culture's text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace DrameTro.Manifest
{
    public class LocalizedText
    {
        protected const string LanguageAttribute = "Lang";

        private readonly Dictionary<CultureInfo, LocalizedString> localizedTexts = new Dictionary<CultureInfo, LocalizedString>();

        public LocalizedText()
        {
            Text = string.Empty;
        }

        public LocalizedText(LocalizedText localizedText)
        {
            if (localizedText == null) throw new ArgumentNullException("localizedText");

            Text = localizedText.Text;
            // Copies the dictionary itself, so later adds or removes on either object don't affect
            // the other; the LocalizedString entries are shared, so setting Text on one of them
            // shows in both.
            localizedTexts = new Dictionary<CultureInfo, LocalizedString>(localizedText.localizedTexts);
        }

        public string Text { get; set; }

        public IEnumerable<CultureInfo> Cultures { get { return localizedTexts.Keys; } }

        public void SetLocalizedText(CultureInfo culture, string text)
        {
            // Replaces any earlier entry for the same culture with a new LocalizedString rather
            // than changing the old one.
            localizedTexts[culture] = new LocalizedString(culture, text);
        }

        public bool HasLocalizedText(CultureInfo culture)
        {
            return localizedTexts.ContainsKey(culture);
        }

        public string GetLocalizedText(CultureInfo culture)
        {
            if (culture == null) throw new ArgumentNullException("culture");

            LocalizedString localizedString;
            if (localizedTexts.TryGetValue(culture, out localizedString))
            {
                return localizedString.Text;
            }

            // if no localized string is present return language neutral text
            return Text;
        }

        public ReadOnlyCollection<LocalizedString> LocalizedTexts
        {
            get
            {
                // Builds a new snapshot list on each call, so it doesn't follow later changes;
                // order is the dictionary's enumeration order.
                return new ReadOnlyCollection<LocalizedString>(localizedTexts.Values.ToList());
            }
        }

        public void ClearLocalizations()
        {
            localizedTexts.Clear();
        }

        /// <summary>
        /// Appends elements to parent and never removes existing ones; a null document or parent
        /// writes nothing. Example with elementName "Name": neutral "Motor" and de-DE "Motor DE"
        /// produce &lt;Name&gt;Motor&lt;/Name&gt; followed by &lt;Name Lang="de-DE"&gt;Motor
        /// DE&lt;/Name&gt;.
        /// </summary>
        internal void WriteToXml(XmlDocument doc, XmlElement parent, string elementName)
        {
            if (doc == null || parent == null)
            {
                return;
            }

            // An empty neutral text gets no element, and ReadFromXml then leaves Text empty, so
            // the round trip still holds.
            if (!string.IsNullOrEmpty(Text))
            {
                XmlElement element = doc.CreateElement(elementName);
                parent.AppendChild(element);
                element.InnerText = Text;
            }

            foreach (LocalizedString localizedText in this.LocalizedTexts)
            {
                XmlElement element = doc.CreateElement(elementName);
                parent.AppendChild(element);
                element.SetAttribute(LanguageAttribute, localizedText.Culture.Name);
                element.InnerText = localizedText.Text;
            }
        }
        
        /// <summary>
        /// Clears state first, so a null parent or no matching children leaves an empty object
        /// rather than stale values. elementName is used as an XPath expression relative to parent.
        /// </summary>
        internal void ReadFromXml(XmlElement parent, string elementName)
        {
            localizedTexts.Clear();
            Text = string.Empty;

            if (parent == null)
            {
                return;
            }

            XmlNodeList nodeList = parent.SelectNodes(elementName);
            if (nodeList == null || nodeList.Count == 0)
            {
                return;
            }

            foreach (var node in nodeList)
            {
                var element = node as XmlElement;
                if (element != null)
                {
                    // A failure for one element, for example a Lang value that CultureInfo does
                    // not accept, skips only that element and reading goes on.
                    try
                    {
                        string lang = element.GetAttribute(LanguageAttribute);

                        if (string.IsNullOrEmpty(lang))
                        {
                            // If several elements lack Lang, the last one read wins.
                            Text = element.InnerText;
                        }
                        else
                        {
                            SetLocalizedText(new CultureInfo(lang), element.InnerText);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Removing a culture that has no entry does nothing.
        /// </summary>
        public void RemoveLocalizedText(CultureInfo culture)
        {
            if (localizedTexts.ContainsKey(culture))
            {
                localizedTexts.Remove(culture);
            }
        }
    }
}

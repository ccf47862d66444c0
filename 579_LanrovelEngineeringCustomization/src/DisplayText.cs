/*
 * Holds a language-neutral text plus per-language variants read from DisplayText child elements,
 * and picks one of them by language tag.
 */
namespace Lanrovel.Engineering.Customization
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    internal class DisplayText
    {
        #region fields

        /// <summary>
        /// Keys are stored lowercased, so "de-DE" and "de-de" share one entry and lookups ignore
        /// case.
        /// </summary>
        private readonly Dictionary<string, string> localizedTexts = new Dictionary<string, string>();
        #endregion

        #region properties

        public string NeutralDisplayText { get; internal set; }
        #endregion

        #region methods

        public void AddDisplayText(string lang, string text)
        {
            // A later text for the same language replaces an earlier one.
            localizedTexts[lang.ToLower()] = text;
        }

        public string GetDisplayText(string lang)
        {
            if (lang == null)
            {
                throw new ArgumentNullException("lang");
            }

            string result;
            // Only an exact tag match counts. "de-AT" does not fall back to "de" but to the
            // neutral text, which may be null.
            if (localizedTexts.TryGetValue(lang.ToLower(), out result))
            {
                return result;
            }

            return NeutralDisplayText;
        }
        #endregion

        #region static members

        public static DisplayText FromXml(XElement parentElement)
        {
            if (parentElement == null)
            {
                throw new ArgumentNullException("parentElement");
            }

            // Returns null, not an empty object, when there are no DisplayText children;
            // ConnectionInfo then falls back to its Id.
            if (parentElement.Element("DisplayText") == null)
            {
                return null;
            }

            var textInfo = new DisplayText();
            foreach (var displayTextElement in parentElement.Elements("DisplayText"))
            {
                var langAttribute = displayTextElement.Attribute("lang");
                if (langAttribute != null)
                {
                    textInfo.AddDisplayText(langAttribute.Value, displayTextElement.Value);
                }
                else
                {
                    // Elements without a lang attribute set the neutral text; if there are
                    // several, the last one wins.
                    textInfo.NeutralDisplayText = displayTextElement.Value;
                }
            }

            return textInfo;
        }
        #endregion
    }
}

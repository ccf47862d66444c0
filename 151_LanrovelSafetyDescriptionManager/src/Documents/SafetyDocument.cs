using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.ParameterGroups;

namespace Lanrovel.Safety.Documents
{
    /// <summary>
    /// The documents of one safety package: the main document and one resource document per
    /// language, through which the texts and images of the main document are localized.
    /// </summary>
    public class SafetyDocument
    {
        private const string AttributeLanguage = "Lang";

        private readonly IList<SafetyDocumentElement> resourceDocuments;

        public SafetyDocument(SafetyDocumentElement mainDocument, IEnumerable<SafetyDocumentElement> resourceDocuments)
        {
            MainDocument = mainDocument;
            this.resourceDocuments = new List<SafetyDocumentElement>(resourceDocuments ?? Enumerable.Empty<SafetyDocumentElement>());
        }

        public SafetyDocumentElement MainDocument { get; private set; }

        /// <summary>
        /// Returns the resource document of the culture, else the one of its language, else null.
        /// </summary>
        public SafetyDocumentElement GetResourceDocument(CultureInfo culture)
        {
            if (culture == null)
            {
                return null;
            }

            return resourceDocuments.FirstOrDefault(d => string.Equals(GetLanguage(d), culture.Name, StringComparison.OrdinalIgnoreCase))
                   ?? resourceDocuments.FirstOrDefault(d => string.Equals(GetLanguage(d).Split('-')[0], culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The text with the element's RID in the culture's resource document; the element's own
        /// text when there is none.
        /// </summary>
        public string GetLocalizedText(LocalizedElement element, CultureInfo culture)
        {
            if (element == null)
            {
                return null;
            }

            var entry = GetResourceDocument(culture)?.Resource?.Strings.FirstOrDefault(s => s.RID == element.RID);
            return entry != null ? entry.Text : element.Text;
        }

        public string GetImageFileName(ImageElement element, CultureInfo culture)
        {
            return (GetLocalizedImage(element, culture) ?? element).FileName;
        }

        public string GetImageCrc(ImageElement element, CultureInfo culture)
        {
            return (GetLocalizedImage(element, culture) ?? element).Crc;
        }

        private ImageElement GetLocalizedImage(ImageElement element, CultureInfo culture)
        {
            return GetResourceDocument(culture)?.Resource?.Images.FirstOrDefault(i => i.RID == element.RID);
        }

        private static string GetLanguage(SafetyDocumentElement document)
        {
            return document.Properties.FirstOrDefault(p => p.Name == AttributeLanguage)?.Value ?? string.Empty;
        }
    }
}

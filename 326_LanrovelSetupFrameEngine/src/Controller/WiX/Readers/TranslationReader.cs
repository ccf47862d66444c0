/*
 * Locates and reads culture-specific files. The path is resolved once, on first access to
 * FilePath. The base folder plus the culture name is tried first, then the base folder itself.
 * WiXTextFileReader returns the whole file as text for the current UI culture. WxlFileReader
 * parses an XML file into LocalisationContent, also lazily, on first access to Translations.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers
{
    public abstract class LocalizedFileReader
    {
        private readonly string fileName;
        private readonly Lazy<string> filePath;

        protected LocalizedFileReader(CultureInfo culture, string fileName)
        {
            this.fileName = fileName;
            Culture = culture;
            // Because the path is resolved lazily and then cached, BaseFolder must be set before
            // FilePath is first read; later changes have no effect.
            filePath = new Lazy<string>(GetFilePath);
        }

        public CultureInfo Culture { get; }

        public string FilePath => filePath.Value;

        internal string BaseFolder { get; set; }

        /// <summary>
        /// This is the folder of the assembly that defines the runtime type, which may be a derived
        /// class.
        /// </summary>
        private string DefaultBaseFolder => Path.GetDirectoryName(GetType().Assembly.Location) ?? "";

        private string GetFilePath()
        {
            var folder = string.IsNullOrWhiteSpace(BaseFolder) ? DefaultBaseFolder : BaseFolder;
            // For culture de-DE and file strings.wxl, base\de-DE\strings.wxl is tried first, then
            // base\strings.wxl. The fallback is returned even when it does not exist either.
            var file = Path.Combine(folder, Culture.Name, fileName);
            if (!File.Exists(file))
                file = Path.Combine(folder, fileName);
            return file;
        }
    } // class

    public class WiXTextFileReader : LocalizedFileReader
    {
        public WiXTextFileReader(string file)
            : base(CultureInfo.CurrentUICulture, file)
        {
        }

        public string ReadTranslatedText()
        {
            try
            {
                // A missing file gives an empty string, and a read failure returns the exception
                // text in place of the content.
                return File.Exists(FilePath)
                           ? File.ReadAllText(FilePath)
                           : "";
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }
    } // class

    public class WxlFileReader : LocalizedFileReader
    {
        private readonly Lazy<ILocalisationContent> translationContainer;

        public WxlFileReader(CultureInfo culture, string file)
            : base(culture, file)
        {
            translationContainer = new Lazy<ILocalisationContent>(GetTranslations);
        }

        public ILocalisationContent Translations => translationContainer.Value;

        internal void Fill(LocalisationContent container)
        {
            // Elements().First() is the root element, so only its direct children that carry an Id
            // attribute are read. Each value is the element's combined text. An exception from
            // loading propagates to whoever reads Translations.
            var items = XDocument.Load(FilePath)

                                 // From document root
                                 .Elements().First().Elements()

                                 // All Strings
                                 .Where(element => element.Attribute("Id") != null)

                                 // as string key/value pair
                                 .Select(
                                         element =>
                                             new
                                             {
                                                 Key = element.Attribute("Id")?.Value ?? "",
                                                 Value = element.Value
                                             })

                                 // as array to avoid late execution
                                 .ToArray();

            // If an Id appears more than once, the last value wins because Append overwrites.
            foreach (var item in items)
                container.Append(item.Key, item.Value);
        }

        private ILocalisationContent GetTranslations()
        {
            var container = new LocalisationContent(Culture);
            Fill(container);
            return container;
        }
    } // class
}

/*
 * Caches one WxlFileReader per culture name, and every reader shares the same file name and base
 * folder. The first request for a culture creates its reader. The file is parsed only when that
 * reader's Translations are first read, and later requests for the same culture name reuse the
 * same reader and content.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers
{
    public class WxlTranslations : IWxlTranslations
    {
        private readonly string baseFolder;
        private readonly string fileName;
        private readonly Dictionary<string, WxlFileReader> readers;

        public WxlTranslations(string fileName, string baseFolder = null)
        {
            this.baseFolder = baseFolder;
            this.fileName = fileName;
            readers = new Dictionary<string, WxlFileReader>();
        }

        public ILocalisationContent this[CultureInfo ci]
        {
            get
            {
                // The cache is keyed by culture name, so different CultureInfo instances with the
                // same name share one reader.
                if (!readers.ContainsKey(ci.Name))
                    readers.Add(ci.Name, new WxlFileReader(ci, fileName) { BaseFolder = baseFolder });
                return readers[ci.Name].Translations;
            }
        }
    } // class
}

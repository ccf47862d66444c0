using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    /// <summary>
    /// Executes the functionality of the predefined PrintF-FB
    /// </summary>
    internal class PrintFCache
    {
        private const int DefaultMaxEntriesCount = 50000;


        private int _iMaxEntriesCount;
        private Dictionary<string, PELTELOR.ElreVia.UtilitiesContrib.PrintFImplementation> _dictFormatString2Printf = new Dictionary<string,PELTELOR.ElreVia.UtilitiesContrib.PrintFImplementation>();
        
        /// <summary>
        /// Ctor to create a new instance of the PrintFCache class
        /// </summary>
        /// <param name="iMaxEntriesCount">The max number of entries stored in the cache before they are cleared</param>
        public PrintFCache(int iMaxEntriesCount)
        {
            _iMaxEntriesCount = iMaxEntriesCount;
        }

        /// <summary>
        /// Ctor to create a new instance
        /// </summary>
        public PrintFCache()
            :this(DefaultMaxEntriesCount)
        { }

        /// <summary>
        /// Executes the functionality of the predefined FB PRINTF
        /// </summary>
        /// <param name="stFormat">The format specifier</param>
        /// <param name="args">The values to insert in the place of the format specifier conversion characters</param>
        /// <returns>A string containing the text to be displayed</returns>
        public string PrintF(string stFormat, params object[] args)
        {            
            PELTELOR.ElreVia.UtilitiesContrib.PrintFImplementation stPrintf = GetPrintf(stFormat);
            Debug.Assert(stPrintf != null);
            return stPrintf.Printf(args);
        }

        /// <summary>
        /// A formatter is built once per distinct format string and reused on every later call with
        /// the same text.
        /// </summary>
        private PELTELOR.ElreVia.UtilitiesContrib.PrintFImplementation GetPrintf(string stFormat)
        {
            PELTELOR.ElreVia.UtilitiesContrib.PrintFImplementation printfFormatter;
            if (_dictFormatString2Printf.TryGetValue(stFormat, out printfFormatter))
            {
                return printfFormatter;
            }

            // The cache is cleared only once it holds more than the limit, so it can reach limit +
            // 1 entries; with the default 50000, the 50002nd new format string triggers the wipe.
            if (_dictFormatString2Printf.Count > _iMaxEntriesCount)
            {
                // Clearing drops every cached formatter at once rather than evicting one entry, so
                // the next calls rebuild them on demand.
                _dictFormatString2Printf.Clear();
            }

            printfFormatter = new PELTELOR.ElreVia.UtilitiesContrib.PrintFImplementation(stFormat);
            _dictFormatString2Printf.Add(stFormat, printfFormatter);
            return printfFormatter;
        }
    }
}

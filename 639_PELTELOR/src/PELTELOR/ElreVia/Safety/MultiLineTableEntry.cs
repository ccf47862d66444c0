using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>	A multi line table entry.</summary>
    public static class MultiLineTableEntry
    {
        /// <summary>	Converts from list of normal entries to a list of multi-line entries.</summary>
        /// <param name="entries">	 	The original entries.</param>
        /// <param name="nMaxChars"> 	Maximum number of characters allowed in an entry.</param>
        /// <returns>	Entries as multi-line entries.</returns>
        public static List<List<string>> ConvertTo(List<string> entries, int nMaxChars)
        {
            List<List<string>> newEntries = new List<List<string>>();
            int nMaxRows = 0;

            foreach (string s in entries)
            {
                int n = nMaxChars;

                int nCurrentRows = 0;
                // Counts the extra rows needed. Example: nMaxChars 10 and length 25 give two extra
                // rows, three chunks in all.
                while (n < s.Length)
                {
                    n += nMaxChars;
                    nCurrentRows++;
                }

                nMaxRows = Math.Max(nCurrentRows, nMaxRows);
            }

            // The original list itself becomes the first row; the split below replaces its cells
            // with their first chunk.
            newEntries.Add(entries);
            if (0 == nMaxRows)
            {
                return (newEntries);
            }

            // Add empty rows below the original entry
            for (int i = 0; i < nMaxRows; i++)
            {
                List<string> newEntry = new List<string>();
                
                for (int j = 0; j < entries.Count; j++)
                {
                    newEntry.Add(String.Empty);
                }

                newEntries.Add(newEntry);
            }

            // Split original entry by nMaxChars and copy it to the respective rows.
            for (int n = 0; n < entries.Count; n++)
            {
                string s = entries[n];

                int i = 0, j = 0;
                // Chunk j goes into row j of the same column; an empty string writes nothing and
                // keeps its original value.
                while (i < s.Length)
                {
                    int nCopyLen = Math.Min(nMaxChars, s.Length - i);
                    string stSub = s.Substring(i, nCopyLen);
                    newEntries[j][n] = stSub;

                    i += nMaxChars;
                    j++;
                }
            }

            return (newEntries);
        }
    }
}

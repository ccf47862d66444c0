/*
 * Normalizes line breaks in a string to LF characters. After an optional replacement of the escape
 * sequences $N and $R by LF and CR, a four-state scanner walks the characters once, compacts the
 * result in place in the same char array, and returns the stored prefix. A CR followed by LF
 * collapses to one LF, a lone CR becomes LF, and LF characters are copied unchanged. Instance
 * hands out one shared object that is created on first access.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    [TypeGuid("{F6045A1E-4041-41FD-9DE9-7CFEDC5510B9}")]
    public sealed class LinebreakProcessor : ILinebreakProcessor
    {
        private const char CR = '\r';
        private const char LF = '\n';

        /// <summary>
        /// NormalCharacter and Linebreak record what kind of character was last copied; CollectCRLF
        /// means a CR has been consumed but its LF has not yet been written.
        /// </summary>
        private enum ScanState
        {
            BeforeScan,
            NormalCharacter,
            Linebreak,
            CollectCRLF
        };

        internal static LinebreakProcessor Instance
        {
            get
            {
                if (null == s_Instance)
                {
                    s_Instance = new LinebreakProcessor();
                }

                return s_Instance;
            }
        }
        /// <summary>
        /// Backing field for Instance; it is null until the first access.
        /// </summary>
        private static LinebreakProcessor s_Instance;

        public string ProcessLinebreaks(string stString, bool bReplaceEscapeSequences)
        {
            // Null and empty input are returned unchanged.
            if ((null == stString) || (0 == stString.Length))
            {
                return stString;
            }

            string stTemp = stString;
            if (bReplaceEscapeSequences)
            { 
                // The replacement is case-sensitive and happens before scanning, so A$R$NB becomes
                // A, CR, LF, B, and the scan then outputs A, LF, B.
                stTemp = stTemp.Replace("$N", "\n").Replace("$R", "\r");
            }
            // Writing into the array that is being read works because output never runs ahead of
            // input: a consumed CR writes nothing until the next character is handled, which then
            // writes at most two characters for the two consumed.
            char[] rechData = stTemp.ToCharArray();
            int nStringLength = rechData.Length;
            int nCharCounter = 0;
            int nStorageCounter = 0;
            ScanState eScanState = ScanState.BeforeScan;
            // A CR as the very last character is consumed but never written, because the loop ends
            // before CollectCRLF runs again; input a, CR yields just a.
            while (nCharCounter < nStringLength)
            {
                switch (eScanState)
                {
                    // This state only classifies the first character and, except for a CR that is
                    // left pending, does not advance, so that character is processed again in the
                    // chosen state; a leading LF is kept.
                    case ScanState.BeforeScan:
                    {
                        switch (rechData[nCharCounter])
                        {
                            case '\n':
                            {
                                eScanState = ScanState.Linebreak;
                            }
                            break;

                            case '\r':
                            {
                                eScanState = ScanState.CollectCRLF;
                                ++nCharCounter;
                            }
                            break;

                            default:
                            {
                                eScanState = ScanState.NormalCharacter;
                            }
                            break;
                        }
                    }
                    break;

                    case ScanState.NormalCharacter:
                    {
                        switch (rechData[nCharCounter])
                        {
                            // The LF is copied, and the scan moves to Linebreak.
                            case '\n':
                            {
                                eScanState = ScanState.Linebreak;
                                rechData[nStorageCounter] = rechData[nCharCounter];
                                ++nStorageCounter;
                            }
                            break;

                            // The CR is consumed without writing; its LF is emitted when the next
                            // character is handled in CollectCRLF.
                            case '\r':
                            {
                                eScanState = ScanState.CollectCRLF;
                            }
                            break;

                            default:
                            {
                                rechData[nStorageCounter] = rechData[nCharCounter];
                                ++nStorageCounter;
                            }
                            break;
                        }
                        ++nCharCounter;
                    }
                    break;

                    // After an LF, further LFs are copied one for one, so blank lines are kept.
                    case ScanState.Linebreak:
                    {
                        switch (rechData[nCharCounter])
                        {
                            case '\n':
                            {
                                rechData[nStorageCounter] = rechData[nCharCounter];
                                ++nStorageCounter;
                            }
                            break;

                            case '\r':
                            {
                                eScanState = ScanState.CollectCRLF;
                            }
                            break;

                            default:
                            {
                                eScanState = ScanState.NormalCharacter;
                                rechData[nStorageCounter] = rechData[nCharCounter];
                                ++nStorageCounter;
                            }
                            break;
                        }
                        ++nCharCounter;
                    }
                    break;

                    case ScanState.CollectCRLF:
                    {
                        // The pending CR is written as LF first, whatever follows it.
                        rechData[nStorageCounter] = '\n';
                        ++nStorageCounter;
                        switch (rechData[nCharCounter])
                        {
                            // A following LF is swallowed as the second half of CR LF; input a,
                            // CR, LF, b gives a, LF, b.
                            case '\n':
                            {
                                eScanState = ScanState.Linebreak;
                            }
                            break;

                            // A second CR writes its own LF at once, so CR, CR gives two LFs.
                            case '\r':
                            {
                                rechData[nStorageCounter] = '\n';
                                ++nStorageCounter;
                                eScanState = ScanState.Linebreak;
                            }
                            break;

                            default:
                            {
                                rechData[nStorageCounter] = rechData[nCharCounter];
                                ++nStorageCounter;
                                eScanState = ScanState.NormalCharacter;
                            }
                            break;
                        }
                        ++nCharCounter;
                    }
                    break;
                }
            }

            // Only the first nStorageCounter characters are valid; the rest of the array still
            // holds leftover input.
            return new string(rechData, 0, nStorageCounter);
        }

    }
}

/*
 * Measures text in a given font and can word-wrap it to a maximum pixel width. MeasureStringApprox
 * reads a char buffer up to its first '\0' and hands the text to MeasureString, which splits it at
 * CRLF and sends each line to MeasureLine. The result comes back as a char array ending in '\0'.
 * MeasureLine measures with TextRenderer and wraps greedily by words, and wrapped text replaces
 * the input only when breaks are requested. MeasureStringApproximately and
 * MeasureStringApproximately2 reuse this path and copy width and line count into ShortWrapper
 * objects.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ConvertedIECCode;



namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{
    /// <summary>
    /// Default implementation of a text measuring service.
    /// </summary>
    public sealed class StringMeasurer : IStringApproxMeasurer2, IStringApproxMeasurer
    {
        /// <summary>
        /// CRLF is the split marker for incoming lines and the separator when wrapped lines are
        /// joined.
        /// </summary>
        private const string LINE_BREAK_CHARACTER = "\r\n";
        private static readonly string[] LINE_BREAK_CHARACTERS = new[] { LINE_BREAK_CHARACTER };
        /// <summary>
        /// A one-character string holding '\0', from the default value of a one-element char array;
        /// it terminates returned buffers.
        /// </summary>
        private static readonly string NULL_CHAR = new string(new char[1]);

        #region IStringApproxMeasurer2 Members

        /// <summary>
        /// A null buffer, or one with no '\0', is returned unchanged with sizes 0 and line count 1.
        /// A non-zero iBufferSize requests wrapping, so the returned text then carries the inserted
        /// CRLF breaks.
        /// </summary>
        public char[] MeasureStringApprox(short[] pabyCharWidths, char[] pbyString, bool xWstring, short iBufferSize, string sFontName, short iFontHeight, long dwFontFlags, short iMaxLength, out short sLength, out short sHeight, out short sCountLines, IGlobalContext globalContext)
        {
            char[] stReturnString = pbyString;
            sLength = 0;
            sHeight = 0;
            sCountLines = 0;
            if (pbyString != null)
            {
                // iFontHeight is taken as a pixel size and dwFontFlags is cast straight to
                // FontStyle.
                Font font = new Font(sFontName, (float)iFontHeight, (FontStyle)(int)dwFontFlags, GraphicsUnit.Pixel);

                int iEnd = 0;
                bool strTerm = false;

                // search for terminator
                while (!strTerm && iEnd < pbyString.Length)
                {
                    strTerm = pbyString[iEnd] == '\0';
                    if (!strTerm)
                        iEnd++;
                }

                // terminator found
                if (strTerm)
                {
                    string stString = new string(pbyString, 0, iEnd);
                    bool bInsertLineBreaks = iBufferSize != 0;
                    stString = MeasureString(stString, font, iMaxLength, bInsertLineBreaks, out sLength, out sHeight, out sCountLines);
                    stReturnString = ToIecCharArray(stString);
                }
            }
            // At least one line is reported, even for a null or unterminated buffer.
            if(sCountLines == 0)
                sCountLines = 1;
            return stReturnString;
        }

        #endregion

        #region IStringMeasurer2 Members

        public void MeasureRepresentativeCharacters(short[] pabyCharWidths, IVisuStructClientData pCurrentClientData, IGlobalContext globalContext)
        {
        }

        public void MeasureRepresentativeCharacters2(short[] pabyCharWidths, IVisuStructClientData pCurrentClientData, bool xWstring, IGlobalContext globalContext)
        {
        }

        public bool FinishMeasureRepresentativeCharacters(short[] pabyCharWidths, IVisuStructEvent pEvent, IGlobalContext globalContext)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// The width is that of the widest line and the line count is the sum over lines, while the
        /// height is that of the last line measured, not a total. Empty segments between
        /// consecutive CRLFs are kept and counted.
        /// </summary>
        private string MeasureString(string stString, Font font, short iMaxLength, bool bInsertLineBreaks, out short sLength, out short sHeight, out short sCountLines)
        {
            string stReturnString = stString;
            sLength = 0;
            sCountLines = 0;
            sHeight = 0;
            string[] lines = stString.Split(LINE_BREAK_CHARACTERS, int.MaxValue, StringSplitOptions.None);
            for (int i = 0; i < lines.Length; i++)
            {
                short length = 0;
                short countLines = 0;
                lines[i] = MeasureLine(lines[i], font, iMaxLength, bInsertLineBreaks, out length, out sHeight, out countLines);
                sCountLines += countLines;
                sLength = Math.Max(length, sLength);
            }
            // Without wrapping, the original string is returned and the measured lines are
            // discarded.
            if (bInsertLineBreaks)
                stReturnString = string.Join(LINE_BREAK_CHARACTER, lines);
            return stReturnString;
        }

        private string MeasureLine(string stString, Font font, short iMaxLength, bool bInsertLineBreaks, out short sLength, out short sHeight, out short sCountLines)
        {
            string stReturnString = stString;
            sLength = 0;
            sCountLines = 0;
            sHeight = 0;
            // A line that fits within iMaxLength is returned unchanged as one line, with its
            // measured width and height.
            Size preferredSize = TextRenderer.MeasureText(stString, font);
            if (preferredSize.Width > iMaxLength)
            {
                // Words are appended while the measured text fits. When the next word overflows,
                // the text so far becomes a line, w steps back so that word opens the next line,
                // and countWidth resets to 0. Example with limit 50, where "ab" is 20, "ab cd" is
                // 45 and "ab cd ef" is 70: "ab cd" is line one and "ef" is line two, giving 2
                // lines and width 45.
                string[] words = stString.Split(new char[] { ' ' });
                List<string> lines = new List<string>();
                string stCurrentText = string.Empty;
                int currentTextWidth = 0;
                int countWidth = 0;
                int w = 0;
                var bld = new StringBuilder();
                while (countWidth < iMaxLength && w < words.Length)
                {
                    if (0 < countWidth)
                        bld.Append(" ");
                    bld.Append(words[w]);
                    string tmp = bld.ToString();
                    var proposal = new Size(10, 20);
                    // This measurement uses NoPadding, unlike the first one, and sHeight keeps the
                    // height of the last text measured.
                    preferredSize = TextRenderer.MeasureText(tmp, font, proposal, TextFormatFlags.NoPadding);
                    sHeight = (short)preferredSize.Height;
                    if (preferredSize.Width <= iMaxLength)
                    {
                        stCurrentText = tmp;
                        currentTextWidth = preferredSize.Width;
                    }
                    else
                    {
                        // countWidth 0 means the word started a fresh line, so a single word wider
                        // than the limit ends the loop and leaves an empty final line.
                        if (countWidth == 0)
                        {
                            stCurrentText = string.Empty;
                            break;
                        }
                        if (bInsertLineBreaks)
                            lines.Add(stCurrentText);
                        sCountLines++;
                        w--;
                        sLength = Math.Max(sLength, (short)currentTextWidth);
                        preferredSize.Width = 0;
                        bld = new StringBuilder();
                    }
                    countWidth = preferredSize.Width;
                    w++;
                }
                // The last collected text is always added as the final line, whether the words ran
                // out or the width limit stopped the loop.
                lines.Add(stCurrentText);
                sCountLines++;
                sLength = Math.Max(sLength, (short)currentTextWidth);
                if (bInsertLineBreaks)
                    stReturnString = string.Join(LINE_BREAK_CHARACTER, lines);
            }
            else
            {
                sLength = (short)preferredSize.Width;
                sHeight = (short)preferredSize.Height;
                sCountLines = 1;
            }

            return stReturnString;
        }

        private static char[] ToIecCharArray(string stString)
        {
            stString = ToIecString(stString);
            return stString.ToCharArray();
        }

        private static string ToIecString(string stString)
        {
            // Ordinal comparison means only a literal trailing '\0' counts, so at most one
            // terminator is appended.
            if (!stString.EndsWith(NULL_CHAR, StringComparison.Ordinal))
                stString += NULL_CHAR;
            return stString;
        }

        #region IStringApproxMeasurer Members



        public char[] MeasureStringApproximately(short[] pabyCharWidths, char[] pbyString, short iBufferSize, string sFontName, short iFontHeight, long dwFontFlags, short iMaxLength, ShortWrapper iLength, ShortWrapper iCountLines, IGlobalContext globalContext)
        {
            // Forwards with xWstring set to false.
            return MeasureStringApproximately2(pabyCharWidths, pbyString, false, iBufferSize, sFontName, iFontHeight, dwFontFlags, iMaxLength, iLength, iCountLines, globalContext);
        }

        public char[] MeasureStringApproximately2(short[] pabyCharWidths, char[] pbyString, bool xWstring, short iBufferSize, string sFontName, short iFontHeight, long dwFontFlags, short iMaxLength, ShortWrapper iLength, ShortWrapper iCountLines, IGlobalContext globalContext)
        {
            short stringLength;
            short stringHeight;
            short stringLines;
            // Height is measured, but only length and line count are written back to the wrappers.
            char[] result = MeasureStringApprox(pabyCharWidths, pbyString, xWstring, iBufferSize, sFontName, iFontHeight, dwFontFlags, iMaxLength, out stringLength, out stringHeight, out stringLines, globalContext);
            iLength.value = stringLength;
            iCountLines.value = stringLines;
            return result;
        }

        #endregion
    }
}

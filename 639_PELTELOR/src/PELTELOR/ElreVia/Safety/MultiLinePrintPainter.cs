using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>	Print a multi-line text (e.g. Information sheet)</summary>
    public class MultiLinePrintPainter : AbstractSafetyPartPrintPainter, IPrintPainterEx
    {
        List<string> _lines;
        Font _font;
        private int _nNextLine = 0;

        public MultiLinePrintPainter(List<string> lines, Font font)
        {
            _lines = lines;
            _font = font;
        }

        /// <summary>	Prints the page.</summary>
        /// <param name="ctx">					  	The context.</param>
        /// <param name="nConsumedHeight">	[out] The consumed height.</param>
        /// <returns>	True if there some text to paint left.</returns>
        public override Boolean PrintPage(IPrintContext ctx, out Int32 nConsumedHeight)
        {
            nConsumedHeight = 0;
            _lines = CreateAdditionalLinesOnDemand(_lines, ctx);
            if (null == _lines || 0 == _lines.Count || null == _lines[0])
            {
                return false;
            }

            // Despite the name, this is the height of one text line, used as the line step.
            int nMaxLines = ctx.Graphics.MeasureString("TEST", _font).ToSize().Height;
            
            // Lines
            int z = _nNextLine;
            for (; z < _lines.Count; z++)
            {
                // Do not place lines beyond the page bottom.
                if ((_textAreaRect.Y + nMaxLines) >= (ctx.ThisPageRect.Y + ctx.ThisPageRect.Height))
                {
                    break;
                }

                string s = _lines[z];                
                ctx.Graphics.DrawString(s, _font, Brushes.Black, (float)_textAreaRect.X, (float)_textAreaRect.Y);
                
                _textAreaRect.Y += nMaxLines;
                nConsumedHeight += nMaxLines;
            }

            _nNextLine = z;
            // True while lines remain; the next call resumes at _nNextLine.
            return ((_nNextLine != _lines.Count));
        }

        /// <summary>	Creates additional lines if necessary.
        /// 			Splits up lines that are too long so that they fit the page width. </summary>
        /// <remarks>	This function should not be moved to the helpers class since it depends on the printing text area and current font.</remarks>
        /// <param name="lines">	The lines.</param>
        /// <param name="ctx">  	The context.</param>
        /// <returns>	A list of lines.</returns>
        private List<String> CreateAdditionalLinesOnDemand(List<String> lines, IPrintContext ctx)
        {
            List<String> alNewLines = new List<string>();

            foreach (string s in lines)
            {
                int nWidth = ctx.Graphics.MeasureString(s, _font).ToSize().Width;

                if (nWidth <= _textAreaRect.Width)
                {
                    alNewLines.Add(s);
                }
                else
                {
                    string stSub = String.Empty;
                    for (int i = 1, j = 0; i <= s.Length; i++)
                    {
                        stSub = s.Substring(j, i - j);
                        nWidth = ctx.Graphics.MeasureString(stSub, _font).ToSize().Width;

                        // When the piece grows too wide, all but its last character is emitted and
                        // the next piece starts with that last character.
                        if ((nWidth > _textAreaRect.Width) && (stSub.Length > 0))
                        {
                            alNewLines.Add(stSub.Substring(0, stSub.Length - 1));
                            j = i - 1;
                            stSub = s.Substring(j, i - j);
                        }
                    }

                    // Whatever remains after the loop is the final piece of the line.
                    if (!String.IsNullOrEmpty(stSub))
                    {
                        alNewLines.Add(stSub);
                    }
                }
            }

            return (alNewLines);
        }
    }
}

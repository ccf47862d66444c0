/*
 * Draws message markers under ladder text and elements. GetMessagesToIndicate reduces a set of
 * indications to one class, by priority compile errors, precompile errors, compile warnings, then
 * precompile warnings, and reports which class won. The drawing methods mark each message of that
 * class in red for errors or blue for warnings, with a wavy line for precompile messages and two
 * ruled paths for compile messages. For text, AdaptRect and AdaptRect_GetOffset narrow the
 * rectangle to the characters a message covers on the line being painted.
 */
using PELTELOR.ElreVia.Core.Messages;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using _3S.ELREVIA.LadderEditor.Paint;

namespace _3S.ELREVIA.LadderEditor.Indication
{
    /// <summary>
    /// Stellt Methoden zum Anzeigen von Nachrichten bereit.
    /// </summary>
    public class MessageIndicationPaintHelper
    {
        /// <summary>
        /// Zeigt die übergebenen Nachrichten an.
        /// </summary>
        internal void DrawMessageIndication(Graphics g, RectangleF rect, IEnumerable<MessageIndication> messages, string[] lines, int currentIndex, Font fontToUse, StringFormat stringFormat)
        {
            IEnumerable<MessageIndication> messagesToIndicate;
            bool precompileError, compileError, precompileWarning, compileWarning;
            // Only one class is drawn even when several are present, e.g. a compile error hides
            // every warning; null means nothing qualifies.
            GetMessagesToIndicate(messages, out messagesToIndicate, out precompileError, out compileError, out precompileWarning, out compileWarning);
            if (messagesToIndicate == null)
                return;

            RectangleF baseRect = rect;
            foreach (MessageIndication mi in messagesToIndicate)
            {
                // Each message narrows the original rect to its own span on the current line,
                // independently of the other messages.
                rect = AdaptRect(g, fontToUse, stringFormat, lines, currentIndex, baseRect, mi);
                // An empty rect means the message offset is not on the current line, so this
                // message is skipped for this line.
                if (rect.IsEmpty) continue;

                // The flags are fixed for the whole loop, so every message gets the same pen and
                // style; only one of them is ever true.
                if (precompileError)
                {
                    DrawWavyMessageIndication(g, Pens.Red, rect);
                }
                else if (compileError)
                {
                    DrawLineMessageIndication(g, Pens.Red, rect);
                }
                else if (precompileWarning)
                {
                    DrawWavyMessageIndication(g, Pens.Blue, rect);
                }
                else if (compileWarning)
                {
                    DrawLineMessageIndication(g, Pens.Blue, rect);
                }
            }
        }

        /// <summary>
        /// Zeigt die übergebenen Nachrichten an.
        /// </summary>
        internal void DrawElementMessageIndication(Graphics g, RectangleF rect, IEnumerable<MessageIndication> messages)
        {
            IEnumerable<MessageIndication> messagesToIndicate;
            bool precompileError, compileError, precompileWarning, compileWarning;
            GetMessagesToIndicate(messages, out messagesToIndicate, out precompileError, out compileError, out precompileWarning, out compileWarning);
            if (messagesToIndicate == null)
                return;

            foreach (MessageIndication mi in messagesToIndicate)
            {
                // Every chosen message draws over the same whole rectangle; an empty one ends the
                // method before anything is drawn.
                if (rect.IsEmpty) return;

                if (precompileError)
                {
                    DrawWavyMessageIndication(g, Pens.Red, rect);
                }
                else if (compileError)
                {
                    DrawLineMessageIndication(g, Pens.Red, rect);
                }
                else if (precompileWarning)
                {
                    DrawWavyMessageIndication(g, Pens.Blue, rect);
                }
                else if (compileWarning)
                {
                    DrawLineMessageIndication(g, Pens.Blue, rect);
                }
            }
        }

        /// <summary>
        /// The four queries are deferred, so messages is enumerated again for each Any check and
        /// again when the caller iterates the result, which is the query itself rather than a list.
        /// </summary>
        internal static void GetMessagesToIndicate(
            IEnumerable<MessageIndication> messages,
            out IEnumerable<MessageIndication> messagesToIndicate,
            out bool precompileError,
            out bool compileError,
            out bool precompileWarning,
            out bool compileWarning)
        {
            #region init queries

            IEnumerable<MessageIndication> qPreCompileErrors =
                from p in messages
                where p.Precompile && (p.Severity == Severity.Error || p.Severity == Severity.Exception)
                select p;

            IEnumerable<MessageIndication> qCompileErrors =
                from p in messages
                where !p.Precompile && (p.Severity == Severity.Error || p.Severity == Severity.Exception)
                select p;

            IEnumerable<MessageIndication> qPreCompileWarnings =
                from p in messages
                where p.Precompile && p.Severity == Severity.Warning
                select p;

            IEnumerable<MessageIndication> qCompileWarnings =
                from p in messages
                where !p.Precompile && p.Severity == Severity.Warning
                select p;

            #endregion

            messagesToIndicate = null;
            precompileError = false;
            compileError = false;
            precompileWarning = false;
            compileWarning = false;

            // Compile errors are checked before precompile errors, e.g. one precompile error plus
            // one compile error yields only the compile error with compileError set.
            if (qCompileErrors.Any())
            {
                compileError = true;
                messagesToIndicate = qCompileErrors;
            }
            else if (qPreCompileErrors.Any())
            {
                precompileError = true;
                messagesToIndicate = qPreCompileErrors;
            }
            else if (qCompileWarnings.Any())
            {
                compileWarning = true;
                messagesToIndicate = qCompileWarnings;
            }
            else if (qPreCompileWarnings.Any())
            {
                precompileWarning = true;
                messagesToIndicate = qPreCompileWarnings;
            }

        }

        /// <summary>
        /// Returns the part of rect under the message's characters on lines[currentIndex]: X moves
        /// by the width of the text before the offset plus any alignment shift, and Width becomes
        /// the width of the covered text. E.g. line abcdefgh, offset 2, length 3 measures ab for
        /// the shift and cde for the width.
        /// </summary>
        private RectangleF AdaptRect(Graphics g, Font fontToUse, StringFormat stringFormat, string[] lines, int currentIndex, RectangleF rect, MessageIndication mi)
        {
            if (lines.Length == 0)
                return rect;

            float offsetPx = 0;
            int offsetChars = AdaptRect_GetOffset(mi.Message.PositionOffset, lines, currentIndex);
            // -1 means the offset lies on another line, signalled to the caller with an empty
            // rect.
            if (offsetChars == -1)
                return RectangleF.Empty;

            float totalWidthPx = rect.Width;
            string currentLine = lines[currentIndex];

            int length = currentLine.Length;
            // A positive message length is capped at the line length; otherwise the span starts as
            // the whole line.
            if (mi.Message.Length > 0)
                length = Math.Min(length, (int)mi.Message.Length);

            if (mi.Message.PositionOffset > 0)
            {
                int end = Math.Min(currentLine.Length, offsetChars);
                // Without a length the span runs from the offset to the end of the line.
                if (mi.Message.Length <= 0)
                    length = currentLine.Length - end;
                string firstPart = currentLine.Substring(0, end);
                string secondPart;
                // If the span would run past the line end, offsetPx stays 0 and the whole line is
                // measured, so the marker covers the full line.
                if (currentLine.Length >= end + length)
                {
                    offsetPx = g.MeasureString(firstPart, fontToUse, (int)totalWidthPx, stringFormat).Width;
                    secondPart = currentLine.Substring(end, length);
                }
                else
                {
                    secondPart = currentLine;
                }
                rect.Width = g.MeasureString(secondPart, fontToUse, (int)totalWidthPx, stringFormat).Width;
            }
            else
            {
                int end = Math.Min(currentLine.Length, length);
                string firstPart = currentLine.Substring(0, end);
                rect.Width = g.MeasureString(firstPart, fontToUse, (int)totalWidthPx, stringFormat).Width;
            }
            // Alignment shifts use the full line's width: centred text moves by half the free
            // space, far-aligned by all of it, near-aligned not at all, e.g. 200 px available and
            // a 120 px centred line shift by 40.
            float currentLineWidth = g.MeasureString(currentLine, fontToUse, (int)totalWidthPx, stringFormat).Width;

            if (stringFormat.Alignment == StringAlignment.Center)
            {
                rect.X += Math.Max(0, totalWidthPx - currentLineWidth) / 2;
            }
            else if (stringFormat.Alignment == StringAlignment.Far)
            {
                rect.X += Math.Max(0, totalWidthPx - currentLineWidth);
            }
            rect.X += offsetPx;

            return rect;

        }

        private int AdaptRect_GetOffset(int origOffset, string[] lines, int currentIndex)
        {
            int offsetChars = origOffset;

            //relative Position innerhalb der Netzwerkkommentare ermitteln
            if (lines.Length != 1)
            {
                int divergence = offsetChars; //remaining divergence to precise spot
                int included = 0;
                for (int ii = 0; ii <= currentIndex; ii++)
                {
                    divergence -= lines[ii].Length;
                    included += lines[ii].Length;
                    if (divergence < 0)
                        return ii == currentIndex ? offsetChars : -1;
                    offsetChars = divergence; //relative spot is within current line
                    if (ii == currentIndex) //out of range
                        return -1;
                }
            }
            return offsetChars;
        }

        /// <summary>
        /// Kennzeichnet measureRect in g mit einer Linie. Wird zur Kennzeichnung von 
        /// Compiler-Warnungen und -Fehlern verwendet.
        /// </summary>
        public void DrawLineMessageIndication(Graphics g, Pen pen, RectangleF rect)
        {
            // Two paths span the rect from its left to its right edge, one and three pixels above
            // its bottom.
            GraphicsPath gp = ConnectionPath.Create(rect.Left, rect.Right, rect.Bottom - 1);
            GraphicsPath gp2 = ConnectionPath.Create(rect.Left, rect.Right, rect.Bottom - 3);
            g.DrawPath(pen, gp);
            g.DrawPath(pen, gp2);
        }

        /// <summary>
        /// Kennzeichnet measureRect in g mit einer Wellenlinie. Wird zur Kennzeichnung von 
        /// Pre-Compiler-Warnungen und -Fehlern verwendet.
        /// </summary>
        public void DrawWavyMessageIndication(Graphics g, Pen pen, RectangleF rect)
        {
            GraphicsPath gp = new GraphicsPath();
            List<PointF> list = new List<PointF>();
            // Zigzag points every 4 pixels, alternating three and one pixel above the bottom; for
            // Left 10 and Right 20 they sit at x 10, 12, 14, 16, 18 and 20, and AddCurve with
            // tension 0.8 smooths them into a wave.
            for (int i = (int)rect.Left; i < (int)rect.Right; i += 4)
            {
                list.Add(new PointF(i, rect.Bottom - 3f));
                list.Add(new PointF(i + 2f, rect.Bottom - 1f));
            }

            gp.AddCurve(list.ToArray(), 0.8f);

            g.DrawPath(pen, gp);
        }
    }
}

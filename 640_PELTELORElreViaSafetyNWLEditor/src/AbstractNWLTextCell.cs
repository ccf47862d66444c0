/*
 * A base text cell that the user cannot resize or move; it exposes edit events to subclasses and
 * paints underlines beneath the parts of its text that compiler messages point at.
 * DrawMessageIndication fetches the messages for the cell's item id from the parent NWLEditor's
 * MessageIndicationController, picks the most severe group and hands it to IndicateMessages. That
 * method asks the subclass, through GetLineByPosition, which text line a message falls on. It then
 * measures that piece of the line with GetMeasuredDisplayStringRect and GetBoundingRect and draws
 * a wavy or double line under the result. The StringFormat is built lazily by InitFormat and
 * cloned before each measurement.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Subclasses supply BeginEdit and GetLineByPosition; the paint helpers here rely on Text,
    /// Font, Tag, Control and AbsoluteBounds from the base cell.
    /// </summary>
    internal abstract class AbstractNWLTextCell : AbstractNWLBasicCell
    {
        private bool _bEditable = true;
        /// <summary>
        /// Horizontal alignment that is copied into _format when the format is first built;
        /// centered by default.
        /// </summary>
        private StringAlignment _alignment = StringAlignment.Center;
        private bool _bIgnoreStringFormat = false;
        /// <summary>
        /// Null until InitFormat runs or a subclass assigns Format.
        /// </summary>
        private StringFormat _format;

        protected AbstractNWLTextCell() {}

        protected AbstractNWLTextCell(long nItemId)
            : base(nItemId) {}

        #region User interaction interface

        public override bool UserCanResize
        {
            get { return false; }
        }

        public override bool UserCanMove
        {
            get { return false; }
        }

        public virtual bool Editable
        {
            get { return _bEditable; }
            set { _bEditable = value; }
        }

        protected bool IgnoreStringFormat
        {
            get { return _bIgnoreStringFormat; }
        }

        /// <summary>
        /// Handlers can set Cancel on the arguments, but this class only raises the event, so
        /// whoever calls OnBeforeEdit must check Cancel afterwards.
        /// </summary>
        [SuppressMessage("AP.Patterns", "EventPattern")]
        public event EventHandler<CancelEventArgs> BeforeEdit;

        public event EventHandler<AfterEditEventArgs> AfterEdit;

        public abstract bool BeginEdit();

        /// <summary>
        /// Maps a message position to the zero-based line of Text it lies on, plus a second value
        /// that IndicateMessages uses as an indent count and ignores when it is negative.
        /// </summary>
        public abstract void GetLineByPosition(long nPosition, out int nLine, out int nLineStartOffset);

        /// <summary>
        /// Null in this class; subclasses may override it to list further positions.
        /// </summary>
        protected virtual IList<long> AssociatedPositions
        {
            get { return null; }
        }

        #endregion

        #region Event Handling

        protected virtual void OnBeforeEdit(CancelEventArgs e)
        {
            if (BeforeEdit != null) {
                BeforeEdit(this, e);
            }
        }

        protected virtual void OnAfterEdit(AfterEditEventArgs e)
        {
            if (AfterEdit != null) {
                AfterEdit(this, e);
            }
        }

        #endregion

        #region Misc

        /// <summary>
        /// Builds the format once, so later changes to Alignment do not reach an existing _format
        /// and Alignment must be set before the first call. Text that does not fit is cut with an
        /// ellipsis and centered vertically.
        /// </summary>
        protected void InitFormat()
        {
            if (_format == null) {
                _format = new StringFormat(StringFormat.GenericDefault);
                _format.Alignment = _alignment;
                _format.LineAlignment = StringAlignment.Center;
                _format.Trimming = StringTrimming.EllipsisCharacter;
            }
        }

        public StringAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        #endregion

        #region Paint

        public StringFormat Format
        {
            get { return _format; }
            protected set { _format = value; }
        }

        /// <summary>
        /// Draws nothing unless the cell's control sits directly in an NWLEditor and Tag holds a
        /// long item id.
        /// </summary>
        protected void DrawMessageIndication(Graphics g)
        {
            if (Control.Parent is NWLEditor && this.Tag is Int64) {
                IEnumerable<MessageIndication> messageIndications =
                    ((NWLEditor) Control.Parent).MessageIndicationController.GetMessageIndications(p => p.ItemId == (Int64) Tag);
                // A snippet cell with no messages of its own falls back to messages on any
                // position that NWLSTSnippetCell.CellAffectedPositions returns for it.
                if (!messageIndications.Any() && this is NWLSTSnippetCell) {
                    IList<long> associatedPositions = NWLSTSnippetCell.CellAffectedPositions(this as NWLSTSnippetCell);
                    if (associatedPositions != null) {
                        messageIndications = ((NWLEditor) Control.Parent).MessageIndicationController.GetMessageIndications(p => associatedPositions.Contains(p.ItemId));
                    }
                }
                if (messageIndications.Any()) {
                    IEnumerable<MessageIndication> precompileErrors = messageIndications.Where(p => p.Precompile && (p.Severity == Severity.Error || p.Severity == Severity.FatalError));
                    IEnumerable<MessageIndication> buildErrors = messageIndications.Where(p => !p.Precompile && (p.Severity == Severity.Error || p.Severity == Severity.FatalError));
                    IEnumerable<MessageIndication> precompileWarns = messageIndications.Where(p => p.Precompile && p.Severity == Severity.Warning);
                    IEnumerable<MessageIndication> buildWarns = messageIndications.Where(p => !p.Precompile && p.Severity == Severity.Warning);
                    // Only one group is drawn, in this priority: precompile errors, build errors,
                    // precompile warnings, build warnings; FatalError counts as an error. A cell
                    // with a build error and a precompile warning therefore shows only the red
                    // build mark.
                    if (precompileErrors.Any()) {
                        this.IndicateMessages(precompileErrors, g, true, true);
                    }
                    else if (buildErrors.Any()) {
                        this.IndicateMessages(buildErrors, g, false, true);
                    }
                    else if (precompileWarns.Any()) {
                        this.IndicateMessages(precompileWarns, g, true, false);
                    }
                    else if (buildWarns.Any()) {
                        this.IndicateMessages(buildWarns, g, false, false);
                    }
                }
            }
        }

        private void IndicateMessages(IEnumerable<MessageIndication> messages, Graphics g, bool bPrecompile, bool bError)
        {
            if (messages.Any()) {
                foreach (MessageIndication indication in messages) {
                    int messageLine;
                    int lineIndent;
                    GetLineByPosition(indication.Message.Position, out messageLine, out lineIndent);
                    // A message Length of zero is replaced by the length of the whole Text. Offset
                    // plus that length always reaches or passes the line end, so such a message
                    // always marks its whole line.
                    Rectangle r = GetMeasuredDisplayStringRect(g, messageLine, indication.Message.PositionOffset, indication.Message.Length == 0 ? Text.Length : indication.Message.Length);
                    // Moves the mark right by three pixels per indent step, less the message
                    // offset. For example, indent 2 and offset 4 give X += 2. A negative indent
                    // leaves X unchanged.
                    if (lineIndent >= 0) {
                        r.X += 3 * lineIndent - indication.Message.PositionOffset;
                    }
                    if (!r.IsEmpty) {
                        // Precompile messages get a wavy line and build messages a double straight
                        // line; errors are red and warnings blue.
                        if (bPrecompile & bError) {
                            DrawWavyMessageIndication(g, Pens.Red, r);
                        }
                        else if (!bPrecompile & bError) {
                            DrawLineMessageIndication(g, Pens.Red, r);
                        }
                        else if (bPrecompile && !bError) {
                            DrawWavyMessageIndication(g, Pens.Blue, r);
                        } else if (!bPrecompile && !bError) {
                            DrawLineMessageIndication(g, Pens.Blue, r);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two horizontal lines, two pixels apart, the lower one on the rectangle's bottom edge.
        /// </summary>
        private void DrawLineMessageIndication(Graphics g, Pen pen, Rectangle rect)
        {
            g.DrawLine(pen, rect.Left, rect.Bottom - 2, rect.Right, rect.Bottom - 2);
            g.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
        }

        private void DrawWavyMessageIndication(Graphics g, Pen pen, Rectangle rect)
        {
            int verticalLine = rect.Bottom - 2;
            // Each 4-pixel step draws one zigzag, up one pixel and then down two, so the line
            // swings between one pixel above and one below Bottom - 2. The last step can run up to
            // three pixels past Right.
            for (int i = rect.Left; i < rect.Right; i += 4) {
                g.DrawLine(pen, i, verticalLine, i + 1, verticalLine - 1);
                g.DrawLine(pen, i + 1, verticalLine - 1, i + 3, verticalLine + 1);
            }
        }

        /// <summary>
        /// Returns the drawing rectangle of nLength characters from nOffset on line nLine of Text,
        /// or Rectangle.Empty when that line does not exist.
        /// </summary>
        private Rectangle GetMeasuredDisplayStringRect(Graphics g, int nLine, short nOffset, int nLength)
        {
            Rectangle retVal = Rectangle.Empty;

            if (_format == null) {
                this.InitFormat();
            }
            // Cloned because GetBoundingRect overwrites the measurable character ranges on the
            // format it is given.
            StringFormat stringFormat = _format.Clone() as StringFormat;
            // Lines are split on "\n" alone, so a preceding "\r" stays at the end of the line
            // text.
            string[] textLines = Regex.Split(Text, "\n");

            int lineHeight = -1;
            Rectangle cellDimension = AbsoluteBounds;
            int cellYStart = -1;
            if (textLines != null && textLines.Length > 0) {
                if (nLine >= textLines.Length) {
                    return Rectangle.Empty;
                }
                string textline = textLines[nLine];
                // A span that runs past the line end marks the whole line instead, without the
                // snippet Y correction below.
                if (nOffset + nLength > textline.Length) {
                    return GetBoundingRect(textline, stringFormat, g);
                }
                string stBeforeOffset = textline.Substring(0, nOffset);
                string stMeasure = textline.Substring(nOffset, nLength);
                // Sonderlocke für komprimierte NWL-ST-Snippets, da sich hier die */| in */|?|*/ teilen müssen.
                if (stMeasure.Equals("?", StringComparison.InvariantCultureIgnoreCase) && !(this is NWLSTSnippetCell)) {
                    stMeasure = this.Text;
                }
                // lineHeight and cellYStart start at -1 on every call, so the guarded assignments
                // below always run.
                if (nOffset == 0) {
                    retVal = GetBoundingRect(stMeasure, stringFormat, g);
                    if (retVal.IsEmpty) {
                        retVal = AbsoluteBounds;
                    }
                    if (lineHeight < 0) {
                        lineHeight = retVal.Height;
                    }
                    if (this is NWLSTSnippetCell) {
                        // Um die Wellenlinie zu zeichnen muessen Koordinaten verschoben werden, x fuer Tiefenstaffelung und y für Zeilenumbruch, der Indentation
                        if (cellYStart < 0) {
                            cellYStart = retVal.Y - cellDimension.Top;
                            retVal.Y -= cellYStart - 2;
                        }
                        if (nLine > 0) {
                            retVal.Y += nLine * lineHeight - 2;
                        }
                    }
                }
                else {
                    // The width of the text before the offset locates where the span starts.
                    Rectangle r = GetBoundingRect(stBeforeOffset, stringFormat, g);
                    retVal = GetBoundingRect(stMeasure, stringFormat, g);
                    if (retVal.IsEmpty) {
                        retVal = AbsoluteBounds;
                    }
                    if (lineHeight < 0) {
                        lineHeight = retVal.Height;
                    }
                    if (this is NWLSTSnippetCell) {
                        // Um die Wellenlinie zu zeichnen muessen Koordinaten verschoben werden, x fuer Tiefenstaffelung und y für Zeilenumbruch, der Indentation
                        if (cellYStart < 0) {
                            cellYStart = retVal.Y - cellDimension.Top;
                            retVal.Y -= cellYStart - 2;
                        }
                        if (nLine > 0) {
                            retVal.Y += nLine * lineHeight - 2;
                        }
                    }
                    // Shifts X by the prefix width plus the prefix's average character width. A
                    // 5-character prefix 40 pixels wide moves the mark 48 pixels right. The prefix
                    // is never empty here, because a negative nOffset would already have thrown in
                    // Substring.
                    retVal.X += r.Width + (r.Width / stBeforeOffset.Length);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Measures stText one character at a time. The first non-empty character region sets the
        /// position and height, and each later region only adds its width. Empty text yields
        /// Rectangle.Empty, which callers replace with AbsoluteBounds.
        /// </summary>
        private Rectangle GetBoundingRect(string stText, StringFormat formats, Graphics g)
        {
            Rectangle retVal = Rectangle.Empty;

            // GDI+ accepts at most 32 measurable character ranges per StringFormat, so the text is
            // measured in chunks of up to 32 characters, each laid out from the start of
            // AbsoluteBounds.
            IEnumerable<string> errors = this.ChunkUpTo(stText, 32);
            int j = 0;
            int nWidthVorhanden = 0;
            foreach (string error in errors) {
                List<CharacterRange> ranges = new List<CharacterRange>();
                for (int i = 0; i < error.Length; i++) {
                    ranges.Add(new CharacterRange(i, 1));
                }
                formats.SetMeasurableCharacterRanges(ranges.ToArray());
                Region[] regions = g.MeasureCharacterRanges(error, this.Font, AbsoluteBounds, formats);
                for (int i = 0; i < regions.Length; i++) {
                    Rectangle region = Rectangle.Round(regions[i].GetBounds(g));
                    if (retVal.IsEmpty) {
                        retVal = region;
                    }
                    else {
                        retVal.Width += region.Width;
                        nWidthVorhanden = region.Width;
                    }
                }
                j++;
            }
            // With more than three chunks, that is over 96 characters, three extra widths of the
            // last added character are appended.
            if (j > 3) {
                retVal.Width += 3 * nWidthVorhanden;
            }

            return retVal;
        }

        /// <summary>
        /// Yields consecutive pieces of maxChunkSize characters, the last one possibly shorter. For
        /// example, 70 characters give 32, 32 and 6, and an empty string gives none.
        /// </summary>
        private IEnumerable<string> ChunkUpTo(string str, int maxChunkSize)
        {
            for (int i = 0; i < str.Length; i += maxChunkSize) {
                yield return str.Substring(i, Math.Min(maxChunkSize, str.Length - i));
            }
        }

        #endregion
    }
}

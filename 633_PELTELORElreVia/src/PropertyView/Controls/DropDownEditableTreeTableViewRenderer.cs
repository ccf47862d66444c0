using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView2;


namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    /// Cell renderer: Text that is associated with a _defaultValue is displayed characteristically.
    /// This renderer uses style (i.e. PropertyDescriptorStyle), if the style is set and displays the given default value instead of the _defaultValue.
    /// </summary>
    public class DropDownEditableTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Cell text equal to this value's decimal string is displayed as _stDefaultEnty instead.
        /// </summary>
        private readonly short _defaultValue;
        private readonly string _stDefaultEnty;

        public DropDownEditableTreeTableViewRenderer(bool bPathEllipses, short DefaultValue, string stDefaultEntry)
            : base(bPathEllipses) {
            _defaultValue = DefaultValue;
            // Only an empty string selects the built-in caption; a null entry is kept as is.
            if (stDefaultEntry == string.Empty) {
                _stDefaultEnty = PropertyControlStrings.DropDown_StyleValue;
            } else {
                _stDefaultEnty = stDefaultEntry;
            }
        }

        /// <summary>
        /// Overrides the default implementation to draw a cell using specific properties.
        /// Cells are identified via node and column index.
        /// Node indicates the row and also provides information about the view and the model.
        /// </summary>
        /// <param name="node">The node to draw.</param>
        /// <param name="nColumnIndex">Index of the column where the node is associated with - must be a model column index.</param>
        /// <param name="g">Graphics context object.</param>
        public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g) {
            if (node == null) { throw new ArgumentNullException("node"); }
            if (g == null) { throw new ArgumentNullException("g"); }

            ITreeTableView view = node.View;
            if (view == null) { throw new ArgumentException("The node is not associated with a view."); }

            String stText = ConvertToString(node.CellValues[nColumnIndex]);
            if (stText != null) {

                // Line breaks become two spaces so that the cell draws as a single line. "\r\n" is
                // replaced first so that it gives two spaces, not four.
                stText = stText.Replace("\r\n", "  ");
                stText = stText.Replace("\r", "  ");
                stText = stText.Replace("\n", "  ");

                StringFormat stringFormat = GetStringFormat(view, nColumnIndex);
                Rectangle rectangleBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
                // A 2-pixel left inset keeps the background fill and the text clear of the cell's
                // left border.
                rectangleBounds.X = rectangleBounds.X + 2;
                rectangleBounds.Width = rectangleBounds.Width - 2;
                string stString;

                using (Brush brushBackColor = this.GetBackColorBrush(node, nColumnIndex)) {
                    g.FillRectangle(brushBackColor, rectangleBounds);
                }
                // The comparison uses the text after line breaks were replaced, and it must match
                // exactly, so padded text or a value with leading zeros keeps its raw text.
                if (stText.Equals(_defaultValue.ToString())) {
                    stString = this._stDefaultEnty;
                } else {
                    stString = stText;
                }

                using (Brush brushForeColor = this.GetForeColorBrush(node, nColumnIndex)) {
                    using (Font finalFont = new Font(view.Font, this.GetFontStyle(node, nColumnIndex))) {
                        g.DrawString(stString, finalFont, brushForeColor, rectangleBounds, stringFormat);
                    }
                }
            }
        }
    }
}

/*
 * Draws the cells of a safety label tree table and adds compare markers on top of the base
 * renderer's output. For each cell it asks the model node, as an ISafetyTableNode, for the column
 * value's change flags and frames the cell in the Inserted or Changed colour. In column 0 it also
 * draws small "<del n>" badges at the top and bottom edges for lines deleted before or after the
 * row. Colours come from APEnv.SafetyColors.Colors, and the editable area is the same
 * content-and-error rectangle the drawing starts from.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using APEnv = _3S.ElreVia.SafetyEditor.APEnvironment;
using PELTELOR.ElreVia.Safety.NWLImplementation;

namespace PELTELOR.ElreVia.Safety
{
    public class SafetyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Highest column index this renderer accepts; DrawCell throws for any index above it.
        /// </summary>
        private int _nLastColumn;

        internal SafetyLabelTreeTableViewRenderer(int nLastColumn)
            : base(true)
        {
            _nLastColumn = nLastColumn;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Only the upper bound is tested here.
            if (nColumnIndex > _nLastColumn)
                throw new ArgumentException("nColumnIndex");

            // Base drawing runs first so the frame and badges drawn below end up on top of it.
            base.DrawCell(node, nColumnIndex, g);

            TreeTableView treeTableView = node.View;
            if (treeTableView == null)
                throw new ArgumentException(StringsSafety.InternalErrorOccured);

            Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.ContentAndError);

            // Shrinks the frame rectangle by 2 pixels each way, e.g. a 100x20 cell gives a 98x18
            // frame at the same origin.
            r.Width = r.Width - 2;
            r.Height = r.Height - 2;

            // The direct cast throws InvalidCastException if the model node isn't an
            // ISafetyTableNode.
            ISafetyTableNode safetyTableNode = (ISafetyTableNode)treeTableView.GetModelNode(node);

            StringWithCompareFlags strValue = safetyTableNode.GetColumnValueByIndex(nColumnIndex);

            // Inserted is tested after Changed, so a value flagged both gets the Inserted colour.
            // Transparent means no frame is drawn.
            Color colorModified = Color.Transparent;
            if (strValue.Changed)
                colorModified = APEnv.SafetyColors.Colors.SafetyColorEditChanged;
            if (strValue.Inserted)
                colorModified = APEnv.SafetyColors.Colors.SafetyColorEditInserted;

            if (colorModified != Color.Transparent)
            {
                System.Drawing.Pen pen = PaintObjects.GetThickPen(colorModified);
                g.DrawRectangle(pen, r);
            }

            if (nColumnIndex == 0)
            {
                if (safetyTableNode.LineFlags.DeletedBefore > 0 || safetyTableNode.LineFlags.DeletedAfter > 0)
                {
                    // The badge font is the margin font at 80 percent of its size, e.g. 10pt
                    // becomes 8pt; the using block disposes it after both badges are drawn.
                    using (Font font = new Font(OptionsHelper.MarginFont, OptionsHelper.MarginFontSize * 8f / 10f, OptionsHelper.MarginFontStyle))
                    {
                        Brush backgroundBrush = PaintObjects.GetBrush(APEnv.SafetyColors.Colors.SafetyColorEditDeleted);

                        if (safetyTableNode.LineFlags.DeletedBefore > 0)
                        {
                            // DeletedBefore of 3 gives "<del 3>", with its filled box starting 3
                            // pixels and its text 5 pixels above the cell's top.
                            string line = "<del " + safetyTableNode.LineFlags.DeletedBefore.ToString() + ">";

                            SizeF size = g.MeasureString(line, font);

                            g.FillRectangle(backgroundBrush,
                                (float)r.X + 1,
                                (float)r.Y - 3,
                                size.Width, size.Height - 4);

                            g.DrawString(line, font, Brushes.White,
                                (float)r.X + 1,
                                (float)r.Y - 5);
                        }

                        if (safetyTableNode.LineFlags.DeletedAfter > 0)
                        {
                            // The after-badge sits at the cell's bottom edge, with its box at
                            // r.Bottom + 2 and its text at r.Bottom.
                            string line = "<del " + safetyTableNode.LineFlags.DeletedAfter.ToString() + ">";

                            SizeF size = g.MeasureString(line, font);

                            g.FillRectangle(backgroundBrush,
                                (float)r.X + 1,
                                (float)r.Bottom + 2,
                                size.Width, size.Height - 4);

                            g.DrawString(line, font, Brushes.White,
                                (float)r.X + 1,
                                (float)r.Bottom );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the full content-and-error bounds, without the 2-pixel shrink that DrawCell
        /// applies to its frame.
        /// </summary>
        public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            return node.GetBounds(nColumnIndex, CellBoundsPortion.ContentAndError); 
        }
    }
}

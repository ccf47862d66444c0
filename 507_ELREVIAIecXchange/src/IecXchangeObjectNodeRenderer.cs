/*
 * Paints column 0 cells from their IecXchangeObjectNodeData: an optional check box image at the
 * left, then the object icon, then one line of vertically centred text trimmed with an ellipsis.
 * GetPreferredWidth and GetEditableArea add the same image widths to size the column and to place
 * the text editor beside the images. GetStringRepresentation returns the plain text.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.IecXchange
{
    /* Renderer for import object tree view cells */
    class IecXchangeObjectNodeRenderer : ITreeTableViewRenderer
    {
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;

            if (view == null)
                throw new ArgumentException("The node is not associated with a view.", "node");

            IecXchangeObjectNodeData data = node.CellValues[nColumnIndex] as IecXchangeObjectNodeData;

            // Calculate width
            int nWidth = data.Image.Width + 4;
            // Example: with a 16 px icon, 50 px of text and a 16 px check box, the width is 16 + 4
            // + 50 + 16 = 86.
            nWidth += (int)g.MeasureString(data.Text, view.Font, -1, STRING_FORMAT).Width;

            if (data.Checkable)
            { nWidth += IMAGE_CHECKED.Width; }

            return nWidth;
        }

        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            IecXchangeObjectNodeData data = node.CellValues[nColumnIndex] as IecXchangeObjectNodeData;
            Rectangle rect_ = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            // The editor starts after the icon plus 4 px and, for checkable cells, after the check
            // box as well. Example: content X = 0 and Width = 200 with a 16 px icon and box gives
            // X = 36 and Width = 164.
            rect_.X += (data.Image.Width + 4);
            rect_.Width -= (data.Image.Width + 4);

            if (data.Checkable)
            {
                rect_.X += IMAGE_CHECKED.Width;
                rect_.Width -= IMAGE_CHECKED.Width;
            }

            return rect_;
        }

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;

            if (view == null)
                throw new ArgumentException("The node is not associated with a view.", "node");

            // Prepare rect
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);

            // Draw cell data
            IecXchangeObjectNodeData data = node.CellValues[nColumnIndex] as IecXchangeObjectNodeData;

            // A cell without node data is left blank.
            if (data != null)
            {
                if (data.Checkable)
                {
                    // Centres the box vertically; a 20 px row with a 16 px image puts it 2 px
                    // below the top.
                    Rectangle checkRect = new Rectangle(rect.Left, rect.Top + (rect.Height - IMAGE_CHECKED.Height) / 2, IMAGE_CHECKED.Width, IMAGE_CHECKED.Height);
                    g.DrawImageUnscaled(data.Checked ? IMAGE_CHECKED : IMAGE_UNCHECKED, checkRect);

                    rect.X += IMAGE_CHECKED.Width;
                    rect.Width -= IMAGE_CHECKED.Width;
                }

                Rectangle iconRect = new Rectangle(rect.Left, rect.Top + ((rect.Height - data.Image.Height) / 2), data.Image.Width, data.Image.Height);
                g.DrawImage(data.Image, iconRect);

                // The text starts 6 px after the icon.
                rect.X += data.Image.Width + 6;
                rect.Width -= data.Image.Width + 6;

                // Each draw creates and disposes its own brush.
                using (Brush br = new SolidBrush(view.ForeColor))
                { g.DrawString(data.Text, view.Font, br, rect, STRING_FORMAT); }
            }
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            IecXchangeObjectNodeData data = node.CellValues[nColumnIndex] as IecXchangeObjectNodeData;

            // Cells holding other values are represented as empty text.
            if (data == null)
            { return string.Empty; }

            return data.Text;
        }

        /// <summary>
        /// NoWrap with EllipsisCharacter keeps text on one line and cuts it with an ellipsis.
        /// MeasureTrailingSpaces makes trailing blanks count in the measured width.
        /// </summary>
        private static readonly StringFormat STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic)
        {
            Alignment = StringAlignment.Near,
            FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap,
            HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter
        };

        /// <summary>
        /// The check box images are loaded once and shared by all renderer instances.
        /// </summary>
        private static readonly Image IMAGE_CHECKED = Resources.Checked;
        private static readonly Image IMAGE_UNCHECKED = Resources.Unchecked;

        // Not an actual singleton, just shared
        public static readonly IecXchangeObjectNodeRenderer Singleton = new IecXchangeObjectNodeRenderer();
    }
}

using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Renders a tree table view cell as combination of a checkbox, an icon and a label.
	/// </summary>
	internal class CheckboxIconLabelRenderer : ITreeTableViewRenderer
	{
		//Image for the checbkox:
		private static readonly Image Checkbox_Checked   = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(CheckboxIconLabelRenderer), "PELTELOR.ElreVia.TextList.Resources.Checkbox_Checked.png");
		/// <summary>
		/// Checked and unchecked images are assumed to share one size, because width and layout are
		/// computed from the checked image alone.
		/// </summary>
		private static readonly Image Checkbox_Unchecked = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(CheckboxIconLabelRenderer), "PELTELOR.ElreVia.TextList.Resources.Checkbox_Unchecked.png");

		//Icon for the prefix:
        private static readonly Icon TextListSmall             = APEnvironment.Engine.ResourceManager.GetIcon(typeof(CheckboxIconLabelRenderer), "PELTELOR.ElreVia.TextList.Resources.TextListSmall.ico");
        /// <summary>
        /// These icons are only chosen when drawing; all sizes and offsets come from TextListSmall.
        /// </summary>
        private static readonly Icon TextListEnumerationSmall  = APEnvironment.Engine.ResourceManager.GetIcon(typeof(CheckboxIconLabelRenderer), "PELTELOR.ElreVia.TextList.Resources.TextListEnumerationSmall.ico");
        private static readonly Icon GlobalTextListSmall       = APEnvironment.Engine.ResourceManager.GetIcon(typeof(CheckboxIconLabelRenderer), "PELTELOR.ElreVia.TextList.Resources.GlobalTextListSmall.ico");

		//A static string format instance that is used throughout this class (cf. the various DrawString functions).

        private static readonly StringFormat STRING_FORMAT = new StringFormat(StringFormat.GenericDefault) { Alignment = StringAlignment.Near, FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
        //present a singleton of this renderer to the outer world:
        internal static readonly CheckboxIconLabelRenderer Singleton = new CheckboxIconLabelRenderer();

		#region ITreeTableViewRenderer Members

        #region Calculations

        /// <summary>
        /// Retrieves the width that is required to draw the value of the cell.
        /// </summary>
        /// <param name="node">The node containing the cell.</param>
        /// <param name="nColumnIndex">The index of the cell's column.</param>
        /// <param name="g">A graphics object that specifies the target device that is to draw the cells.</param>
        /// <returns>The cell's required width or 0 if it has none.</returns>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Both arguments are required, because the font comes from the node's view and the
            // text is measured with g.
            if (node == null) throw new ArgumentNullException("node");
            if (g == null) throw new ArgumentNullException("g");

            TreeTableView treeTableView = node.View;
            if (treeTableView == null) throw new ArgumentException("The node is not associated with a view.");

            // A cell holding anything other than ColoredCheckboxIconLabelData takes no width, so
            // the method returns 0.
            ColoredCheckboxIconLabelData data = node.CellValues[nColumnIndex] as ColoredCheckboxIconLabelData;
            int nWidth = 0;					

            if (data != null)
            {
                //Calculate width of the checkbox and the icon:
                nWidth += Checkbox_Checked.Width + 4;
                // With the checkbox, icon and text, the width is checkbox width + 4, plus icon
                // width + 4, plus measured text width.
                if (TextListSmall != null)
                    nWidth += TextListSmall.Width + 4;
                
                // The measure font is a regular copy of the view font and is disposed here,
                // whereas DrawCell draws with the view font itself.
                using (Font font = new Font(treeTableView.Font, FontStyle.Regular))
                {
                    // A width of -1 means no wrapping width, so the text is measured as one line,
                    // including trailing spaces from STRING_FORMAT.
                    nWidth += (int)g.MeasureString(data.Text, font, -1, STRING_FORMAT).Width;
                }
            }

            return nWidth;
        }

        /// <summary>
        /// Retrieves a rectangle representing the editing area.
        /// </summary>
        /// <param name="node">The node containing the cell.</param>
        /// <param name="nColumnIndex">The index of the cell's column.</param>
        /// <param name="g">A graphics object that specifies the target device that is to draw the cells.</param>
        /// <returns>The cell's editing area.</returns>
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");

            // Editing uses the whole value area, so clicks on the checkbox and icon also count as
            // editing area.
            return node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
        }

        #endregion

        #region Drawing
        
        /// <summary>
        /// Draws the cell's value.
        /// </summary>
        /// <param name="node">The node containing the cell.</param>
        /// <param name="nColumnIndex">The index of the cell's column.</param>
        /// <param name="g">A graphics object that specifies the target device that is to draw the cells.</param>
        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (g == null) throw new ArgumentNullException("g");

            TreeTableView treeTableView = node.View;
            if (treeTableView == null) throw new ArgumentException("The node is not associated with a view.");

            ColoredCheckboxIconLabelData data = node.CellValues[nColumnIndex] as ColoredCheckboxIconLabelData;
            // r is a local copy; moving it past the checkbox and icon does not change the node's
            // bounds.
            Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);

            if (data != null)
            {

                //Draw the checkbox:
                Image imgCheckboxChecked = GetImageForCheckState(data.Selected);
                // The checkbox is centred vertically in the cell and drawn at its own size, with
                // no scaling.
                Rectangle checkBoxRect = new Rectangle(r.Left, r.Top + (r.Height - imgCheckboxChecked.Height) / 2, imgCheckboxChecked.Width, imgCheckboxChecked.Height);
                g.DrawImageUnscaled(imgCheckboxChecked, checkBoxRect);
                // The checkbox has no gap after it, and the icon's 3-pixel offset provides the
                // spacing.
                r.X += imgCheckboxChecked.Width;
                r.Width -= imgCheckboxChecked.Width;

                //Draw the icon:
                Icon iIcon = TextListSmall;
                // An enumeration list takes priority when both flags are set.
                if (data.TextListEnumeration)
                    iIcon = TextListEnumerationSmall;
                else if (data.GlobalTextList)
                    iIcon = GlobalTextListSmall;

                // The icon and its 6-pixel advance are skipped together, so the label starts right
                // after the checkbox when no icon is loaded.
                if (TextListSmall != null)
                {
                    // The chosen icon is drawn in a rectangle sized from TextListSmall, so the
                    // other icons are scaled to that size.
                    Rectangle iconRect = new Rectangle(r.Left + 3, r.Top + (r.Height - TextListSmall.Height) / 2, TextListSmall.Width, TextListSmall.Height);
                    g.DrawIcon(iIcon, iconRect);
                    r.X += TextListSmall.Width + 6;
                    r.Width -= TextListSmall.Width + 6;
                }

                //Draw the label:
                using (Brush brush = new SolidBrush(Color.Black))
                {
                    // The text is drawn in black whatever the view's fore colour or selection
                    // state is, and is cut with an ellipsis if r is too narrow.
                    g.DrawString(data.Text, treeTableView.Font, brush, r, STRING_FORMAT);
                }				
            }
        }
        #endregion

        #region Dealing with Strings

        /// <summary>
        /// Retrieves a string representation of the passed cell value.
        /// </summary>
        /// <param name="node">The node containing the cell.</param>
        /// <param name="nColumnIndex">The index of the column containing the cell.</param>
        /// <returns>The cell's string representation.</returns>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null) throw new ArgumentNullException("node");

            ColoredCheckboxIconLabelData checkBoxIconLabel = node.CellValues[nColumnIndex] as ColoredCheckboxIconLabelData;

            // An empty string is returned when the cell has no such data.
            if (checkBoxIconLabel == null)
                return string.Empty;		// May happen during copy and paste

            return checkBoxIconLabel.Text;
        }

        /// <summary>
        /// Determines whether tool tips are activated for a cell.
        /// </summary>
        /// <param name="node">The node containing the cell.</param>
        /// <param name="nColumnIndex">The index of the cell's column.</param>
        /// <returns>True if the renderer renders any tool tip; otherwise, false.</returns>
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Gets the type of the renderer.
        /// </summary>
        public string RendererType
        {
            // This identifies the renderer type and has to stay stable for anything that looks it
            // up by name.
            get { return "RemoteAlarmsColoredCheckboxIconLabel"; }
        }

        private static Image GetImageForCheckState(bool bSelected)
        {
            if (bSelected)
                return Checkbox_Checked;
            else
                return Checkbox_Unchecked;
        }

		#endregion

		#endregion
    }
}

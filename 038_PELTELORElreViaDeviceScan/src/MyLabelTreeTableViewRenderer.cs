/*
 * Draws tree-table cells for scanned devices, coloring and styling the text from the state of the
 * DeviceScanNode behind each view node. DrawCell fills the background, then asks GetForeColorBrush
 * and GetFontStyle for the text brush and style, so both rule sets feed one drawing pass. The
 * first two columns follow the device comparison flags, and later columns follow per-parameter
 * entries in AdditionalInfo matched by column index. A single shared instance is exposed through
 * NormalString.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using _3S.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceScan
{
	class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// bPathEllipses is passed straight to the base label renderer.
		/// </summary>
		public MyLabelTreeTableViewRenderer(Boolean bPathEllipses)
			: base(bPathEllipses)
		{
		}

		/// <summary>
		/// Gets the color used to draw the foreground of a cell.
		/// </summary>
		/// <param name="node">The node that contains the cell.</param>
		/// <param name="nColumnIndex">The zero-based index of the column that contains the cell.</param>
		/// <returns>The color used to draw the foreground of the cell.</returns>
		protected override Brush GetForeColorBrush(
			TreeTableViewNode node, int nColumnIndex)
		{
			//model node
			DeviceScanNode pModelNode = node.View.GetModelNode(node) as DeviceScanNode;
			// Columns 0 and 1 (name and type) take the comparison colors; when pModelNode is null
			// these columns skip both branches and use the base brush.
			if (nColumnIndex < 2 && pModelNode != null)
			{
				if (pModelNode.ItemData.bShowDifferencesActive)
				{
                    // With differences shown, an error or a mismatch gives red and a match gives
                    // green; when differences are hidden the text is a very light tint of the
                    // view's fore color.
                    if(pModelNode.ItemData.bDeviceError || !pModelNode.ItemData.bDeviceIsEqual)
						return new SolidBrush(Color.Red);
					else if (pModelNode.ItemData.bDeviceIsEqual)
                        return new SolidBrush(Color.Green);
				}
				return new SolidBrush(ControlPaint.LightLight(((Control)node.View).ForeColor));
			}
            else if (pModelNode?.ItemData.AdditionalParams != null)
            {
                // For a later column, orange marks an additional parameter whose value differs
                // from the configuration; a parameter without an AdditionalInfo entry keeps the
                // base color.
                foreach (DeviceScanAdditionalParameters devDescAdditional in pModelNode.ItemData.AdditionalParams)
                {
                    if (devDescAdditional.nColumnIndex == nColumnIndex)
                    {
                        if (pModelNode.ItemData.AdditionalInfo.ContainsKey(devDescAdditional))
                        {
                            if (!pModelNode.ItemData.AdditionalInfo[devDescAdditional].bValueEqualToConfig)
                            {
                                return new SolidBrush(Color.Orange);
                            }
                        }
                    }
                }
            }
            return base.GetForeColorBrush(node, nColumnIndex);
		}

		/// <summary>
		/// Gets the <see cref="FontStyle"/> used to draw the text of a cell.
		/// </summary>
		/// <param name="node">The node that contains the cell.</param>
		/// <param name="nColumnIndex">The zero-based index of the column that contains the cell.</param>
		/// <returns>The <see cref="FontStyle"/> used to draw the text of the cell.</returns>
		protected override FontStyle GetFontStyle(
			TreeTableViewNode node, int nColumnIndex)
		{
			DeviceScanNode pModelNode = node.View.GetModelNode(node) as DeviceScanNode;
			// Name and type become italic when differences are shown and the device does not
			// match, and bold when more than one description is available, so both styles can
			// combine.
			if (nColumnIndex < 2)
			{
				FontStyle style = base.GetFontStyle(node, nColumnIndex);
				if (pModelNode != null)
				{
					if (pModelNode.ItemData.bShowDifferencesActive && !pModelNode.ItemData.bDeviceIsEqual)
						style = style | FontStyle.Italic;
					if (pModelNode.ItemData.DevDescCount > 1)
						style = style | FontStyle.Bold;
					return style;
				}
			}
            else if (pModelNode?.ItemData.AdditionalParams != null)
            {
                // Additional-parameter columns become italic once the matching AdditionalInfo
                // entry is marked as edited.
                foreach (DeviceScanAdditionalParameters devDescAdditional in pModelNode.ItemData.AdditionalParams)
                {
                    if (devDescAdditional.nColumnIndex == nColumnIndex)
                    {
                        if (pModelNode.ItemData.AdditionalInfo.ContainsKey(devDescAdditional))
                        {
                            if (pModelNode.ItemData.AdditionalInfo[devDescAdditional].bEdited)
                            {
                                return base.GetFontStyle(node, nColumnIndex) | FontStyle.Italic;
                            }
                        }
                    }
                }
            }
            return base.GetFontStyle(node, nColumnIndex);
		}

		// private static variables

		private static ITreeTableViewRenderer s_normalString = new MyLabelTreeTableViewRenderer(false);
		/// <summary>
		/// Longer text is cut to this many characters before drawing.
		/// </summary>
		private static readonly int MAX_STRING_LENGTH = 4096;
		/// <summary>
		/// One shared renderer without path ellipses, used for the name and type columns of the
		/// scan model.
		/// </summary>
		public static ITreeTableViewRenderer NormalString
		{
			get { return s_normalString; }
		}

        public override void DrawCell(
            TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            TreeTableView pView = node.View;
            if (pView == null)
                throw new ArgumentException("The node is not associated with a view.");
            DeviceScanNode pModelNode = node.View.GetModelNode(node) as DeviceScanNode;
            Boolean bDrawMultipleDesc = false;

            String state;
            state = ConvertToString(node.CellValues[nColumnIndex]);
            if (pModelNode != null && pModelNode.ItemData.DevDescCount > 1 && nColumnIndex == 1)
            {
                bDrawMultipleDesc = true;
            }
            // A null value draws nothing, not even the background fill.
            if (state != null)
            {
                // end-of-line chars are replaced with whitespaces to prevent shifting of lines out of a cell.
                // replace \r\n with 2 white spaces
                state = state.Replace("\r\n", "  ");
                // replace \r with 2 white spaces
                state = state.Replace("\r", "  ");
                // replace \n with 2 white spaces
                state = state.Replace("\n", "  ");
                StringFormat format = GetStringFormat(pView, nColumnIndex);
                Rectangle bounds = node.GetBounds(
					nColumnIndex, CellBoundsPortion.Label);
                // Insets the label area by two pixels on the left so the text does not touch the
                // cell edge.
                bounds.X += 2;
                bounds.Width -= 2;
                // Both brushes and the font are created on each call and disposed by these using
                // blocks.
                using (Brush backBrush = GetBackColorBrush(
					node, nColumnIndex))
                {
                    g.FillRectangle(backBrush, bounds);
                }
                using (Brush foreBrush = GetForeColorBrush(
					node, nColumnIndex))
				{
					using (Font font = new Font(pView.Font,
						GetFontStyle(node, nColumnIndex)))
					{
                        if (state.Length > MAX_STRING_LENGTH)
                        {
                            state = state.Substring(0, MAX_STRING_LENGTH);
                        }
						g.DrawString(state, font, foreBrush, bounds, format);
                        // The type column of a node with several descriptions gets a "..." marker
                        // in a 20-pixel strip at the right edge: label bounds at X 12 with width
                        // 198 put it at X 190 with width 20, one pixel lower.
                        if (bDrawMultipleDesc)
                        {
                            bounds.Y += 1;
                            bounds.Height -= 1;
                            bounds.X += (bounds.Width - 20);
                            bounds.Width = 20;
                            g.DrawString("...", font, foreBrush, bounds, format);
                        }
					}
                }
            }
        }
    }
}

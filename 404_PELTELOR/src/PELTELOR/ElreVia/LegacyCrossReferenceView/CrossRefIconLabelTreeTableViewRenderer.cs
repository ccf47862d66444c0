using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	/// <summary>
	/// Renderer for cells whose value is a CrossRefIconLabelTreeTableViewCellData.
	/// </summary>
	internal class CrossRefIconLabelTreeTableViewRenderer : IconLabelTreeTableViewRenderer
	{
		#region Constants

		/// <summary>
		/// Maximum length of a cell value
		/// </summary>
		private static readonly int MAX_STRING_LENGTH = 4096;

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public CrossRefIconLabelTreeTableViewRenderer() : base(false)
		{
		}

		#endregion

		#region Operations

		/// <summary>
		/// Draws the content of a cell that contains a CrossRefIconLabelTreeTableViewCellData in the cell value.
		/// </summary>
		/// <param name="node">The node that contains the cell value.</param>
		/// <param name="nColumnIndex">The index of the cell.</param>
		/// <param name="g">The graphics context to draw to.</param>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (g == null) throw new ArgumentNullException("g");

			TreeTableView view = node.View;
			if (view == null) 
				throw new ArgumentException("The node is not associated with a view.");

			// Cell values of any other type draw nothing.
			CrossRefIconLabelTreeTableViewCellData cellData = node.CellValues[nColumnIndex] as CrossRefIconLabelTreeTableViewCellData;
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);

			if (cellData != null)
			{
				// draw the icon
				if (cellData.Image != null)
				{
					// The icon is drawn only if the cell is wider than the small icon plus 4
					// pixels. It sits 2 pixels from the left and is centred vertically. For
					// example, a 16-pixel icon in a 20-pixel cell is drawn at top + 2.
					if (bounds.Width > SystemInformation.SmallIconSize.Width + 4)
					{
						g.DrawImageUnscaled(cellData.Image,
							bounds.Left + 2,
							bounds.Top + (bounds.Height - SystemInformation.SmallIconSize.Height) / 2,
							SystemInformation.SmallIconSize.Width,
							SystemInformation.SmallIconSize.Height);
					}
				}

				// draw the string
				string stLabelToDisplay = cellData.Label; 
				// The text is shifted by the icon width plus 6 even when no icon is drawn, so
				// labels line up in every row. With a 16-pixel icon this offset is 22 pixels.
				bounds.X += SystemInformation.SmallIconSize.Width + 6;
				bounds.Width -= SystemInformation.SmallIconSize.Width + 6;
				if (stLabelToDisplay != null && bounds.Width > 0)
				{
					// Each line break becomes two spaces so the label stays on one line. "\r\n" is
					// replaced first, so that it does not turn into four spaces.
					stLabelToDisplay = stLabelToDisplay.Replace("\r\n", "  ");
					stLabelToDisplay = stLabelToDisplay.Replace("\r", "  ");
					stLabelToDisplay = stLabelToDisplay.Replace("\n", "  ");

					StringFormat sf = this.GetStringFormat(view, nColumnIndex);
					// The background is filled only behind the text area, not behind the icon.
					using (Brush brush = this.GetBackColorBrush(node, nColumnIndex))
						g.FillRectangle(brush, bounds);
					using (Brush brush = this.GetForeColorBrush(node, nColumnIndex))
					{
						using (Font font = new Font(view.Font, this.GetFontStyle(node, nColumnIndex)))
						{
							// Long labels are cut to MAX_STRING_LENGTH characters before drawing.
							if (stLabelToDisplay.Length > MAX_STRING_LENGTH)
								stLabelToDisplay = stLabelToDisplay.Substring(0, MAX_STRING_LENGTH);

							g.DrawString(stLabelToDisplay, font, brush, bounds, sf);
						}
					}
				}
			}
		}

		/// <summary>
		/// Converts the cell value to an appropriate string representation.
		/// </summary>
		/// <param name="value">The cell value to convert.</param>
		/// <returns>The string representaion of the object.</returns>
		protected override string ConvertToString(object value)
		{
			CrossRefIconLabelTreeTableViewCellData cellData = value as CrossRefIconLabelTreeTableViewCellData;

			// Values that are not cell data convert to an empty string.
			if (cellData == null)
				return String.Empty;
			else
				return base.ConvertToString(cellData.Label);
		}

		#endregion

		#region Static

		/// <summary>
		/// A single renderer instance is shared by every column that uses NormalString.
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new CrossRefIconLabelTreeTableViewRenderer();

		/// <summary>
		/// Normal, value based object representation.
		/// </summary>
		public static ITreeTableViewRenderer NormalString { get { return s_normalString; } }

		#endregion
	}
}

using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
	/// <summary>
	/// Renderer to draw single icon-tree. nearly the same as SimpleIconTreeTableViewRenderer, but draw Icon Centered
	/// </summary>
	public class SingleIconTreeTableViewRenderer : ITreeTableViewRenderer
	{
		/// <summary>
		/// Singleton Implementation for a Padlock Renderer
		/// </summary>
		public static ITreeTableViewRenderer Padlock
		{
			get {return s_Padlock;}
		}
		/// <summary>
		/// The renderer has no fields, so one shared instance can serve every column.
		/// </summary>
		private static ITreeTableViewRenderer s_Padlock = new SingleIconTreeTableViewRenderer();
		
		/// <summary>
		/// Draws a cell's content.
		/// </summary>
		/// <param name="node">The node whose cell content should be drawn.</param>
		/// <param name="nColumnIndex">The index of the column in which the element should be drawn.</param>
		/// <param name="g">Graphics object to be used for drawing.</param>
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if(node == null)
			{
				throw new ArgumentNullException("node");
			}
			if(g == null)
			{
				throw new ArgumentNullException("g");
			}
			if(node.View == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			// A cell that is not icon-label data, or that has no image, draws nothing.
			IconLabelTreeTableViewCellData cellData =
				node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;
			
			Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Total);

			if(cellData != null && cellData.Image != null)
			{
				// The icon is drawn only when the cell is more than 4 px wider than a small icon;
				// narrower cells stay empty.
				if (nodeBounds.Width > (SystemInformation.SmallIconSize.Width + 4))
				{
					// Example: a 60 px cell with a 16 px icon gives 30 - 8 = 22, so the icon spans
					// 22 to 38. With a row height of 20 the top offset is 1 + (20 - 16) / 2 = 3.
					int spaceLeft = nodeBounds.Width/2 - (SystemInformation.SmallIconSize.Width/2);
					g.DrawImageUnscaled(cellData.Image, nodeBounds.Left + spaceLeft, nodeBounds.Top + 1 + ((nodeBounds.Height - SystemInformation.SmallIconSize.Height)/2), SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
				}
			}
			
		}

		/// <summary>
		/// Creates a string representation of the cell value. 
		/// </summary>
		/// <remarks>
		/// No use in this class.
		/// </remarks>
		/// <param name="node">The node whose cell value should be converted.</param>
		/// <param name="nColumnIndex">The index of the column to convert.</param>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			// The cell shows only an icon, so it has no text to offer.
			return string.Empty;
		}

		/// <summary>
		/// Returns the required width of the cell.
		/// </summary>
		/// <param name="node">The node whose cell should be examined.</param>
		/// <param name="nColumnIndex">The index of the column to examine.</param>
		/// <param name="g">Graphics object to use.</param>
		/// <returns>The required width in pixels.</returns>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return SystemInformation.SmallIconSize.Width;
		}

		/// <summary>
		/// Returns the area of the cell that could be used for editing.
		/// </summary>
		/// <param name="node">The node whose cell should be examined.</param>
		/// <param name="nColumnIndex">The index of the column to examine.</param>
		/// <param name="g">Graphics object to use.</param>
		/// <returns>The edit area in pixels.</returns>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if(node == null)
			{
				throw new ArgumentNullException("node");
			}
			return(node.GetBounds(nColumnIndex, CellBoundsPortion.Content));
		}
	}
}

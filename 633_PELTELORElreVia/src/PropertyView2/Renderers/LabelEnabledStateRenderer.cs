/*
 * Label renderer that draws a cell's text on one line, either in the normal colors or in a fixed
 * gray when constructed as disabled. Cells whose value converts to null are not painted at all,
 * not even their background.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;

namespace PELTELOR.ElreVia.PropertyView2.Renderers
{
	public class LabelEnabledStateRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Fixed at construction and chosen per instance, not per node.
		/// </summary>
		readonly bool _bEnabled;

		public LabelEnabledStateRenderer(bool bEnabled) : base(false)
		{
			_bEnabled = bEnabled;
		}
		public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if(node == null) throw new ArgumentNullException("node");
			if(g == null) throw new ArgumentNullException("g");

			ITreeTableView view = node.View;
			if(view == null) throw new ArgumentException("The node is not associated with a view.");
			// A null result skips all drawing, including the background fill.
			string stRepresentation = ConvertToString(node.CellValues[nColumnIndex]);
			if(stRepresentation != null)
			{
				// Convert Infomation Control Format to Simple Text
					stRepresentation = stRepresentation.Replace("\r\n", "  ");
					// Carriage-return/line-feed pairs have already been turned into two spaces
					// above, so only lone CR and LF characters remain to replace here.
					stRepresentation = stRepresentation.Replace("\r", "  ");
					stRepresentation = stRepresentation.Replace("\n", "  ");
					
				StringFormat stringFormat = GetStringFormat(view, nColumnIndex);
				Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
				// Remove space caused by controls in first column
				nodeBounds.X += 2;
				// Two pixels come off the left edge, for example a cell at X 10, width 100 is
				// drawn at X 12, width 98.
				nodeBounds.Width -= 2;
				// Fills the adjusted cell area with the background before the text is drawn over
				// it.
				using(Brush background = GetBackColorBrush(node, nColumnIndex))
				{
					g.FillRectangle(background, nodeBounds);
				}
				Brush foreground;
				if(_bEnabled)
				{
					foreground = GetForeColorBrush(node, nColumnIndex);
				}
				else
				{
					// Disabled text uses opaque RGB 170,170,170, whatever the node's colors are.
					foreground = new SolidBrush(Color.FromArgb(255, 170, 170, 170));
				}
				// Disposes whichever brush was chosen, the base-supplied one or the gray one.
				using(foreground)
				using(Font font = new Font(view.Font, this.GetFontStyle(node, nColumnIndex)))
				{
					g.DrawString(stRepresentation, font, foreground, nodeBounds,
						stringFormat);
				}
			}
		}
	}
}

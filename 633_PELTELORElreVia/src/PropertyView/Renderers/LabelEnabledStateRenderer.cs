#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

#endregion

namespace PELTELOR.ElreVia.PropertyView.Renderers
{
	/// <summary>
	/// A renderer for simple string values with the additional option to render one raw
	/// for enabled textbox and one raw for disabled textbox.
	/// </summary>
	public class LabelEnabledStateRenderer : LabelTreeTableViewRenderer
	{

		// 633's tree-table view calls renderers with its interface node type.
		public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			DrawCell((TreeTableViewNode)node, nColumnIndex, g);
		}
		// Local members
		private static Brush blackBrush = new SolidBrush(Color.Black);

		/// <summary>
		/// When false, the text is always drawn in fixed grey, whatever the node's fore colour.
		/// </summary>
		private readonly bool _bEnabled;

		// Constructors

		/// <summary>
		/// Default public constructor
		/// </summary>
		public LabelEnabledStateRenderer(bool bEnabled) : base(false)
		{
			_bEnabled = bEnabled;
		}

		// Local methods

		/// <summary>
		/// Renders the value portion of the specified cell
		/// </summary>
		/// <param name="node">The node that contains the cell</param>
		/// <param name="nColumnIndex">The zero based column index</param>
		/// <param name="g">The Graphics object to draw on</param>
		public void DrawCell(
			TreeTableViewNode node, 
			int nColumnIndex,
			Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}
			TreeTableView view = node.ViewImpl;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			// A null conversion result draws nothing, not even the background.
			string stText = ConvertToString(node.CellValues[nColumnIndex]);
			if (stText != null)
			{
				// Replace '\r' and '\n'
				stText = stText.Replace("\r\n", "  ");
				// "\r\n" is replaced before the single characters, so a CRLF pair becomes two
				// spaces rather than four.
				stText = stText.Replace("\r", "  ");
				stText = stText.Replace("\n", "  ");
				StringFormat stringFormat = GetStringFormat(view, nColumnIndex);
				Rectangle boundsRect = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
				// Move X by 2 pixels
				boundsRect.X += 2;
				boundsRect.Width -= 2;
				// Background
				using (Brush backBrush = GetBackColorBrush(node, nColumnIndex))
				{
					g.FillRectangle(backBrush, boundsRect);
				}
				// Foreground
				Brush foreBrush;
				if (_bEnabled)
				{
					foreBrush = GetForeColorBrush(node, nColumnIndex);
				}
				else
				{
					foreBrush = new SolidBrush(Color.FromArgb(0xFF, 0xAA, 0xAA, 0xAA));
				}
				using (foreBrush)
				using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
				{
					g.DrawString(stText, font, foreBrush, boundsRect, stringFormat);
				}
			}
		}
	}
}

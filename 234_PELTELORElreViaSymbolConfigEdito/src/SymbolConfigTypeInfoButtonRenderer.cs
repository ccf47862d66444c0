/*
 * Draws a flat "..." button, inset by one pixel on every side, in cells whose value is a
 * SymbolConfigVariableTreeTableNode, and draws nothing in other cells. The column asks for a fixed
 * width of 23 pixels. The private constructor leaves Singleton as the only instance.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	class SymbolConfigTypeInfoButtonRenderer : LabelTreeTableViewRenderer
	{
		private SymbolConfigTypeInfoButtonRenderer()
			: base(false)
		{
			// nothing to do
		}
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return 23;
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// Any exception thrown while drawing is swallowed, so a failed paint can leave the
			// cell partly drawn.
			try
			{
				if (node.CellValues[nColumnIndex] is SymbolConfigVariableTreeTableNode)
				{
					Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
					bounds.X += 1;
					bounds.Y += 1;
					bounds.Width -= 2;
					bounds.Height -= 2;

					ControlPaint.DrawButton(g, bounds, ButtonState.Flat);					
					g.DrawString("...", node.View.Font, Brushes.Black, bounds, _centerFormat);

				}
			}
			catch { }
		}

		internal static readonly SymbolConfigTypeInfoButtonRenderer Singleton = new SymbolConfigTypeInfoButtonRenderer();

	}
}

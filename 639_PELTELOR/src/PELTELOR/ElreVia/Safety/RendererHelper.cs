/*
 * Draws a tree table cell as commented-out text. It fills the cell background with the given
 * brush, then draws the text in italics, using the margin font from the options and the comment
 * foreground color.
 */
namespace PELTELOR.ElreVia.Safety
{
	using System;
	using System.Drawing;
	using PELTELOR.ElreVia.Safety.NWLImplementation;
	using PELTELOR.ElreVia.Controls.Controls;
		
	public static class RendererHelper
	{
		public static void DrawOutCommentedText(TreeTableViewNode node, int nColumnIndex, Graphics g, string stText, StringFormat format, Brush brushFill )
		{
			using (Font font = new Font(
				OptionsHelper.MarginFont,
				OptionsHelper.MarginFontSize,
				OptionsHelper.MarginFontStyle))
			{
				Color cText = OptionsHelper.CommentForegroundColor;
				// A null text draws nothing at all, not even the background fill.
				if (stText != null)
				{
					// Each line break becomes two spaces, so the text stays on one line; "\r\n" is
					// replaced before the single characters, so it gives two spaces rather than
					// four.
					stText = stText.Replace("\r\n", "  ");
					stText = stText.Replace("\r", "  ");
					stText = stText.Replace("\n", "  ");
					Rectangle rBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Background);
					// The fill and text area start 2 pixels to the right while keeping the same
					// right edge.
					rBounds.X += 2;
					rBounds.Width -= 2;
					g.FillRectangle(brushFill, rBounds);

					using (Brush brushText = new SolidBrush(cText))
					using (Font fontTemp = new Font(font, FontStyle.Italic))
					{
						g.DrawString(
							stText,
							fontTemp,
							brushText,
							rBounds,
							format);
					}
				}
			}
		}		
	}
}

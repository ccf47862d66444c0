/*
 * Draws input-assistant items in a tree table view cell: an icon at the left, then the name.
 * Selectable items are drawn bold, with the substring returned by a supplied delegate highlighted
 * in yellow. GetPreferredWidth and GetEditableArea use the same small-icon offsets that DrawCell
 * uses, so measured and drawn positions stay close.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Used to render items in the input assistant popup window.
	/// </summary>
	internal class InputAssistantItemRenderer : ITreeTableViewRenderer
	{
		/// <summary>
		/// One shared format: no wrapping, trailing spaces measured, '&amp;' shown literally, text
		/// vertically centred and cut with an ellipsis on overflow.
		/// </summary>
		private static readonly StringFormat LEFT_FORMAT;

		static InputAssistantItemRenderer()
		{
			LEFT_FORMAT = new StringFormat(StringFormat.GenericTypographic);
			LEFT_FORMAT.Alignment = StringAlignment.Near;
			LEFT_FORMAT.FormatFlags =
				StringFormatFlags.MeasureTrailingSpaces |
				StringFormatFlags.NoWrap;
			LEFT_FORMAT.HotkeyPrefix = HotkeyPrefix.None;
			LEFT_FORMAT.LineAlignment = StringAlignment.Center;
			LEFT_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
		}

		/// <summary>
		/// Called on each draw of a selectable item to get the current filter text; it may be null,
		/// which turns highlighting off.
		/// </summary>
		private Func<string> _highlightSubstringDelegate;

		internal InputAssistantItemRenderer(Func<string> highlightSubstringDelegate)
		{
			_highlightSubstringDelegate = highlightSubstringDelegate;
		}

		#region ITreeTableViewRenderer Members

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}
			TreeTableView view = node.View;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			IInputAssistantItem item = node.CellValues[nColumnIndex] as IInputAssistantItem;
			// Width is icon + 6, then the name (bold if selectable) + 12, then + 2; a 16 px icon
			// and a 50 px name give 86.
			int width = SystemInformation.SmallIconSize.Width + 6;
            if (item != null && item.Name != null)
            {
				if (item.Selectable)
				{
					using (Font boldFont = new Font(view.Font, System.Drawing.FontStyle.Bold))
					{
						width += (int)g.MeasureString(item.Name, boldFont, -1, LEFT_FORMAT).Width;
					}
				}
				else
				{
					width += (int)g.MeasureString(item.Name, view.Font, -1, LEFT_FORMAT).Width;
				}
				width += 12;
			}
			width += 2;
			return width;
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// The editable part begins 4 px past the small icon's width.
			Rectangle view = node.GetBounds(nColumnIndex, CellBoundsPortion.CELL_VALUE);
			view.X += SystemInformation.SmallIconSize.Width + 4;
			view.Width -= SystemInformation.SmallIconSize.Width + 4;
			return view;
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}
			TreeTableView view = node.View;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			IInputAssistantItem item = node.CellValues[nColumnIndex] as IInputAssistantItem;
			Rectangle cellRect = node.GetBounds(nColumnIndex, CellBoundsPortion.CELL_VALUE);
			if (item != null)
			{
				if (item.Icon != null)
				{
					// Rect
					Rectangle iconRect = new Rectangle(
						cellRect.Left + 2, cellRect.Top + (cellRect.Height - SystemInformation.SmallIconSize.Height) / 2,
						SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);

					// Draw Icon
					g.DrawIcon(item.Icon, iconRect);
				}
                // The text area always skips the icon column, even when the item has no icon.
                cellRect.X += SystemInformation.SmallIconSize.Width + 6;
                cellRect.Width -= SystemInformation.SmallIconSize.Width + 6;
                if (item.Name != null)
				{
                    int nameWidth = 0;
                    using (Brush brush = new SolidBrush(view.ForeColor))
                    {
						if (item.Selectable)
						{
							using (Font boldFont = new Font(view.Font, System.Drawing.FontStyle.Bold))
							{
								// Highlight search pattern

								string highlightText = _highlightSubstringDelegate != null ? _highlightSubstringDelegate() : null;
								string drawText = item.Name;
								// With a delegate present, an item carrying a namespace is drawn
								// as "Namespace.Name", so the filter can also match inside the
								// namespace.
								if (_highlightSubstringDelegate != null && item is IInputAssistantItem5)
								{
									IInputAssistantItem5 item5 = item as IInputAssistantItem5;
									if (!String.IsNullOrEmpty(item5.Namespace))
									{
										drawText = item5.Namespace + "." + item5.Name;
									}
								}
								int index = !String.IsNullOrEmpty(highlightText) ? drawText.IndexOf(highlightText, StringComparison.OrdinalIgnoreCase) : -1;
								if (index >= 0)
								{
									string pre = drawText.Substring(0, index);
									string filter = drawText.Substring(index, highlightText.Length);
									// Measuring between '<' and '>' and subtracting the width of
									// "<>" cancels the extra width TextRenderer adds around any
									// measured string.
									int preWidth = TextRenderer.MeasureText("<" + pre + ">", boldFont).Width - TextRenderer.MeasureText("<>", boldFont).Width;
									int textWidth = TextRenderer.MeasureText("<" + filter + ">", boldFont).Width - TextRenderer.MeasureText("<>", boldFont).Width;

									int nameWidthBeforeTrimming = (int)g.MeasureString(item.Name, boldFont, cellRect.Width, LEFT_FORMAT).Width;
									int nameWidthWithoutTrimming = (int)g.MeasureString(item.Name, boldFont, int.MaxValue, LEFT_FORMAT).Width;

									int maxVisibleWidth = cellRect.Width;
									// When the full name does not fit in the cell, the width of
									// the ellipsis is kept free so the highlight does not run
									// under it.
									if (nameWidthWithoutTrimming + 6 > nameWidthBeforeTrimming)
									{
										maxVisibleWidth -= TextRenderer.MeasureText("<...>", boldFont).Width - TextRenderer.MeasureText("<>", boldFont).Width;
									}

									int calcWidth = cellRect.X + preWidth;
									// The highlight is drawn only when at least 12 px remain after
									// the prefix; otherwise it is skipped.
									if (calcWidth + 12 < cellRect.X + maxVisibleWidth) // show at least 2 chars
									{
										// Clips the highlight at the visible edge: with X=100,
										// visible width 80, prefix 50 and match 40, 190 exceeds
										// 180, so the width becomes 30.
										if (calcWidth + textWidth > cellRect.X + maxVisibleWidth)
										{
											//cut the textWidth, so that it will be cut fron the right side by text out text bounds.
											textWidth -= (calcWidth + textWidth) - (cellRect.X + maxVisibleWidth);
										}

										g.FillRectangle(Brushes.Yellow, new Rectangle(cellRect.X + preWidth, cellRect.Y, textWidth, cellRect.Height));
									}
								}
								// The text is drawn after the highlight rectangle so that it
								// appears on top of the yellow fill.
								g.DrawString(drawText, boldFont, brush, cellRect, LEFT_FORMAT);
								nameWidth = (int)g.MeasureString(item.Name, boldFont, -1, LEFT_FORMAT).Width;
								// The selectable path ends here, so the offset adjustment below
								// runs only for non-selectable items.
								return;
							}
						}
						// Non-selectable items use the view's normal font and are never
						// highlighted.
						g.DrawString(item.Name, view.Font, brush, cellRect, LEFT_FORMAT);
						nameWidth = (int)g.MeasureString(item.Name, view.Font, -1, LEFT_FORMAT).Width;
					}
					cellRect.X += nameWidth + 12;
					cellRect.Width -= nameWidth + 12;
				}
			}
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			IInputAssistantItem item = node.CellValues[nColumnIndex] as IInputAssistantItem;
			if (item == null)
			{
				// Cells that do not hold an input-assistant item give an empty string.
				return string.Empty;
			}
			return item.Name;
		}
		#endregion
	}
}

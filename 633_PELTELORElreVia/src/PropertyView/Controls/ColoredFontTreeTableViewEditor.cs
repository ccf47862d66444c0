/*
 * Edits a cell holding a ColorFont with a panel that contains a text box and a "..." button. The
 * text box shows the font as converter text; the button opens a FontDialog. BeginEdit builds the
 * panel, tags the text box with the cell's ColorFont and tags the button with the node and column.
 * AcceptEdit later parses the text box back through the font's TypeConverter, while the button
 * path ends the edit itself and writes the dialog result straight into the model node. Both write
 * paths store fonts in pixel units, whereas the text box shows sizes in points.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using PropertyView2 = PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	public class ColoredFontTreeTableViewEditor : PropertyView2.ITreeTableViewEditor
	{
		/// <summary>
		/// Passed to FontDialog.ShowColor; the parameterless constructor keeps it true.
		/// </summary>
		private readonly bool _bShowColor = true;

		public ColoredFontTreeTableViewEditor(bool bShowColor)
		{
			_bShowColor = bShowColor;
		}

		public ColoredFontTreeTableViewEditor()
		{
		}

		/// <summary>
		/// Returns an empty panel when the node or its view is missing; otherwise the panel fills
		/// the cell label bounds, with the text box on the left and the button on the right.
		/// </summary>
		public Control BeginEdit(PropertyView2.ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			Panel panel = new Panel();
			if (node != null && node.View != null)
			{
				PropertyView2.ITreeTableView view = node.View;
				NodeIndexCellData nodeIndexCellData = new NodeIndexCellData(node, nColumnIndex);
				// The cast throws if the cell holds anything other than a ColorFont; a null cell
				// value is replaced by a ColorFont without a font.
				ColorFont colorFont = (ColorFont)node.CellValues[nColumnIndex] ?? new ColorFont(Color.Black, null);
				HorizontalAlignment horizontalAlignment = view.Columns2[nColumnIndex].TextAlign;
				Rectangle bounds = node.GetBounds(nColumnIndex, PropertyView2.CellBoundsPortion.CellLabel);
				TextBox textBox = new TextBox();
				Button button = new Button();
				panel.Bounds = bounds;
				if (colorFont.Font != null)
				{
					// Rebuilt in points so the text shown in the box names a point size, which
					// AcceptEdit turns back into pixels; the new Font is assigned onto the
					// ColorFont taken from the cell.
					colorFont.Font = new Font(colorFont.Font.Name, colorFont.Font.SizeInPoints, colorFont.Font.Style, GraphicsUnit.Point);
				}
				string text = "...";
				// Button width is three times the view font's point size, truncated: an 8.25 pt
				// font gives 24 px.
				int num = (int)(view.Font.SizeInPoints * 3f);
				button.FlatStyle = FlatStyle.Standard;
				button.Text = text;
				button.Size = new Size(num, bounds.Height);
				button.Location = new Point(bounds.Width - num, 0);
				button.Font = view.Font;
				button.Tag = nodeIndexCellData;
				button.Click += new EventHandler(OnFontButtonClick);
				// The text box takes the remaining width, so the two controls together fill the
				// cell.
				bounds.Width -= num;
				textBox.AutoSize = false;
				textBox.BackColor = view.BackColor;
				textBox.BorderStyle = BorderStyle.FixedSingle;
				textBox.Size = new Size(bounds.Width, bounds.Height);
				textBox.Location = Point.Empty;
				textBox.Font = view.Font;
				textBox.ForeColor = view.ForeColor;

				// '\0' means the edit started without a typed key, so the current font text is
				// shown and fully selected; otherwise the typed character replaces it and the
				// caret sits after it.
				if (cImmediate == '\0')
				{
					textBox.Text = ((colorFont.Font == null) ? string.Empty : ConvertToString(colorFont.Font));
					textBox.TextAlign = horizontalAlignment;
					textBox.Tag = colorFont;
					textBox.SelectAll();
				}
				else
				{
					textBox.Text = cImmediate.ToString();
					textBox.TextAlign = horizontalAlignment;
					textBox.Tag = colorFont;
					textBox.Select(1, 0);
				}
				// The text box must be added first, because AcceptEdit looks for it at
				// Controls[0].
				panel.Controls.Add(textBox);
				panel.Controls.Add(button);
			}
			return panel;
		}

		/// <summary>
		/// Ends the in-cell edit before the modal dialog, then writes the chosen font and color to
		/// the model node directly, so dialog changes do not go through AcceptEdit. Cancelling the
		/// dialog leaves the cell unchanged.
		/// </summary>
		private void OnFontButtonClick(object sender, EventArgs e)
		{
			Button button = sender as Button;
			FontDialog fontDialog = new FontDialog();
			fontDialog.ShowColor = _bShowColor;
			fontDialog.ShowEffects = true;
			NodeIndexCellData nodeIndexCellData = button.Tag as NodeIndexCellData;
			if (nodeIndexCellData != null)
			{
				PropertyView2.ITreeTableView view = nodeIndexCellData.Node.View;
				if (view != null)
				{
					PropertyView2.ITreeTableNode modelNode = view.GetModelNode(nodeIndexCellData.Node);
					if (modelNode != null)
					{
						ColorFont colorFont = (ColorFont)nodeIndexCellData.Node.CellValues[nodeIndexCellData.ColumnIndex];
						// A null cell value opens the dialog in black with the dialog's own
						// default font.
						if (colorFont == null)
						{
							fontDialog.Color = Color.Black;
						}
						else
						{
							fontDialog.Font = colorFont.Font;
							fontDialog.Color = colorFont.Color;
						}
						nodeIndexCellData.Node.EndEdit(nodeIndexCellData.ColumnIndex, true);
						if (DialogResult.OK == fontDialog.ShowDialog((IWin32Window)view))
						{
							ColorFont colorFont2 = new ColorFont(Color.Black, null);
							colorFont2.Font = AssureFontInPixels(fontDialog.Font);
							colorFont2.Color = fontDialog.Color;
							modelNode.SetValue(nodeIndexCellData.ColumnIndex, colorFont2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Converts a point-sized font to pixels at 4/3 pixels per point (96 DPI): 9 pt becomes 12
		/// px and 12 pt becomes 16 px. Fonts in any other unit are returned as they are.
		/// </summary>
		private Font AssureFontInPixels(Font font)
		{
			Debug.Assert(font != null, "font != null");
			if (font.Unit == GraphicsUnit.Point)
			{
				return new Font(font.Name, font.SizeInPoints * 4f / 3f, font.Style, GraphicsUnit.Pixel);
			}
			return font;
		}

		/// <summary>
		/// Returns null when the panel has no text box, when the cell's ColorFont had no font, or
		/// when the text converts to null. The color always comes from the original ColorFont; only
		/// the font is taken from the text.
		/// </summary>
		public object AcceptEdit(PropertyView2.ITreeTableViewNode node, Control control)
		{
			if (0 < control.Controls.Count)
			{
				TextBox textBox = control.Controls[0] as TextBox;
				if (textBox != null)
				{
					ColorFont colorFont = (ColorFont)textBox.Tag;
					if (colorFont.Font != null)
					{
						ColorFont colorFont2 = new ColorFont(Color.Black, null);
						Font font = (Font)ConvertFromString(textBox.Text, colorFont.Font.GetType());
                        if (font == null)
                            return null;
						colorFont2.Font = AssureFontInPixels(font);
						colorFont2.Color = colorFont.Color;
						return colorFont2;
					}
				}
			}
			return null;
		}

		public bool OneClickEdit(PropertyView2.ITreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// A null value, or a type whose converter cannot produce a string, yields null.
		/// </summary>
		protected virtual string ConvertToString(object value)
		{
			if (value != null)
			{
				TypeConverter converter = TypeDescriptor.GetConverter(value);
				if (converter != null && converter.CanConvertTo(typeof(string)))
				{
					return converter.ConvertToString(value);
				}
			}
			return null;
		}

		/// <summary>
		/// Exceptions the converter throws on text it cannot parse are not caught here.
		/// </summary>
		protected virtual object ConvertFromString(string stText, Type type)
		{
			if (stText != null)
			{
				TypeConverter converter = TypeDescriptor.GetConverter(type);
				if (converter != null && converter.CanConvertFrom(typeof(string)))
				{
					return converter.ConvertFromString(stText);
				}
			}
			return null;
		}
	}
}

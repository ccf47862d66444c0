/*
 * Provides the in-place editor for a font-and-color cell value whose font is kept in pixels and
 * shown to the user in points. BeginEdit returns a panel holding a text box with the font's
 * converted text and a "..." button. The button's handler opens a font dialog and writes the
 * chosen font and color straight to the model node. AcceptEdit parses the text box back into a
 * font. The static fields hold the text from the most recent BeginEdit, so AcceptEdit depends on
 * BeginEdit having run first for the same edit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;

namespace PELTELOR.ElreVia.PropertyView2.Editors {

	/// <summary>
	/// An editor for editing a <see cref="ColorFontView"/>.
	/// </summary>
	public class ColorFontViewEditor : ITreeTableViewEditor {
		/// <summary>
		/// Shared single instance returned by ColorFontEditor.
		/// </summary>
		private static readonly ColorFontViewEditor s_fontEditor = new ColorFontViewEditor();
		/// <summary>
		/// Text before AdaptFontSize, set by each BeginEdit and shared by all edits; the latest
		/// BeginEdit wins.
		/// </summary>
		private static string s_stFontInit = string.Empty;
		/// <summary>
		/// Text after AdaptFontSize; AcceptEdit compares against it to detect an unchanged box.
		/// </summary>
		private static string s_stFontInitAdapted = string.Empty;

		/// <summary>
		/// An instance of this class.
		/// </summary>
		public static ITreeTableViewEditor ColorFontEditor { get { return s_fontEditor; } }

		public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) {
			if (node == null) {
				throw new ArgumentNullException(nameof(node));
			}

			ITreeTableView view = node.View;
			if (view == null) {
				throw new ArgumentException("The node is not associated with a view.");
			}

			// Travels on the button's Tag so the click handler can find the node and column again.
			NodeIndexCellData dataHolder = new NodeIndexCellData(node, nColumnIndex);
			// The cast throws if the cell does not hold a ColorFontView.
			ColorFontView nodeValue = (ColorFontView)node.CellValues[nColumnIndex];
			HorizontalAlignment textAlign = view.Columns2[nColumnIndex].TextAlign;
			Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
			Panel panel = new Panel();
			TextBox textbox = new TextBox();
			Button button = new Button();

			panel.Bounds = nodeBounds;
			// Builds a copy of the font in points so the converted text shows a point size.
			Font pointFont = new Font(nodeValue.Font.Name, nodeValue.Font.Unit == GraphicsUnit.Pixel ? nodeValue.Font.Size * 72f / 96f : nodeValue.Font.SizeInPoints, nodeValue.Font.Style, GraphicsUnit.Point);

			// Button width follows the view font, e.g. 9 pt gives 27 pixels.
			int iButtonWidth = (int)(view.Font.SizeInPoints * 3f);

			button.FlatStyle = FlatStyle.Standard;
			button.Text = "...";
			button.Size = new Size(iButtonWidth, nodeBounds.Height);
			button.Location = new Point(nodeBounds.Width - iButtonWidth, 0);
			button.Font = view.Font;
			button.Tag = dataHolder;
			button.Click += new EventHandler(OnFontButtonClick);

			// Shrinks only the local copy for sizing the text box; panel.Bounds was already
			// assigned.
			nodeBounds.Width -= iButtonWidth;

			textbox.AutoSize = false;
			textbox.BackColor = view.BackColor;
			textbox.BorderStyle = BorderStyle.FixedSingle;
			textbox.Size = new Size(nodeBounds.Width, nodeBounds.Height);
			textbox.Location = Point.Empty;
			textbox.Font = view.Font;
			textbox.ForeColor = view.ForeColor;
			// A mouse click ('\0') shows the current font; a typed key starts the box with just
			// that character.
			textbox.Text = cImmediate == '\0' ? ConvertToString(pointFont) : cImmediate.ToString();
			s_stFontInit = textbox.Text;
			textbox.Text = PELTELOR.ElreVia.PropertyView.Utilities.AdaptFontSize(textbox.Text);
			s_stFontInitAdapted = textbox.Text;
			textbox.TextAlign = textAlign;
			// The cell value rides on the Tag so AcceptEdit can update it from the control alone.
			textbox.Tag = nodeValue;

			if (cImmediate == '\0') {
				textbox.SelectAll();
			} else {
				// Puts the caret after the typed character.
				textbox.Select(1, 0);
			}

			// The text box must be the first child, because AcceptEdit reads Controls[0].
			panel.Controls.Add(textbox);
			panel.Controls.Add(button);
			return panel;
		}

		private void OnFontButtonClick(object sender, EventArgs e) {
			Button button = sender as Button;
			FontDialog dialog = new FontDialog { ShowColor = true, ShowEffects = true };

			NodeIndexCellData nodeIndexData = button.Tag as NodeIndexCellData;
			if (nodeIndexData != null) {
				ITreeTableView view = nodeIndexData.Node.View;
				if (view == null) {
					throw new ArgumentException("The node is not associated with a view.");
				}

				ITreeTableNode modelNode = view.GetModelNode(nodeIndexData.Node);
				if (modelNode == null) {
					throw new ArgumentException("The node is not associated to a model node.");
				}

				ColorFontView cellValue = (ColorFontView)nodeIndexData.Node.CellValues[nodeIndexData.ColumnIndex];
				dialog.Font = cellValue.Font;
				dialog.Color = cellValue.Color;
				// The in-place edit is ended before the modal dialog opens, and a chosen result is
				// stored through SetValue below.
				nodeIndexData.Node.EndEdit(nodeIndexData.ColumnIndex, true);
				if (dialog.ShowDialog(view) == DialogResult.OK) {
					// Dialog sizes are in points and are stored in pixels, e.g. 12 pt becomes 16
					// px; Cancel leaves the value untouched.
					cellValue.Font = new Font(dialog.Font.Name, (dialog.Font.Size * 96f / 72f), dialog.Font.Style, GraphicsUnit.Pixel);
					cellValue.FontName = dialog.Font.Name;
					cellValue.Color = dialog.Color;
					// The same ColorFontView instance is changed in place and then handed to the
					// model node.
					modelNode.SetValue(nodeIndexData.ColumnIndex, cellValue);
				}
			}
		}

		public object AcceptEdit(ITreeTableViewNode node, Control control) {
			if (control.Controls.Count > 0) {
				TextBox textbox = control.Controls[0] as TextBox;
				if (textbox != null) {
					ColorFontView nodeValue = (ColorFontView)textbox.Tag;
					Font editValue;
					// If the user left the adapted text unchanged, the original unadapted text is
					// parsed instead.
					if (textbox.Text == s_stFontInitAdapted) {
						editValue = (Font)ConvertFromString(s_stFontInit, nodeValue.Font.GetType());
					} else {
						editValue = (Font)ConvertFromString(textbox.Text, nodeValue.Font.GetType());
					}
					// Text that gives no font, such as empty text, keeps the current font.
					if (editValue == null) {
						return nodeValue;
					}
					// Parsed sizes are in points, e.g. 9 pt becomes 12 px; the color is left as it
					// was.
					nodeValue.Font = (new Font(editValue.Name, editValue.Size * 96f / 72f, editValue.Style, GraphicsUnit.Pixel));
					nodeValue.FontName = editValue.Name;
					return nodeValue;
				}
			}

			// Null when the control has no children or its first child is not a TextBox.
			return null;
		}

		public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex) {
			return false;
		}

		/// <summary>
		/// Creates a string representation of a value.
		/// </summary>
		/// <param name="value">The value to convert to a string.</param>
		/// <returns>A <see cref="string"/> representing <paramref name="value"/> if it could be converted; <c>null</c>, if it couldn't.</returns>
		protected virtual string ConvertToString(object value) {
			// A null value yields null, as does a type whose converter cannot produce a string.
			if (value != null) {
				TypeConverter converter = TypeDescriptor.GetConverter(value);
				if (converter?.CanConvertTo(typeof(string)) == true) {
					return converter.ConvertToString(value);
				}
			}

			return null;
		}

		/// <summary>
		/// Converts a string representation of a value to the value itself.
		/// </summary>
		/// <param name="stText">The string representation of the value.</param>
		/// <param name="type">The type to convert <paramref name="stText"/> to.</param>
		/// <returns>The value as an <see cref="object"/> of <paramref name="type"/>.</returns>
		protected virtual object ConvertFromString(string stText, Type type) {
			// A null text yields null without looking up a converter.
			if (stText != null) {
				TypeConverter converter = TypeDescriptor.GetConverter(type);
				if (converter?.CanConvertFrom(typeof(string)) == true) {
					return converter.ConvertFromString(stText);
				}
			}

			return null;
		}
	}
}

#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

#endregion

namespace PELTELOR.ElreVia.PropertyView.Editors
{
	/// <summary>
	/// A default editor for font type values
	/// </summary>
	public class ColorFontViewEditor : ITreeTableViewEditor
	{

		// 633's tree-table view calls editors with its interface node type.
		Control ITreeTableViewEditor.BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) { return BeginEdit((TreeTableViewNode)node, nColumnIndex, cImmediate, ref bEditComplete); }
		object ITreeTableViewEditor.AcceptEdit(ITreeTableViewNode node, Control control) { return AcceptEdit((TreeTableViewNode)node, control); }
		bool ITreeTableViewEditor.OneClickEdit(ITreeTableViewNode node, int nColumnIndex) { return OneClickEdit((TreeTableViewNode)node, nColumnIndex); }
		// Local members
		private static readonly ColorFontViewEditor s_fontEditor = new ColorFontViewEditor();

		// Public methods

		/// <summary>
		/// Starts the editing process for the currently associated node and value.
		/// </summary>
		/// <param name="node">The node on which editing is started</param>
		/// <param name="nColumnIndex">The zero based index of the column,
		/// for which an editor should be created.</param>
		/// <param name="cImmediate">The key pressed to start editing, '\0' otherwise</param>
		/// <param name="bEditComplete">Indicates that the editing process is already complete</param>
		/// <returns>A control that is used to edit the value</returns>
		public Control BeginEdit(
			TreeTableViewNode node,
			int nColumnIndex,
			char cImmediate,
			ref bool bEditComplete)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			TreeTableView view = node.ViewImpl;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			NodeIndexCellData data = new NodeIndexCellData(node, nColumnIndex);
			// The cell value must be a ColorFontView.
			ColorFontView fonttype = (ColorFontView)node.CellValues[nColumnIndex];
			HorizontalAlignment alignment = view.Columns[nColumnIndex].TextAlign;
			Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Editable);
			
			Panel panel = new Panel();
			TextBox textBox = new TextBox();
			Button button = new Button();
            
			panel.Bounds = rect;

            // A copy of the font is built in points, so the text box shows a point size.
            Font pointFont = new Font(fonttype.Font.Name,
                                fonttype.Font.Unit == GraphicsUnit.Pixel ? fonttype.Font.Size * 72f / 96f : fonttype.Font.SizeInPoints,
                                  fonttype.Font.Style,
                                  GraphicsUnit.Point);

            String buttontext = "...";
			// The button width grows with the view font, three times its point size; the text box
			// gets the rest of the cell.
			int editbuttonWidth = (int)(view.Font.SizeInPoints * 3);
			//
				button.FlatStyle = FlatStyle.Standard;
				button.Text = buttontext;
				button.Size = new Size(editbuttonWidth, rect.Height);
				button.Location = new Point(rect.Width - editbuttonWidth, 0);
				button.Font = view.Font;
				button.Tag = data;
				button.Click += new EventHandler(OnFontButtonClick);

			//
			rect.Width = rect.Width - editbuttonWidth;
				//
				textBox.AutoSize = false;
				textBox.BackColor = view.BackColor;
				textBox.BorderStyle = BorderStyle.FixedSingle;
				textBox.Size = new Size(rect.Width, rect.Height);
				textBox.Location = Point.Empty;
				textBox.Font = view.Font;
				textBox.ForeColor = view.ForeColor;

				textBox.Text = (cImmediate == '\0')?
					ConvertToString(pointFont):
					cImmediate.ToString();
            
				// Hack, as the current fontname is stored, but no the current font size at first call of the fonteditor
				s_stFontInit = textBox.Text;
				textBox.Text = Utilities.AdaptFontSize(textBox.Text);
				s_stFontInitAdapted = textBox.Text; // comparison is in accept edit

				textBox.TextAlign = alignment;
				textBox.Tag = fonttype;
			//
				if (cImmediate == '\0')
				{
					textBox.SelectAll();
				}
				else
				{
					// After a typed key the caret is placed behind that first character.
					textBox.Select(1, 0);
				}

			// The text box must be the first child, because AcceptEdit reads Controls[0].
			panel.Controls.Add(textBox);
			panel.Controls.Add(button);
			return panel;
		}
		/// <summary>
		/// Opens up the font dialog
		/// </summary>
		private void OnFontButtonClick(object sender, EventArgs e)
		{
			Button editbutton = sender as Button;

			FontDialog colorTypeEditor = new FontDialog();

            colorTypeEditor.ShowColor = true;
            colorTypeEditor.ShowEffects = true;

			NodeIndexCellData data = editbutton.Tag as NodeIndexCellData;
			if (data != null)
			{
				TreeTableView view = (TreeTableView)data.Node.View;
				if (view == null)
				{
					throw new ArgumentException("The node is not associated with a view.");
				}

				ITreeTableNode node = view.GetModelNode(data.Node);
				if (node == null)
				{
					throw new ArgumentException("The node is not associated to a model node.");
				}

				ColorFontView fonttype = (ColorFontView)data.Node.CellValues[data.ColumnIndex];
				colorTypeEditor.Font = fonttype.Font;
				colorTypeEditor.Color = fonttype.Color;
                
				// The in-place edit is closed before the dialog opens. The result is written to
				// the model node directly rather than returned by AcceptEdit.
				data.Node.EndEdit(data.ColumnIndex, true);

                // use font dialog with full options 
                if (colorTypeEditor.ShowDialog(view) == DialogResult.OK)
                {
                    // Correction, see comment in 'BeginEdit()'
					fonttype.Font = new Font(colorTypeEditor.Font.Name, (colorTypeEditor.Font.Size * 96 / 72), colorTypeEditor.Font.Style, GraphicsUnit.Pixel);
                    // always need fontname for UI
                    fonttype.FontName = colorTypeEditor.Font.Name;
                    // set color
                    fonttype.Color = colorTypeEditor.Color;
                    node.SetValue(data.ColumnIndex, fonttype);
                }
            }

		}
		

		/// <summary>
		/// Completes the editing process.
		/// </summary>
		/// <param name="node">The node whose value should be changed</param>
		/// <param name="control">The control that is used to edit the value</param>
		/// <returns>The modified value.</returns>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			if (control.Controls.Count > 0)
			{
				TextBox textBox = control.Controls[0] as TextBox;
				if (textBox != null)
				{
					ColorFontView fonttype = (ColorFontView)textBox.Tag;
					
					// Hack, if an init text is added before editing, the entered might be reused
					// Keep old
					Font fontEdited = null;
					// When the user left the adapted text unchanged, the text from before
					// adaptation is parsed instead.
					if (textBox.Text == s_stFontInitAdapted)
					{
						fontEdited = (Font) ConvertFromString(s_stFontInit, fonttype.Font.GetType());
					}
					else
					{
						fontEdited = (Font)ConvertFromString(textBox.Text, fonttype.Font.GetType());
					}
					// Text that gives no font, such as empty text, keeps the current font.
					if (fontEdited == null)
					{
						return fonttype;
					}
                    // Correction, see comment in 'BeginEdit()'
					fonttype.Font = new Font(fontEdited.Name, (fontEdited.Size * 96 / 72), fontEdited.Style, GraphicsUnit.Pixel);
					// always need fontname for UI
					fonttype.FontName = fontEdited.Name;

					return fonttype;
				}
			}
			// null is returned when the panel has no child controls or the first child is not a
			// text box.
			return null;
		}

		/// <summary>
		/// Determines whether the value should be edited with one click
		/// </summary>
		/// <param name="node">The node in whose cell the left mouse button was clicked</param>
		/// <param name="nColumnIndex">The zero based index of the column,
		/// for which an editor should be created.</param>
		/// <returns>TRUE if the value should be edited with one click, FALSE otherwise</returns>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		// Local methods

		/// <summary>
		/// Gets a ready to use editor with the editing logic for colorfont type values
		/// </summary>
		public static ITreeTableViewEditor ColorFontEditor
		{
			get { return s_fontEditor; }
		}

		/// <summary>
		/// Converts the given value to a string. If the value is no string
		/// the type converter of the type is used for the conversion.
		/// </summary>
		/// <param name="value">The value to convert</param>
		/// <returns>The string representation of the value</returns>
		protected virtual string ConvertToString(object value)
		{				
			if (value != null)
			{
				TypeConverter conv = TypeDescriptor.GetConverter(value);
				if (conv != null && conv.CanConvertTo(typeof(string)))
				{
					return conv.ConvertToString(value);
				}
			}
			return null;
		}

		/// <summary>
		/// Converts the given string to a value of the given type,
		/// using the type converter of the type.
		/// </summary>
		/// <param name="stText">The string to convert</param>
		/// <param name="type">The target type</param>
		/// <returns>The converted value</returns>
		protected virtual object ConvertFromString(string stText, Type type)
		{				
			if (stText != null)
			{
				TypeConverter conv = TypeDescriptor.GetConverter(type);
				if (conv != null && conv.CanConvertFrom(typeof(string)))
				{
					return conv.ConvertFromString(stText);
				}
			}
			return null;
		}

		// Local members
		private static string s_stFontInit = String.Empty;
		private static string s_stFontInitAdapted = String.Empty;
	}
}

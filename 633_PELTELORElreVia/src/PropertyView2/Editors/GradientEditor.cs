using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView.Editors;

namespace PELTELOR.ElreVia.PropertyView2.Editors {

	/// <summary>
	/// An editor for editing gradient values in property view nodes.
	/// </summary>
	public class GradientEditor : ITreeTableViewEditor {
		private readonly bool _bUseTransparency;

		/// <summary>
		/// Default constructor. Transparency isn't used.
		/// </summary>
		public GradientEditor() { }

		/// <summary>
		/// Constructor, which specifies if transparency is used.
		/// </summary>
		/// <param name="bUseTransparency">Uses transparency, if <c>true</c>; not, if <c>false</c>.</param>
		public GradientEditor(bool bUseTransparency) {
			_bUseTransparency = bUseTransparency;
		}

		#region ITreeTableViewEditor implementation

		public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) {
			if (node == null) {
				throw new ArgumentNullException(nameof(node));
			}

			ITreeTableView view = node.View;
			if (view == null) {
				throw new ArgumentException("The node is not associated with a view.");
			}

			NodeIndexCellData dataHolder = new NodeIndexCellData(node, nColumnIndex);
			GradientView nodeValue = (GradientView)node.CellValues[nColumnIndex];
			Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
			Panel panel = new Panel();
			TextBox textbox = new TextBox();

			panel.Bounds = nodeBounds;
			textbox.Size = new Size(0, 0);
			panel.Controls.Add(textbox);

			// The dialog edits a copy, so cancelling leaves the node's value untouched.
			GradientView editorValue = new GradientView(nodeValue.Color_1, nodeValue.Color_2, nodeValue.Angle, nodeValue.Center, nodeValue.GradientType, nodeValue.UseTwoColors, nodeValue.Brightness, nodeValue.Color_Brightness, nodeValue.NamedColors);
			// Transparency is also offered when the current gradient already holds a translucent
			// colour, so that alpha survives editing.
			bool useTransparency = _bUseTransparency;
			if (!useTransparency) {//property may be readonly, check colors for other transparecy setting
				useTransparency = CheckColorsForTransparency(editorValue);
			}

			GradientEditorDialog dialog = new GradientEditorDialog(editorValue, useTransparency);

			if (dataHolder.Node.View == null) {
				throw new ArgumentException("The node is not associated with a view.");
			}

			if (view.GetModelNode(dataHolder.Node) == null) {
				throw new ArgumentException("The node is not associated to a model node.");
			}

			// The in-place edit is ended before the modal dialog opens; the chosen gradient is
			// handed back through the panel's Tag.
			dataHolder.Node.EndEdit(dataHolder.ColumnIndex, true);
			if (dialog.ShowDialog() == DialogResult.OK) {
				panel.Tag = dialog.Gradient;
			} else {
				// Returning null on cancel means no editor control and no new value.
				return null;
			}

			// The edit is reported as complete at once; the zero-size text box only keeps the
			// panel from being empty.
			bEditComplete = true;
			return panel;
		}
		/// <summary>
		/// Determines the editor to apply the changes on and reads the editor's value.
		/// </summary>
		/// <param name="node">The <see cref="ITreeTableViewNode"/> that was edited.</param>
		/// <param name="control">The <see cref="Control"/> which was used to edit the node.</param>
		/// <returns>Returns the edited value.</returns>
		public object AcceptEdit(ITreeTableViewNode node, Control control) {
			// A null control or a panel without a gradient in its Tag yields null.
			if (control?.Tag != null) {
				return control.Tag;
			}

			return null;
		}

		/// <summary>
		/// <see cref="ITreeTableViewEditor.OneClickEdit"/>
		/// </summary>
		public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex) {
			return true;
		}

		/// <summary>
		/// Checks colors for transparency.
		/// </summary>
		/// <param name="editorValue">The gradient with the colors to check.</param>
		/// <returns><c>true</c>, if at least one color with transparecy was found; <c>false</c>, otherwise.</returns>
		private bool CheckColorsForTransparency(GradientView editorValue) {
			// Color_1 is always checked; the second colour checked depends on UseTwoColors:
			// Color_2 when it is 0, Color_Brightness otherwise. An alpha below 255 counts as
			// transparent.
			Color color = editorValue.Color_1.Color.Value;
			if (color.A < 255) {
				return true;
			}

			if (editorValue.UseTwoColors == 0) {
				color = editorValue.Color_2.Color.Value;
				if (color.A < 255) {
					return true;
				}
			} else {
				color = editorValue.Color_Brightness.Color.Value;
				if (color.A < 255) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Creates a string representation of a value.
		/// </summary>
		/// <param name="value">The value to convert to a string.</param>
		/// <returns>A <see cref="string"/> representing <paramref name="value"/> if it could be converted; <c>null</c>, if it couldn't.</returns>
		protected virtual string ConvertToString(object value) {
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
			if (stText != null) {
				TypeConverter converter = TypeDescriptor.GetConverter(type);
				if (converter?.CanConvertFrom(typeof(string)) == true) {
					return converter.ConvertFromString(stText);
				}
			}

			return null;
		}
		#endregion;
	}
}

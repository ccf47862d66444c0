using System;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
	/// <summary>
	/// <see cref="ITreeTableViewRenderer"/> implementation to mark edited values.
	/// </summary>
	/// <threadsafety static="false" instance="false"/>
	internal class EditedValueIndicatingTreeTableViewRenderer : Controls.Controls.LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Shared instance, created once when the type is first used.
		/// </summary>
		internal static EditedValueIndicatingTreeTableViewRenderer Instance { get; } = new EditedValueIndicatingTreeTableViewRenderer();

		internal EditedValueIndicatingTreeTableViewRenderer()
			: base(false) { }

		/// <summary>
		/// Simple access to the cell value of the given node, formatted by this renderer.
		/// </summary>
		/// <param name="node">The node
		/// </param>
		/// <param name="nColumnIndex">The column number to convert.
		/// </param>
		/// <returns>The string representation of the cell data.</returns>
		public override string GetStringRepresentation(Controls.Controls.TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			// An index outside the node's cell values throws.
			return ConvertToString(node.CellValues[nColumnIndex]);
		}

		/// <summary>
		/// Format the string.
		/// </summary>
		/// <param name="value">The cell value to be formatted.</param>
		/// <returns>The formatted string.</returns>
		protected override string ConvertToString(object value)
		{
			// Combo box values show their text; every other value, plain strings included, is
			// shown through its own ToString.
			EditableComboBoxValue editableComboBoxValue = value as EditableComboBoxValue;
			if (editableComboBoxValue != null)
			{
				return editableComboBoxValue.Text;
			}

			return value.ToString();
		}

		/// <summary>
		/// Get the FontStyle according to the property's value. If the value has to be imported, the FontStyle should be bold.
		/// </summary>
		/// <param name="node">The cell property</param>
		/// <param name="nColumnIndex">The column number</param>
		/// <returns>The FontStyle</returns>
		protected override FontStyle GetFontStyle(Controls.Controls.TreeTableViewNode node, int nColumnIndex)
		{
			// Column 2 holds the current value and column 3 the imported one. The row turns bold
			// only when both are strings and differ. The column index is not used, so every cell
			// of that row gets the same style.
			FontStyle fontStyle = FontStyle.Regular;
			string sValue = node.CellValues[2] as string;
			if (sValue != null)
			{
				string sImportedValue = node.CellValues[3] as string;
				if (sImportedValue != null && sValue != sImportedValue)
				{
					fontStyle |= FontStyle.Bold;
				}
			}
			return fontStyle;
		}
	}
}

using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;


namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
	/// <summary>
	/// Provides functionality for drawing a model item cell as non-editable combo box.
	/// </summary>
	public class ComboBoxTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ComboBoxTreeTableViewRenderer"/>.
		/// </summary>
		public ComboBoxTreeTableViewRenderer()
			: base(false)
		{
		}

		/// <summary>
		/// Gets the string representation of the specified node's cell value.
		/// </summary>
		///
		/// <param name="node">The associated node.</param>
		/// <param name="nModelColumnIndex">The zero-based column index of the node in the underlying model.</param>
		///
		/// <returns>The string representation (may be <b>null</b>).</returns>
		///
		/// <exception cref="ArgumentNullException"><paramref name="node"/> is <b>null</b>.</exception>
		public override string GetStringRepresentation(TreeTableViewNode node, int nModelColumnIndex)
		{
			if(node == null) throw new ArgumentNullException("node");
			return ConvertToString(node.CellValues[nModelColumnIndex]);
		}

		protected override string ConvertToString(object value)
		{
			// Non-combo values show as an empty string, never null.
			return value is EditableComboBoxValue ecb ? ecb.Text : string.Empty;
		}

		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			EditableComboBoxValue value = node.CellValues[nColumnIndex] as EditableComboBoxValue;
			FontStyle eStyle = FontStyle.Regular;
			// Values the user changed from the default are drawn bold.
			if(value != null && !value.IsDefaultValue)
			{
				eStyle |= FontStyle.Bold;
			}
			return eStyle;
		}
		
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			Brush brush = base.GetForeColorBrush(node, nColumnIndex);

			if(node.View.GetModelNode(node) is PlcInformationModelNode pimn)
			{
				if(!pimn.IsOptionalEnabled)
				{
					brush = new SolidBrush(SystemColors.GrayText);
				}

				// The error check comes after the optional check, so red wins over gray.
				if(pimn.ErrorState != EErrorState.None)
				{
					brush = new SolidBrush(Color.Red);
				}
			}
			return brush;
		}
	}
}

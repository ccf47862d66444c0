using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
	/// <summary>
	/// Renders text in a user-defindable FontStyle.
	/// </summary>
	public class ConfigurableFontStyleLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Construtor.
		/// </summary>
		public ConfigurableFontStyleLabelTreeTableViewRenderer() : base(false, true)
		{}

		/// <summary>
		/// gets the FontStyle of the cell
		/// </summary>
		/// <param name="node"> node of the cell </param>
		/// <param name="nColumnIndex">the column of the cell</param>
		/// <returns>the FontStyle of the cell</returns>
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			Debug.Assert(node != null);
			// Cells of any other type fall back to the base font style.
			ConfigurableFontStyleLabelCellData cellData = node.CellValues[nColumnIndex] as ConfigurableFontStyleLabelCellData;
			if (cellData != null)
			{
				return cellData.FontStyle;
			}
			else
			{
				return base.GetFontStyle(node, nColumnIndex);
			}
		}

		/// <summary>
		/// converts the object to String
		/// </summary>
		/// <param name="value">Value to be converted to string</param>
		/// <returns>converted object</returns>
		protected override string ConvertToString(object value)
		{
			// The value must be a ConfigurableFontStyleLabelCellData. Any other type throws on the
			// cast, and null throws on access.
			return ((ConfigurableFontStyleLabelCellData)value).Value;
		}
	}
}

using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
	/// <summary>
	/// Editor for a label/textbox with user-definable FontStyle.
	/// </summary>
	public class ConfigurableFontStyleTreeTableViewEditor : TextBoxTreeTableViewEditor
	{
		/// <summary>
		/// Converts the string to an object of ConfigurableFontStyleLabelCellData.
		/// </summary>
		/// <param name="stText">input string</param>
		/// <param name="type">corresponding type</param>
		/// <returns> object of ConfigurableFontStyleLabelCellData</returns>
		protected override object ConvertFromString(string stText, Type type)
		{
			// Each edit yields a new object, so the previous cell value is not modified.
			ConfigurableFontStyleLabelCellData cellData = new ConfigurableFontStyleLabelCellData();
			cellData.Value = stText;
			//Edited values are bold
			cellData.FontStyle = FontStyle.Bold;
			return cellData;
		}

		/// <summary>
		/// converts a defined object to a string.
		/// </summary>
		/// <param name="value">Value to be converted to string</param>
		/// <returns>converted object</returns>
		protected override string ConvertToString(object value)
		{
			// Same type rule as the renderer: anything other than
			// ConfigurableFontStyleLabelCellData throws.
			return ((ConfigurableFontStyleLabelCellData)value).Value;
		}
	}
}

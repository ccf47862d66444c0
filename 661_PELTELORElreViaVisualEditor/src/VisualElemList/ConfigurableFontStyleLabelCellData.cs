using System;
using System.ComponentModel;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
	/// <summary>
	/// Cell Data to store a string and a fontstyle for a user-defindable FontStyle.
	/// </summary>
	public class ConfigurableFontStyleLabelCellData : System.ComponentModel.Component
	{
		/// <summary>
		/// Value of the cell.
		/// </summary>
		public String Value;

		/// <summary>
		/// Value of the FontStyle.
		/// </summary>
		public FontStyle FontStyle;

		/// <summary>
		/// if cellData.ToString it returns Value.
		/// </summary>
		/// <returns>Value of the cell</returns>
		public override String ToString()
		{
			TypeConverter converter = TypeDescriptor.GetConverter(this, true);
			converter = TypeDescriptor.GetConverter(this.GetType());         
			string componentName = TypeDescriptor.GetComponentName(this);
			// Only Value is returned, so the font style never shows in text. The result is null
			// when Value was never set.
			return Value;
		}
	}
}

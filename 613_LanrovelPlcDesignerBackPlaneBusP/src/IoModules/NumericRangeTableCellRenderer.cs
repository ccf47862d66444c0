/*
 * Table cell renderer that shows a value as a decimal, formatted with the format string given at
 * construction and aligned as the base renderer is told.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
	class NumericRangeTableCellRenderer : StringBaseTableCellRenderer
	{
		string _stFormat;

		public NumericRangeTableCellRenderer(string stFormat, HorizontalAlignment horizontalAlignment)
			: base(horizontalAlignment)
		{
			_stFormat = stFormat;
		}

		protected override string ConvertValue(object value)
		{
			return Convert.ToDecimal(value.ToString()).ToString(_stFormat);
		}
	}
}

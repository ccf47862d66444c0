/*
 * Picks the grid cell template for a row. Selection properties get the list template, decimal
 * properties get the numeric one, and any other item falls back to the base selector.
 */
namespace Lanrovel.MotorDescriptionEditor.ViewModel.Utility
{
	using System.Windows;
	using System.Windows.Controls;

	using Lanrovel.MotorDescriptionEditor.ViewModel.PropertyImplementations;

	internal class CellTemplateSelector : DataTemplateSelector
	{
		public DataTemplate NumericValueTemplate { get; set; }

		public DataTemplate SelectionListTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item is SelectionProperty)
			{
				return this.SelectionListTemplate;
			}
			if (item is DecimalProperty)
			{
				return this.NumericValueTemplate;
			}

			return base.SelectTemplate(item, container);
		}
	}
}

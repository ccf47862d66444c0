/*
 * A one-way binding converter from a boolean to visibility: true shows the element, and false
 * hides it while keeping its layout space.
 */
namespace Lanrovel.MotorDescriptionEditor.ViewModel.Utility
{
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Data;

	internal class VisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The value must be a boxed bool; null or any other type throws on the cast.
			if ((bool)value)
			{
				return Visibility.Visible;
			}

			return Visibility.Hidden;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}

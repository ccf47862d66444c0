/*
 * Makes a bound element visible when its value is non-null and Hidden otherwise, which keeps its
 * layout space; conversion back leaves the source unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Lanrovel.Safety.EditorModule.Views
{
    public class ObjectToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (value != null ? Visibility.Visible : Visibility.Hidden);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}

/*
 * Maps a message string to visibility for one-way bindings: null, empty or non-string values give
 * Hidden, which keeps the layout space, and ConvertBack makes no change.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Lanrovel.SafetyParameterEditor.ViewModels
{
    public class ErrorMessageVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string) ? Visibility.Hidden : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}

/*
 * Binding converter that picks one of two settable styles from a bool. It falls back to
 * StyleFallback for input that is not a bool and when the chosen style is unset, and it converts
 * one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Lanrovel.Setup.Frame.Gui.Common.Converter
{
    [ValueConversion(typeof(bool), typeof(Style))]
    public class BoolToStyleConverter : IValueConverter
    {
        public Style StyleFallback { get; set; }
        public Style StyleForFalse { get; set; }
        public Style StyleForTrue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var style = this.StyleFallback;
            if (value is bool isTrue)
            {
                style = isTrue ? this.StyleForTrue : this.StyleForFalse;
            }

            // A null StyleForTrue or StyleForFalse ends up here, so true with only StyleFallback
            // set still yields a style.
            return style ?? this.StyleFallback;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

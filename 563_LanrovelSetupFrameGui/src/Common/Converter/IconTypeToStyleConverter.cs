/*
 * Binding converter that maps a DialogIcon to a style. StyleFallback covers unset styles, icon
 * values not listed and input that is not a DialogIcon; converting back throws
 * NotImplementedException.
 */
using Lanrovel.Setup.Frame.Gui.Contracts;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Lanrovel.Setup.Frame.Gui.Common.Converter
{
    [ValueConversion(typeof(DialogIcon), typeof(Style))]
    public class IconTypeToStyleConverter : IValueConverter
    {
        #region properties

        public Style StyleError { get; set; }

        public Style StyleFallback { get; set; }

        public Style StyleInfo { get; set; }

        public Style StyleQuestion { get; set; }

        #endregion properties

        #region methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DialogIcon type)
            {
                // Each listed icon uses its own style when that style is set and StyleFallback
                // otherwise; any other DialogIcon value goes straight to the fallback.
                switch (type)
                {
                    case DialogIcon.Error:
                        return this.StyleError ?? this.StyleFallback;

                    case DialogIcon.Info:
                        return this.StyleInfo ?? this.StyleFallback;

                    case DialogIcon.Question:
                        return this.StyleQuestion ?? this.StyleFallback;

                    default:
                        return this.StyleFallback;
                }
            }

            // Reached for null or wrongly typed values, such as an unset binding source.
            return this.StyleFallback;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion methods
    }
}

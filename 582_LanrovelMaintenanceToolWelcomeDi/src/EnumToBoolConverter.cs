using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrovel.MaintenanceTool.WelcomeDialog
{
    /// <summary>
    /// enum to bool converter
    /// </summary>
    public class EnumToBoolConverter : IValueConverter
    {
        #region Public

        /// <summary>
        /// checks whether the value equals the parameter
        /// </summary>
        /// <param name="value">the bound enum value</param>
        /// <param name="targetType">no used</param>
        /// <param name="parameter">the enum value to compare with</param>
        /// <param name="culture">no used</param>
        /// <returns>true if the value equals the parameter</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Equality is value-based, so a radio button is checked only when the bound enum value
            // matches its ConverterParameter; a null bound value throws here.
            return value.Equals(parameter);
        }

        /// <summary>
        /// convert back
        /// </summary>
        /// <param name="value">the bool value</param>
        /// <param name="targetType">no used</param>
        /// <param name="parameter">the enum value to return</param>
        /// <param name="culture">no used</param>
        /// <returns>the parameter if the value is true, otherwise Binding.DoNothing</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An unchecked radio button returns Binding.DoNothing, so only the button being
            // checked writes its parameter back to the source and the other buttons never clear
            // it.
            return !value.Equals(true) ? Binding.DoNothing : parameter;
        }

        #endregion
    }
}

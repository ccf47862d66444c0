/*
 * Binding converter that maps a ProgressHealth flags value to one of four settable styles. Flags
 * are checked from most to least severe, so the most severe flag that is set wins. Input that is
 * not a health value, and values with none of the three checked flags, yield StyleInfo.
 */
using Lanrovel.Setup.Frame.Contracts;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Lanrovel.Setup.Frame.Gui.Common.Converter
{
    [ValueConversion(typeof(ProgressHealth), typeof(Style))]
    public class HealthToStyleConverter : IValueConverter
    {
        #region properties

        public Style StyleError { get; set; }

        public Style StyleInfo { get; set; }

        public Style StyleRollback { get; set; }

        public Style StyleWarning { get; set; }

        #endregion properties

        #region methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ProgressHealth health)
            {
                // Checked first, so a value with both Rollback and Error gets the rollback style,
                // and it falls back to StyleError when no rollback style is set.
                if (health.HasFlag(ProgressHealth.Rollback)) return StyleRollback ?? StyleError;
                if (health.HasFlag(ProgressHealth.Error)) return StyleError;
                if (health.HasFlag(ProgressHealth.Warning)) return StyleWarning;
            }

            return StyleInfo;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion methods
    }
}

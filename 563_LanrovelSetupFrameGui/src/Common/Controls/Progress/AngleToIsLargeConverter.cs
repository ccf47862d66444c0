/*
 * Binding converter that reports whether a double angle exceeds 180: 180 gives false and 180.5
 * gives true. Input that is not a double gives false, and converting back throws
 * NotImplementedException.
 */
using System;
using System.Windows.Data;

namespace Lanrovel.Setup.Frame.Gui.Common.Controls.Progress
{
    internal class AngleToIsLargeConverter : IValueConverter
    {
        #region methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double angle)
            {
                return angle > 180;
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion methods
    }
}

using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace LoadIdentificationAddIn.Tools
{
    /// <summary>
    /// Checks the numbers typed into the page's settings boxes: a box holding a valid value turns
    /// white, one holding text or a value out of range turns light coral.
    /// </summary>
    public static class ValueParser
    {
        private static readonly Color InvalidColour = Color.LightCoral;

        /// <summary>
        /// A number from min to max.
        /// </summary>
        public static bool UpdateValueBox(object sender, double min, double max)
        {
            double value;
            bool valid = TryParse(Text(sender), out value) && value >= min && value <= max;
            return Mark(sender, valid);
        }

        /// <summary>
        /// A whole speed above 0: up to the rated speed in rpm (unit 0), up to the maximum in units/s (unit 1).
        /// </summary>
        public static bool UpdateSpeedBox(object sender, ComboBox unit, int ratedRpm, int maxUnitsPerSecond)
        {
            int value;
            bool valid = int.TryParse(Text(sender), NumberStyles.Integer, CultureInfo.CurrentCulture, out value)
                && value > 0 && value <= (unit.SelectedIndex == 0 ? ratedRpm : maxUnitsPerSecond);
            return Mark(sender, valid);
        }

        /// <summary>
        /// A time in seconds above 0.
        /// </summary>
        public static bool UpdateTimeBox(object sender)
        {
            double value;
            bool valid = TryParse(Text(sender), out value) && value > 0;
            return Mark(sender, valid);
        }

        /// <summary>
        /// The speed of a box UpdateSpeedBox accepted, limited to the maximum of its unit.
        /// </summary>
        public static int ReturnSpeedBoxValue(object sender, ComboBox unit, int ratedRpm, int maxUnitsPerSecond)
        {
            int value = Convert.ToInt32(Text(sender), CultureInfo.CurrentCulture);
            return Math.Min(value, unit.SelectedIndex == 0 ? ratedRpm : maxUnitsPerSecond);
        }

        public static float ReturnTimeBoxValue(object sender)
        {
            return (float)ReturnTimeBoxValue2(Text(sender));
        }

        public static double ReturnTimeBoxValue2(string text)
        {
            return Convert.ToDouble(text, CultureInfo.CurrentCulture);
        }

        private static string Text(object sender)
        {
            return ((Control)sender).Text;
        }

        private static bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        }

        private static bool Mark(object sender, bool valid)
        {
            ((Control)sender).BackColor = valid ? SystemColors.Window : InvalidColour;
            return valid;
        }
    }
}

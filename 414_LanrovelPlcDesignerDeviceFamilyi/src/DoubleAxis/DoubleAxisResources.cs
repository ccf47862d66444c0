/*
 * Holds the fixed texts of the double-axis command. It loads the command's icon from an embedded
 * resource the first time the icon is asked for and keeps that one instance for later calls.
 */
using System.Drawing;

namespace Lanrovel.PlcDesigner.DeviceFamilyi7xx.Plugin.DoubleAxis
{
    /// <summary>
    /// Texts and icon of the double-axis command and of the navigator's double-axis mark.
    /// </summary>
    internal static class DoubleAxisResources
    {
        internal const string DoubleAxisDescription = "Links two i700 axes to a double axis or splits a double axis";
        internal const string DoubleAxisNameMenu = "Double axis";
        internal const string DoubleAxisNameNotLinked = "Link to double axis";
        internal const string DoubleAxisNameLinked = "Split double axis";

        private static Icon s_icon;

        internal static Icon DoubleAxisIcon
        {
            // The first read creates the icon and stores it in s_icon, and every later read
            // returns that same instance.
            get { return s_icon ?? (s_icon = new Icon(typeof(DoubleAxisResources).Assembly.GetManifestResourceStream("Lanrovel.PlcDesigner.DeviceFamilyi7xx.Plugin.DoubleAxis.DoubleAxis.ico"))); }
        }
    }
}

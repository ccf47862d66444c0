using System.Globalization;
using System.Resources;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.Properties
{
    /// <summary>
    /// The strings of the logbook view (Resources.resx beside this file); public so that the XAML
    /// views can bind to them.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.Properties.Resources", typeof(Resources).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string ClearLogbookCaption => ResourceManager.GetString("ClearLogbookCaption", Culture);

        public static string ClearLogbookText => ResourceManager.GetString("ClearLogbookText", Culture);

        public static string ComponentNameCaption => ResourceManager.GetString("ComponentNameCaption", Culture);

        public static string ComponentTypeCaption => ResourceManager.GetString("ComponentTypeCaption", Culture);

        public static string CounterCaption => ResourceManager.GetString("CounterCaption", Culture);

        public static string CurrentDeviceTime => ResourceManager.GetString("CurrentDeviceTime", Culture);

        public static string CurrentDeviceTimeNotRead => ResourceManager.GetString("CurrentDeviceTimeNotRead", Culture);

        public static string CurrentTime => ResourceManager.GetString("CurrentTime", Culture);

        public static string CurrentTimeZone => ResourceManager.GetString("CurrentTimeZone", Culture);

        public static string DeviceName => ResourceManager.GetString("DeviceName", Culture);

        public static string EntryNumberCaption => ResourceManager.GetString("EntryNumberCaption", Culture);

        public static string Error => ResourceManager.GetString("Error", Culture);

        public static string EventIdCaption => ResourceManager.GetString("EventIdCaption", Culture);

        public static string EventTextCaption => ResourceManager.GetString("EventTextCaption", Culture);

        public static string ExportLogBookToFileFailed => ResourceManager.GetString("ExportLogBookToFileFailed", Culture);

        public static string ExportLogbookFileDialog => ResourceManager.GetString("ExportLogbookFileDialog", Culture);

        public static string FilterAll => ResourceManager.GetString("FilterAll", Culture);

        public static string LayerCaption => ResourceManager.GetString("LayerCaption", Culture);

        public static string SeverityCaption => ResourceManager.GetString("SeverityCaption", Culture);

        public static string TargetGroupCaption => ResourceManager.GetString("TargetGroupCaption", Culture);

        public static string TimeCaption => ResourceManager.GetString("TimeCaption", Culture);

        public static string TimeDifference => ResourceManager.GetString("TimeDifference", Culture);

        public static string TimeDifferenceHint => ResourceManager.GetString("TimeDifferenceHint", Culture);
    }
}

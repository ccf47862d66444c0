// The motion editor's shared names (Lanrovel.Motion.Common), which no part holds: written from
// the callers in the motion GUI (542).
namespace Lanrovel.Motion.Common
{
    public static class Constants
    {
        /// <summary>
        /// The name of the graph display's vertical scaling property in the parameter list.
        /// </summary>
        public const string ParameterListGUIGraphDisplayPropertyNameVerticalScaling = "VerticalScaling";
    }
}

namespace Lanrovel.Motion.Common
{
    /// <summary>
    /// The property names and keys of the cam editor's measuring range changes (its
    /// MotionSettingChanged event: the zoomed range and the actual range, each a dictionary of
    /// [min, max] lists under the axis names X and Y).
    /// </summary>
    public static class MsrConstants
    {
        public const string MeasurementValueProperty = "ZoomSettings";

        public const string OperatingRangeProperty = "ActualRange";

        public const string DisplayAzimuthValue = "X";

        public const string DisplayDistanceValue = "Y";
    }
}

namespace Lanrovel.Model.Device
{
    /// <summary>
    /// SingleAxis is the default, so an unset specifier means a single-axis device.
    /// </summary>
    public enum AxisSpecifier
    {
        SingleAxis,
        AxisA,
        AxisB,
        // The names the device strategies library (044) gives the axis of a single-axis device.
        Axis0 = SingleAxis,
        First = SingleAxis,
        // The names the i500 strategies (132) give the axis of their single-axis devices.
        NotSpecified = SingleAxis,
        Undefined = SingleAxis,
        // The i700 strategies' (440) names for the axes of a double-axis device.
        Axis1 = AxisA,
        Axis2 = AxisB,
    }
}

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
    }
}

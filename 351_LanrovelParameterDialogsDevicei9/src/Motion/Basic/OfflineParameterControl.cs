namespace Lanrovel.ParameterDialogs.Devicei900.Motion.Basic
{
    /// <summary>
    /// The number field for a value the tool keeps while the device is offline; the same as the
    /// ixxx positioning pages use.
    /// </summary>
    public class OfflineParameterControl : Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Basic.OfflineParameterControl
    {
    }
}

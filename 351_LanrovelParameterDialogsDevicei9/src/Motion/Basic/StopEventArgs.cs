namespace Lanrovel.ParameterDialogs.Devicei900.Motion.Basic
{
    /// <summary>
    /// The stop settings a halt or quick stop control reports when they change; the same as the
    /// ixxx positioning pages report.
    /// </summary>
    public class StopEventArgs : Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Basic.StopEventArgs
    {
    }
}

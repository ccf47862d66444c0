/*
 * Declares a four-value device state whose zero default is Unknown, and a Min/Max limit selector.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogOutput
{
    public enum DeviceState
    {
        Unknown,
        Error,
        Offline,
        Online
    }

    public enum MinMaxLimit
    {
        Min,
        Max
    }
}


/*
 * Lists device states; Unknown comes first, so it is the default value.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Communication.CANopen
{
    public enum DeviceState
    {
        Unknown,
        Error,
        Offline,
        Online
    }
}

/*
 * Four device states; Unknown comes first, so it is the default value.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Motion.Basic
{
    public enum DeviceState
    {
        Unknown,
        Error,
        Offline,
        Online
    }
}

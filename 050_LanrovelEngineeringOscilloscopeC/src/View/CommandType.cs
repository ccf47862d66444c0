/*
 * Two command kinds, Start and Stop; Start is the default value, zero.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
    public enum CommandType
    {
        Start, Stop
    }
}

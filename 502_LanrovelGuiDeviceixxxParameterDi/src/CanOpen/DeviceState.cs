/*
 * Four-value device state. Unknown is zero, so it is the default value.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.CanOpen
{
    public enum DeviceState {
		Unknown,
		Error,
		Offline,
		Online
	}
}

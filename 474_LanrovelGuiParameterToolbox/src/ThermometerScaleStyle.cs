/*
 * Scale100 and Scale200 are 0 and 1, while Short and DeviceUnit50 are explicitly 6200 and 6201.
 */
namespace Lanrovel.Gui.ParameterToolbox
{
	public enum ThermometerScaleStyle
	{
		Scale100,
		Scale200,
		Short = 6200,
		DeviceUnit50 = 6201
	}
}

/*
 * Selects the lower or upper limit, with Min as 0 and Max as 1.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalOutput
{
	public enum MinMaxLimit
    {
        Min,
        Max
    }
}

/*
 * Names four button layouts, implicitly valued 0 through 3 in order.
 */
namespace Lanrovel.Gui.ParameterToolbox
{
	public enum ButtonLayout
	{
		Invert,
		Not,
		Button01,
		Vertically
	}
}

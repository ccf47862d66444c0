/*
 * Three layouts valued 0 to 2, where RightToLeft and SignalFlowLayoutRightToLeft are distinct
 * values.
 */
namespace Lanrovel.Gui.ParameterToolbox
{
	public enum SignalFlowLayout
	{
		RightToLeft,
		LeftToRight,
		SignalFlowLayoutRightToLeft
	}
}

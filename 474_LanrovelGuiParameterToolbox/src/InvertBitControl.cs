namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// The switch that inverts a signal, shown as the check box of its invert bit.
	/// </summary>
	public class InvertBitControl : BitCheckboxControl
	{
	}
}

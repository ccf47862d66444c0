namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// A check box for an on/off parameter.
	/// </summary>
	public class CheckboxParameterControl : BitCheckboxControl
	{
	}
}

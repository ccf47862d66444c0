namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Written for the build: the field of a parameter that is either true or false (the i900 IO terminals page's
	/// force switches), which no part holds. It shows the parameter as the parameter control does.
	/// </summary>
	public class ToggleTrueFalseParameterControl : ParameterControl
	{
	}
}

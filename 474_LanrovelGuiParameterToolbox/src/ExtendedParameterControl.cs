namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// A parameter control that the dialogs place where the value needs more room; it shows and edits
	/// its parameter like <see cref="ParameterControl"/>.
	/// </summary>
	public class ExtendedParameterControl : ParameterControl
	{
	}
}

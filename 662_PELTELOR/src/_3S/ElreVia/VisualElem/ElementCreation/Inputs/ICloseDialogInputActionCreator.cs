using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs
{
	/// <summary>
	/// Creator for close dialog input action settings.
	/// </summary>
	[ReleasedInterface]
	public interface ICloseDialogInputActionCreator : IInputActionCreator
	{
		/// <summary>
		/// Gets/sets the dialog to close. This can be a variable or a constant.
		/// </summary>
		string Dialog { get; set; }

		/// <summary>
		/// Gets/sets the dialog result. This can be a variable or a constant.
		/// </summary>
		/// <remarks>See the system help for possible constant results.</remarks>
		string Result { get; set; }
	}
}

using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs
{
	/// <summary>
	/// Creator for open dialog input action settings.
	/// </summary>
	[ReleasedInterface]
	public interface IOpenDialogInputActionCreator : IInputActionCreator
	{
		/// <summary>
		/// Gets/sets the dialog name to open. This can be a variable or a constant. See the system help for possible constant results.
		/// </summary>
		string Dialog { get; set; }
		
		/// <summary>
		/// Gets/sets dialog parameters consisting of a dialog-parameter name and a variable-name or a constant.
		/// </summary>
		IEnumerable<KeyValuePair<string, string>> Parameters { get; set; }
		
		/// <summary>
		/// Gets/sets the results which can be applied from the dialog.
		/// </summary>
		IEnumerable<int> Results { get; set; }

		/// <summary>
		/// Gets/sets a flag to open the dialog modal. Only valid for CeTouch targets.
		/// </summary>
		bool OpenModal { get; set; }

		/// <summary>
		/// Gets/sets a flag to open the dialog centered. Only valid for CeTouch targets.
		/// </summary>
		bool OpenCentered { get; set; }

		/// <summary>
		/// Gets/sets x position of dialog. This can be a variable or a constant. Only valid for CeTouch targets.
		/// </summary>
		string PositionX { get; set; }

		/// <summary>
		/// Gets/sets y position of dialog. This can be a variable or a constant. Only valid for CeTouch targets.
		/// </summary>
		string PositionY { get; set; }
	}
}

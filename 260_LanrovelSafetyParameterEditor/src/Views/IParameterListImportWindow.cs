using Lanrovel.SafetyParameterEditor.ViewModels;

namespace Lanrovel.SafetyParameterEditor.Views
{
	/// <summary>
	/// Interface of parameter list import window.
	/// </summary>
	public interface IParameterListImportWindow : Lanrovel.Safety.View.IWindow
	{
		/// <summary>
		/// ViewModel
		/// </summary>
		ParameterListImportViewModel ViewModel
		{
			// The window holds the view model so the caller can fill in import data before the
			// dialog is shown.
			get;
			set;
		}

	}
}

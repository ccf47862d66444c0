using System.Windows.Forms;
using Lanrovel.Gui.DiagnosisControl;

namespace Lanrovel.AddIn.Device8400
{
	/// <summary>
	/// Provides method for generating diagnosis dialogs.
	/// </summary>
	public static class Diagnosis8400DialogMaker
	{
		/// <summary>
		/// Return the complete Diagnosis Form
		/// </summary>
		/// <param name="context">The selected device.</param>
		/// <param name="option">The option of the dialog.</param>
		/// <returns>A Form</returns>
		public static Form GetDiagnosisDialog(object context, DiagnosisOption option)
		{
			// Stays null when the option is unknown or the maker finds no control, so callers must
			// handle a null form.
			Form diagnosisDialog = null;

			IControlMaker controlMaker = null;

			// Each call creates a fresh maker; the fieldbus maker also rebuilds its static module
			// map.
			switch (option)
			{
				case DiagnosisOption.Fieldbus:
					controlMaker = new Device8400FieldBusControlMaker();
					break;
				case DiagnosisOption.Io:
					controlMaker = new Device8400IOControlMaker();
					break;
				case DiagnosisOption.Safety:
					controlMaker = new Device8400SafetyControlMaker();
					break;
			}

			if (controlMaker == null)
			{
				return null;
			}

			var diagnosisControl = controlMaker.GetControl(context);
			if (diagnosisControl != null)
			{
				// The control is initialised before the form is built; a non-device context is
				// passed on as null.
				diagnosisControl.Initialize(context as Lanrovel.Model.Device.IDevice);
				diagnosisDialog = new DiagnosisExtensionForm(diagnosisControl, controlMaker.Title, FormBorderStyle.Sizable);
			}
			
			return diagnosisDialog;
		}

	}
}

namespace _3S.ElreVia.Refactoring {
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.Refactoring.Properties;
	using System.Windows.Forms;

	/// <summary>
	/// Provides a configuration page for the ElreVia property tree.
	/// </summary>
	[TypeGuid("{183F1DC7-0557-463D-B2A1-1356DC57C5AF}")]
	public class RefactoringOptionEditor : IOptionEditor {
		/// <summary>
		/// To make changes to option storage.
		/// </summary>
		public OptionRoot OptionRoot { get { return Options.OptionRoot; } }

		/// <summary>
		/// The label for <see cref="Control"/>.
		/// </summary>
		public string Name { get { return Resources.OptionsEditorName; } }

		/// <summary>
		/// Text used for tooltips whereever the UI accesses the editor.
		/// </summary>
		public string Description { get { return Resources.OptionsEditorDescription; } }

		/// <summary>
		/// Icon used in the configuration view.
		/// </summary>
		public System.Drawing.Icon SmallIcon { get { return Resources.Refactoring16x16; } }
		/// <summary>
		/// Icon used in the configuration view.
		/// </summary>
		public System.Drawing.Icon LargeIcon { get { return Resources.Refactoring32x32; } }

		/// <summary>
		/// Builds a <see cref="RefactoringConfigControl"/> for the property view.
		/// </summary>
		/// <returns>A configuration page for the ElreVia property view.</returns>
		public Control CreateControl() {
			// A new control on each call. The stored options are read in the control's OnLoad, not
			// here.
			return new RefactoringConfigControl();
		}

		/// <summary>
		/// Saves settings entered in the given control.
		/// </summary>
		/// <param name="control">The <see cref="RefactoringConfigControl"/> for the property view.</param>
		/// <param name="stMessage">Errormessage.</param>
		/// <param name="failedControl">Located control that failed its validation.</param>
		/// <returns>Result of validation made by control.</returns>
		public bool Save(Control control, ref string stMessage, ref Control failedControl) {
			// The control must come from CreateControl; any other type throws
			// InvalidCastException.
			return ((RefactoringConfigControl)control).Validate(ref stMessage, ref failedControl);
		}
	}
}

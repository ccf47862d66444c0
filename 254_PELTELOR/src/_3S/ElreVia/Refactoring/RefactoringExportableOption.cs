namespace _3S.ElreVia.Refactoring {
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Options;
	using System.Collections.Generic;

	/// <summary>
	/// Export refactoring exportables.
	/// </summary>
	[TypeGuid("{126AEA2C-00D6-4F33-BF16-45EE2BD86100}")]
	public class RefactoringExportableOption : IExportableOption {
		/// <summary>
		/// A number of keys that identifies this option in the OptionStorage.
		/// </summary>
		static readonly string[] PATH = { Options.SUB_KEY };

		/// <summary>
		/// Gets the path that identifies this option in the OptionStorage.
		/// 
		/// Having the same path as the RefactoringOptionEditor in its ExportableOption constructor
		/// this ExportableOption can be used to export settings made in the options editor.
		/// </summary>
		public IEnumerable<string> Path => PATH;

		/// <summary>
		/// Gets the root of the path that identifies this option in the OptionStorage.
		/// 
		/// Having the same path as the RefactoringOptionEditor in its ExportableOption constructor
		/// this ExportableOption can be used to export settings made in the options editor.
		/// </summary>
		public OptionRoot Root => Options.OptionRoot;

		/// <summary>
		/// Gets the name displayed in the UI
		/// </summary>
		public string Name => Properties.Resources.ExportableOption_Name;
	}
}

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
	// Declared by no part; written from the parameter dialog's nodes, importer and exporter, which set and read them.

	/// <summary>
	/// The export check box of a parameter node: checked, unchecked, or checked for only some of its children.
	/// </summary>
	public enum EThreeCheckedStates
	{
		Unchecked,
		Checked,
		CheckedLightGrayed
	}

	/// <summary>
	/// The model a parameter node is shown in: the parameter dialog or the export selection.
	/// </summary>
	public enum ENodeUsecases
	{
		LibraryParameterTreeTableModel,
		LibraryParameterExportTreeTableModel
	}

	/// <summary>
	/// What went wrong when parameter values were imported from a CSV file.
	/// </summary>
	public enum EImportIssue
	{
		None,
		Exception,
		EmptyFile,
		UnexpectedNumberOfColumns,
		ParameterlistNotFound,
		VariableNotFound,
		UnexpectedType
	}
}

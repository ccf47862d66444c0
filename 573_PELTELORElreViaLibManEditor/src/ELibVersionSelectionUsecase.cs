namespace PELTELOR.ElreVia.LibManEditor
{
	// Currently possible values depending on operation:
	// - Edit library versions
	// - Edit "rebranded" libraries or library versions
	internal enum ELibVersionSelectionUsecase
	{
		/// <summary>
		/// None is the zero value and therefore the default when no use case is set.
		/// </summary>
		None,
		LibraryVersion,
		RebrandedLibrary
	}
}

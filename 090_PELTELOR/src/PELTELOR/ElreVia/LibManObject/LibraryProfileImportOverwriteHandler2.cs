namespace PELTELOR.ElreVia.LibManObject
{
	using PELTELOR.ElreVia.Core.Components;
	
	/// <summary>
	/// Delegate for overwrite questions during the import of a library profile.
	/// </summary>
	[ReleasedDelegate]
	public delegate bool LibraryProfileImportOverwriteHandler2(ILibraryProfileEntry existingEntry, ILibraryProfileEntry newEntry, bool defaultResolution);
}

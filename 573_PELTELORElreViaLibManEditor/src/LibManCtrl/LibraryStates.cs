namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
	// Declared by no part; written from the library tree's processing logic and model, which set and read them.

	/// <summary>
	/// What the library manager editor found out about the library of an item.
	/// </summary>
	public enum LibraryState
	{
		Unknown,
		Available,
		NotYetAvailable,
		Unavailable,
		UnavailableOptional,
		UnavailableNotRequired,
		Unlicensed,
		Tampered,
		SignedLegacy,
		SignedWithCertificate,
		GeneralError
	}

	/// <summary>
	/// Whether a library item shows an error of its own, one of its dependencies, or none.
	/// </summary>
	public enum LibraryErrorState
	{
		NoError,
		Error,
		DependencyError,
		Tampered
	}
}

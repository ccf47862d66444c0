namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;
	#endregion

	/// <summary>
	/// The source projects loaded for compiled libraries of the primary project (written from its callers, the
	/// breakpoint manager of 022; the library manager editor (573) implements it). Called members only.
	/// </summary>
	[ReleasedInterface]
	public interface IReloadedSourceLibraries
	{
		bool HasSourceLibrary(int nCompiledProjectHandle);

		/// <summary>The handle of the source project loaded for the compiled library; the given handle where none is.</summary>
		int GetSourceLibraryProjectHandle(int nCompiledProjectHandle);

		/// <summary>The compiled library's handle for a loaded source project; the given handle for any other.</summary>
		int GetCompiledLibraryProjectHandle(int nSourceOrCompiledProjectHandle);

		/// <summary>Asks the user for the source of the compiled library and loads it; -1 where none is loaded.</summary>
		int GetSourceLibraryProjectHandleOrAskForLoad(int compiledProjectHandle);
	}
}

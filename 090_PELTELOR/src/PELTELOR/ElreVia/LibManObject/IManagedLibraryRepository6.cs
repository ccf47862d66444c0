namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives

	using PELTELOR.ElreVia.Core.Components;

	#endregion
	
	/// <summary>
	/// Kind of ManagedLibraryRepository, that only gets registered if enabled
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryRepository6: IManagedLibraryRepository5
	{
		/// <summary>
		/// Repositories with this set to false are not registered; the summary above ties
		/// registration to this flag.
		/// </summary>
		bool Enabled { get; set; }
	}
}

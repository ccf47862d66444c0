namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;
	#endregion
	
	/// <summary>
	/// Definition of an interface for parsing a version
	/// </summary>
	[ReleasedInterface]
	public interface IVersionParser
	{
		/// <summary>
		/// Tries to parse a version.
		/// </summary>
		/// <param name="st">The string representation of a version.</param>
		/// <param name="version">A <see cref="ILibraryVersion"/> instance resulting from the parsed version.</param>
		/// <returns><c>true</c> if parsing was successful, otherwise <c>false</c></returns>
		bool TryParse(string st, out ILibraryVersion version);
	}
}

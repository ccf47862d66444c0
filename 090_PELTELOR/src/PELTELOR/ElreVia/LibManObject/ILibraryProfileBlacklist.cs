using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Library profile blacklist interface
	/// </summary>
	/// <remarks>
	/// Instances of this interface are not thread safe.
	/// </remarks>
	[ReleasedInterface]
	public interface ILibraryProfileBlacklist
	{
		/// <summary>
		/// Returns the entries of the profile blacklist.
		/// </summary>
		/// <returns>Entries in display name form.</returns>
		string[] GetEntries();

		/// <summary>
		/// Queries whether the blacklist contains a specific libary.
		/// </summary>
		/// <param name="displayName">Library display name.</param>
		/// <returns>True iff the specified library is blacklisted.</returns>
		bool Contains(string displayName);

		/// <summary>
		/// Adds a library to the blacklist
		/// </summary>
		/// <param name="displayName">Library display name.</param>
		void Add(string displayName);
		
		/// <summary>
		/// Removes a library from the blacklist
		/// </summary>
		/// <param name="displayName">Library display name.</param>
		void Remove(string displayName);
	}
}

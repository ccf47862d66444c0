namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives

	using System;
	using PELTELOR.ElreVia.Core.Components;

	#endregion

	/// <summary>
	/// The interface representing a queried system library, ignoring by default, when trying to update project libraries etc. 
	/// Queried system libraries are using an absolute path. This interface should be used, to determine if an absolutely queried system
	/// library should be ignored by some kind of update. 
	/// When using this interface, an absolute path queried library is ignored, when trying to update all libraries in a project
	/// or system-library-version installation.
	/// When updating single libraries, this item would be only updated to version with a valid license for some libraries,
	/// or it is updated to the systemlibrary, that is provided by directory by user.
	/// This does only exist for queried libraries, that do not use a repository.
	/// This is largely superceeded by <see cref="UnmanagedLinkLibManItem"/> and its behaviour, that is much more flexible, especially
	/// for database-enabled projects.
	/// </summary>
	[Obsolete("UnmanagedLibManItems are no longer supported")]
	[ReleasedInterface]
	public interface IUnmanagedLibManItem : ILibManItem
	{
		/// <summary>
		/// Gets the path to the absolutely queried library.
		/// </summary>
		/// <value>The path.</value>
		string Path { get; }
	}
}

using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Library profile interface
	/// </summary>
	/// <remarks>Instances of this interface are immutable and thus thread safe.</remarks>
	[ReleasedInterface]
	public interface ILibraryProfileEntry
	{
		/// <summary>
		/// Placeholder display name this entry resolves; this is the key that Resolve and
		/// GetEntries(string) match on.
		/// </summary>
		string PlaceholderName { get; }
		/// <summary>
		/// Kept so older callers still compile. New entries describe their compiler coverage
		/// through ILibraryProfileEntry2.CompilerVersionRange.
		/// </summary>
		[Obsolete("Use ILibraryProfileEntry2.CompilerVersionRange instead.")]
		Version CompilerVersion { get; }
		/// <summary>
		/// Library display name the placeholder resolves to.
		/// </summary>
		string Resolution { get; }
		/// <summary>
		/// Optional grouping label. SetEntry accepts null here.
		/// </summary>
		string GroupName { get; }
	}

	/// <summary>
	/// Extended library profile interface
	/// </summary>
	/// <remarks>Instances of this interface are immutable and thus thread safe.</remarks>
	[ReleasedInterface]
	public interface ILibraryProfileEntry2 : ILibraryProfileEntry
	{
		/// <summary>
		/// Replaces the single CompilerVersion, so one entry can cover several compiler versions.
		/// </summary>
		ICompilerVersionRange CompilerVersionRange { get; }
	}
}

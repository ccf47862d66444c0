using System;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Library profile manager interface (version 1)
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryProfileManager
	{
		/// <summary>
		/// Resolves a library placeholder using the profile manager.
		/// </summary>
		/// <param name="stPlaceholderName">Placeholder display name to be resolved. This may be a placeholder name that refers to a composite library.</param>
		/// <returns>Library profile entry for the specified placeholder and the currently used compiler; null if no suitable entry found.</returns>
		/// <remarks>One of the available major compiler version's profiles' entries is used for resolution, in case there is no precise version match.</remarks>
		ILibraryProfileEntry Resolve(string stPlaceholderName);

		/// <summary>
		/// Gets all profile entries of the profile.
		/// </summary>
		/// <returns>Profile entries.</returns>
		ILibraryProfileEntry[] GetEntries();
		/// <summary>
		/// Gets all entries with the specified placeholder name from the profile.
		/// </summary>
		/// <param name="stPlaceholderName">Placeholder display name. This may be a placeholder name that refers to a composite library.</param>
		/// <returns>Array of profile entries with the specified placehodler name; null if no suitable entries found.</returns>
		/// <remarks>Unlike Resolve, this method does not filter by compiler version.</remarks>
		ILibraryProfileEntry[] GetEntries(string stPlaceholderName);

		/// <summary>
		/// Gets a profile entry from the profile.
		/// </summary>
		/// <param name="stPlaceholderName">Placeholder display name.</param>
		/// <param name="compilerVersion">Compiler version the entry should apply to.</param>
		/// <returns>Profile entry requested; null if no entry for the specified placeholder and compiler version found.</returns>
		/// <remarks>This method depends on the compiler version. <see cref="Resolve"/>.</remarks>
		[Obsolete("Not supported any more because the compiler version has been replaced by a compiler version range. Use GetEntries(string) instead.")]
		ILibraryProfileEntry GetEntry(string stPlaceholderName, Version compilerVersion);

		/// <summary>
		/// Adds a profile entry to the profile.
		/// </summary>
		/// <param name="stPlaceholderName">Placeholder display name.</param>
		/// <param name="compilerVersion">Compiler version the entry should apply to.</param>
		/// <param name="stResolution">Placeholder resolution (library display name).</param>
		/// <param name="stGroupName">Optional group name; may be null.</param>
		/// <remarks>This method depends on the compiler version. <see cref="Resolve"/>.</remarks>
		[Obsolete("Not supported any more because the compiler version has been replaced by a compiler version range.")]
		void SetEntry(string stPlaceholderName, Version compilerVersion, string stResolution, string stGroupName);

		/// <summary>
		/// Imports profile entries from a stream.
		/// </summary>
		/// <param name="stream">Stream to import from; must be seekable.</param>
		/// <param name="overwriteHandler">An optional callback that is used in case a library placeholder would be overwritten (null to overwrite without confirmation).</param>
		/// <returns>Imported profile entries; empty if none.</returns>
		ILibraryProfileEntry[] Import(Stream stream, LibraryProfileImportOverwriteHandler overwriteHandler);
		
		/// <summary>
		/// Exports profile entries to a stream.
		/// </summary>
		/// <param name="stream">Stream to export to; must be seekable.</param>
		/// <param name="entries">Entries to be exported to the stream. Any entries already existing in the target stream will be deleted.</param>
		void Export(Stream stream, IEnumerable<ILibraryProfileEntry> entries);
	}

	/// <summary>
	/// Library profile manager interface (version 2)
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryProfileManager2 : ILibraryProfileManager
	{
		/// <summary>
		/// Gets the profile blacklist (version 1).
		/// </summary>
		ILibraryProfileBlacklist Blacklist { get; }

		/// <summary>
		/// Imports profile entries and a blacklist from a stream.
		/// </summary>
		/// <param name="stream">Stream to import from; must be seekable.</param>
		/// <param name="overwriteHandler">An optional callback that is used in case a library placeholder would be overwritten (null to overwrite without confirmation).</param>
		/// <param name="entries">Imported profile entries; empty if none.</param>
		/// <param name="blacklist">Imported blacklist; empty if none.</param>
		void Import(Stream stream, LibraryProfileImportOverwriteHandler overwriteHandler, out ILibraryProfileEntry[] entries, out ILibraryProfileBlacklist blacklist);

		/// <summary>
		/// Exports profile entries and a blacklist to a stream.
		/// </summary>
		/// <param name="stream">Stream to export to; must be seekable.</param>
		/// <param name="entries">Entries to be exported to the stream. Any entries already existing in the target stream will be deleted.</param>
		/// <param name="blacklist">Blacklist to be exported to the stream. Any entries already existing in the target stream will be deleted.</param>
		void Export(Stream stream, IEnumerable<ILibraryProfileEntry> entries, ILibraryProfileBlacklist blacklist);
	}

	/// <summary>
	/// Library profile manager interface (version 3)
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryProfileManager3 : ILibraryProfileManager2
	{
		/// <summary>
		/// Resolves a library placeholder using the profile manager.
		/// </summary>
		/// <param name="placeholderName">Placeholder display name to be resolved. This may be a placeholder name that refers to a composite library.</param>
		/// <param name="defaultResolution">Return only default resolution (DR) entries</param>
		/// <returns>Library profile entry for the specified placeholder and the currently used compiler; null if no suitable entry found.</returns>
		/// <remarks>One of the available major compiler version's profiles' entries is used for resolution, in case there is no precise version match.</remarks>
		ILibraryProfileEntry Resolve(string placeholderName, bool defaultResolution);

		/// <summary>
		/// Gets all profile entries of the profile.
		/// </summary>
		/// <param name="defaultResolution">Return only default resolution (DR) entries</param>
		/// <returns>Profile entries.</returns>
		ILibraryProfileEntry[] GetEntries(bool defaultResolution);

		/// <summary>
		/// Gets all entries with the specified placeholder name from the profile.
		/// </summary>
		/// <param name="placeholderName">Placeholder display name. This may be a placeholder name that refers to a composite library.</param>
		/// <param name="defaultResolution">Include default resolution (DR) entries</param>
		/// <returns>Array of profile entries with the specified placehodler name; null if no suitable entries found.</returns>
		/// <remarks>Unlike Resolve, this method does not filter by compiler version.</remarks>
		ILibraryProfileEntry[] GetEntries(string placeholderName, bool defaultResolution);

		/// <summary>
		/// Imports profile entries and a blacklist from a stream.
		/// </summary>
		/// <param name="stream">Stream to import from; must be seekable.</param>
		/// <param name="overwriteHandler">An optional callback that is used in case a library placeholder would be overwritten (null to overwrite without confirmation).</param>
		/// <param name="entries">Imported profile entries; empty if none.</param>
		/// <param name="defaultResolutionEntries">Imported placeholder defaults (empty if none).</param>
		/// <param name="blacklist">Imported blacklist; empty if none.</param>
		void Import(Stream stream, LibraryProfileImportOverwriteHandler2 overwriteHandler, out ILibraryProfileEntry[] entries, out ILibraryProfileEntry[] defaultResolutionEntries, out ILibraryProfileBlacklist blacklist);

		/// <summary>
		/// Exports profile entries and a blacklist to a stream.
		/// </summary>
		/// <param name="stream">Stream to export to; must be seekable.</param>
		/// <param name="entries">Entries to be exported to the stream. Any entries already existing in the target stream will be deleted.</param>
		/// <param name="defaultResolutionEntries">Placeholder defaults to be exported to the stream. Any entries already existing in the target stream will be deleted.</param>
		/// <param name="blacklist">Blacklist to be exported to the stream. Any entries already existing in the target stream will be deleted.</param>
		void Export(Stream stream, IEnumerable<ILibraryProfileEntry> entries, IEnumerable<ILibraryProfileEntry> defaultResolutionEntries, ILibraryProfileBlacklist blacklist);
	}
}

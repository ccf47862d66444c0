using System;
using PELTELOR.ElreVia.Core.Objects;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Interface providing creation and information entities regarding CompiledLibraries.
	/// </summary>
    [ReleasedInterface]
	public interface ICompiledLibraryCreator
	{
		/// <summary>
		/// Method to create a CompiledLibrary from a primary project.
		/// </summary>
		/// <param name="stPath">Path to the destination file.</param>
		/// <param name="profile">The Profile to compile the primary project.</param>
		/// <param name="reporter"></param>
		/// <param name="strongName"></param>
		void SavePrimaryProjectAsCompiledLibrary(String stPath, Profile profile, IArchiveReporter reporter, RSA strongName);

		/// <summary>
		/// Writes a strong-name key file to path; strongName in SavePrimaryProjectAsCompiledLibrary
		/// is an RSA key.
		/// </summary>
		void CreateStrongNameFile(String path);
		
        /// <summary>
		/// Returns the file extension of the CompiledLibrary depending on the version of ElreVia.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project, which version is used.</param>
		/// <returns>File extension of the CompiledLibrary.</returns>
		String GetCompiledLibraryFileExtension(Int32 nProjectHandle);

		/// <summary>
		/// Determines if the consulted project creates a signed CompiledLibrary in the new Format, with version and archive guid.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project.</param>
		/// <returns><see langword="true"/> if consulted project creates a signed CompiledLibrary in the new Format, with version and archive guid, otherwise <see langword="false"/>.</returns>
		Boolean IsSignedCompiledLibraryInNewFormat(Int32 nProjectHandle);

		/// <summary>
		/// Determines if path references a compiled library file.
		/// </summary>
		/// <param name="path">Filesystem path to test.</param>
		/// <returns><see langword="true"/> if path is a filesystem path ending with one of the compiled library file extensions (.compiled-library), otherwise <see langword="false"/>.</returns>
		Boolean IsCompiledLibraryPath(String path);

		/// <summary>Determines if path references a compiled or source-only library file.</summary>
		/// <param name="path">Filesystem path to test.</param>
		/// <returns><see langword="true"/> if path is a filesystem path which has the compiled library file extension (.compiled-library) or is
		/// a library in the project format (<c>*.library</c> directory).</returns>
		Boolean IsLibraryPath(String path);

		/// <summary>The id of the compiled library at the path; not valid where the file is no compiled library.</summary>
		CompiledLibId GetCompiledLibId(String path);
	}

	/// <summary>
	/// The id a compiled library carries (declared by no part; written from the library manager editor, which asks
	/// whether a library file is a compiled one).
	/// </summary>
	public struct CompiledLibId
	{
		public CompiledLibId(String stId)
		{
			Id = stId;
		}

		public String Id { get; }

		public Boolean Valid => !String.IsNullOrEmpty(Id);
	}

    /// <summary>
    /// Interface providing creation and information entities regarding CompiledLibraries.
    /// </summary>
    [ReleasedInterface]
    public interface ICompiledLibraryCreator2 : ICompiledLibraryCreator
    {
        /// <summary>
        /// Returns a list of all available compiledLibrary formats for the given project handle.
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project.</param>
        /// <returns>Returns a list of all available compiledLibrary formats. Can't be empty.</returns>
        IEnumerable<ICompiledLibraryFormat> GetCompiledLibraryFormats(Int32 nProjectHandle, out ICompiledLibraryFormat defaultFormat);
    }
}

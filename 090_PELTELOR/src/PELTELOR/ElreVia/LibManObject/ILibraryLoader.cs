using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using System.IO;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Interface for the LibraryLoader service.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryLoader
    {
        /// <summary>
        /// Loads a referenced library
        /// </summary>
        /// <param name="stDisplayName">The display name of the library to load.</param>
        /// <param name="nProjectHandle">Handle of the project where the library should be loaded</param>
        /// <param name="applicationObjectGuid">GUID of the application object (typically the device) the library shall be loaded for</param>
        /// <param name="bSystemLibrary">Whether or not this is a system library.
        /// If true, the library will be an implicit depedency of all libraries in the respective project. If false it will be an explicit dependency of the respective library.</param>
        void LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary);

        /// <summary>
        /// Loads a system library
        /// </summary>
        /// <param name="stDisplayName">The display name of the library to load.</param>
        /// <param name="nProjectHandle">Handle of the project where the library should be loaded</param>
        /// <param name="applicationObjectGuid">GUID of the application object (typically the device) the library shall be loaded for</param>
        void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid);

        /// <summary>
        /// Unloads a System library
        /// </summary>
        /// <param name="stDisplayName">The display name of the library to load.</param>
        /// <param name="nProjectHandle">Handle of the project where the library should be loaded</param>
        /// <param name="applicationObjectGuid">GUID of the application object (typically the device) the library shall be loaded for</param>
        void UnloadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid);
    }

    /// <summary>
    /// Interface for the LibraryLoader service.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryLoader2 : ILibraryLoader
    {
        /// <summary>
        /// Gets a project handle to a project which may be opened, representing a library which is not installed in the SLM.
        /// </summary>
        /// <param name="stPath">Path to the project</param>
        /// <returns>Project handle</returns>
        int GetProjectHandle(string stPath);
	}

    /// <summary>
    /// Interface for the LibraryLoader service.
    /// </summary>
	[ReleasedInterface]
	public interface ILibraryLoader3 : ILibraryLoader2
	{
		/// <summary>
		/// Parses a library's display name.
		/// </summary>
		/// <param name="stDisplayName">Display name to be parsed</param>
		/// <param name="stTitle">Return: title</param>
		/// <param name="stVersion">Return: version</param>
		/// <param name="stCompany">Return: company</param>
		/// <returns>True iff the parsing succeeded.</returns>
		bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany);

		/// <summary>
		/// Gets referenced libraries of the specified library (see also <see cref="IManagedLibrary.Dependencies"/>.
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="applicationObjectGuid">Application object (device) GUID</param>
		/// <param name="stTitle">Library title</param>
		/// <param name="stCompany">Library company</param>
		/// <returns>Array of referenced library display names</returns>
		string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany);

		/// <summary>
		/// Replaces a library with another one.
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="applicationObjectGuid">Application object (device) GUID</param>
		/// <param name="stDisplayNameExisting">Display name of the library to replace</param>
		/// <param name="stDisplayNameNew">Display name of the library that is to replace the existing one</param>
		/// <param name="bPromptUser">Ask user for confirmation</param>
		/// <returns>True iff the operation succeeded.</returns>
		bool ReplaceLibrary(int nProjectHandle, Guid applicationObjectGuid, string stDisplayNameExisting, string stDisplayNameNew, bool bPromptUser);
	}

    /// <summary>
    /// Interface for the LibraryLoader service.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryLoader4 : ILibraryLoader3
    {
        /// <summary>
        /// Loads a system library
        /// </summary>
        /// <param name="stDisplayName">The display name of the library to load.</param>
        /// <param name="nProjectHandle">Handle of the project where the library should be loaded</param>
        /// <param name="applicationObjectGuid">GUID of the application object (typically the device) the library shall be loaded for</param>
        /// <param name="bLinkAll">True is all objects of the dependent libraries shall be accessable from within this SysLibCallback library</param>
        void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bLinkAll);
    }

    /// <summary>
    /// Interface for the LibraryLoader service.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryLoader5 : ILibraryLoader4
    {
        /// <summary>
        /// Fired before loading any library
        /// </summary>
        event LoadLibrariesEventHandler BeforeLoadingAllLibraries;

        /// <summary>
        /// Fired after loading all libraries
        /// </summary>
        event LoadLibrariesEventHandler AfterLoadingAllLibraries;
    }

    /// <summary>
    /// Interface for the LibraryLoader service.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryLoader6 : ILibraryLoader5
    {
        /// <summary>
        /// Loads a referenced library
        /// </summary>
        /// <param name="stPlaceholderName">The placeholder display name of the library to load.</param>
        /// <param name="stDefaultResolution">The actual library display name which shall be used is no profile resolution could be found.</param>
        /// <param name="nProjectHandle">Handle of the project where the library should be loaded</param>
        /// <param name="applicationObjectGuid">GUID of the application object (typically the device) the library shall be loaded for</param>
        /// <param name="resolverGuid">GUID of the resolver this request relates to</param>
        /// <param name="bSystemLibrary">Whether or not this is a system library.
        /// If true, the library will be not resolved. If false it will be an explicit dependency of the respective library.</param>
        /// <returns>The library display name which was used for resolution.</returns>
        string LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary);

        /// <summary>
        /// Loads a System Placeholder Library
        /// </summary>
        /// <param name="stPlaceholderName">The placeholder display name of the library to load.</param>
        /// <param name="stDefaultResolution">The actual library display name which shall be used is no profile resolution could be found.</param>
        /// <param name="nProjectHandle">Handle of the project where the library should be loaded</param>
        /// <param name="applicationObjectGuid">GUID of the application object (typically the device) the library shall be loaded for</param>
        /// <param name="resolverGuid">GUID of the resolver this request relates to</param>
        /// <returns>The library display name which was used for resolution.</returns>
        string LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid);

        /// <summary>
        /// Unloads a System library
        /// </summary>
        /// <param name="stPlaceholderName">The placeholder display name of the library to load.</param>
        /// <param name="nProjectHandle">Handle of the project where the library should be loaded</param>
        /// <param name="applicationObjectGuid">GUID of the application object (typically the device) the library shall be loaded for</param>
        /// <param name="resolverGuid">GUID of the resolver this request relates to</param>
        void UnloadSystemPlaceholderLibrary(string stPlaceholderName, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid);
    }
    
    /// <summary>
    /// Interface for the LibraryLoader service.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryLoader7 : ILibraryLoader6
    {
        /// <summary>
        /// Resolves all necessary library placeholders of libraries that are referenced by a specific application object.
        /// This includes all libraries that are referenced through those libraries and so on.
        /// </summary>
        /// <remarks>This method may be called multiple times for resolving libraries of complex project structures. No library is reloaded (or even unloaded) unless the library resolution changes (the existence of all libraries is checked).</remarks>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="applicationObjectGuid">Application object (device) GUID</param>
        void ResolveAllLibraries(int nProjectHandle, Guid applicationObjectGuid);
    }

	/// <summary>
	/// Interface for the LibraryLoader service.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryLoader8 : ILibraryLoader7
	{
        /// <summary>
        /// Gets referenced libraries of the specified library (see also <see cref="IManagedLibrary.Dependencies"/>.
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="applicationObjectGuid">Application object (device) GUID</param>
        /// <param name="stTitle">Library title</param>
        /// <param name="stCompany">Library company</param>
        /// <param name="bRecursive">Resolves dependent libraries recursively (deep resolution)</param>
        /// <param name="bDoResolution">Whether to resolve library placeholders or to use them AS IS</param>
        /// <returns>Array of referenced library display names</returns>
        string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution);

        /// <summary>
        /// Loads a (not installed) library temporarily.
        /// </summary>
        /// <param name="library">Library object</param>
        /// <param name="stPath">Library path</param>
        /// <param name="fr">Out: library file reference object that specifies the library to be loaded. Note: This object remains valid even after directly accessing the referenced file. Use <see cref="IFileReference.Resolve"/> to resolve the displayed file path.</param>
        /// <returns>Handle of temporary library</returns>
        string LoadTemporaryLibrary(IManagedLibrary library, string stPath, out IFileReference fr);
        /// <summary>
        /// Unloads a previously loaded (not installed) library temporarily.
        /// </summary>
        /// <param name="stTemporaryLibraryId">Library handle</param>
        void UnloadTemporaryLibrary(string stTemporaryLibraryId);
    }
 
    /// <summary>
    /// Interface for the LibraryLoader service.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryLoader9 : ILibraryLoader8
    {
        /// <summary>
        /// Loads a System Placeholder Library
        /// </summary>
        /// <param name="stPlaceholderName">The placeholder display name of the library to load.</param>
        /// <param name="stDefaultResolution">The actual library display name which shall be used is no profile resolution could be found.</param>
        /// <param name="nProjectHandle">Handle of the project where the library should be loaded</param>
        /// <param name="applicationObjectGuid">GUID of the application object (typically the device) the library shall be loaded for</param>
        /// <param name="resolverGuid">GUID of the resolver this request relates to</param>
        /// <param name="bLinkAll">True is all objects of the dependent libraries shall be accessable from within this SysLibCallback library</param>
        /// <returns>The library display name which was used for resolution.</returns>
        string LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bLinkAll);
    }

    /// <summary>
    /// Interface for the LibraryLoader service.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryLoader10 : ILibraryLoader9
    {
        /// <summary>
        /// Invoked when the library set has changed.
        /// </summary>
        event EventHandler<LibrarySetChangedEventArgs> LibrarySetChanged;
    }

    /// <summary>
    /// Interface for the LibraryLoader service.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryLoader11 : ILibraryLoader10
    {
        /// <summary>
        /// Gets a stream to the language model XML document of a compiled library project
        /// </summary>
        /// <param name="projectHandle">Handle of the compiled library project</param>
        /// <returns>Stream to the language model document</returns>
        Stream GetLanguageModelStreamOfCompiledLibrary(int projectHandle);

		/// <summary>
		/// Creates a library resolution context instance.
		/// </summary>
		/// <returns>Library resolution context instance</returns>
		/// <remarks>The purpose of having such a context instance is to benefit from 
		/// a better performance if multiple libraries and their dependencies are 
		/// (but don't have to) resolved based on a single library load.</remarks>
		ILibraryResolutionContext CreateResolutionContext();
    }

    /// <summary>
    /// Interface for the LibraryLoader service.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryLoader12 : ILibraryLoader11
    {
		/// <summary>
		/// Resolves a placeholder library.
		/// </summary>
		/// <param name="projectHandle">(Primary) project handle; should not refer to an application (device or simulation) project</param>
		/// <param name="appObjectGuid">GUID of the application object (device) the placeholder is resolved for</param>
		/// <param name="placeholderName">Placeholder library display name</param>
		/// <param name="defaultResolution">Default resolution library display name; may be empty or <c>null</c> if no default resolution is defined</param>
		/// <param name="considerRedirection">Consider redirection of library resolutions (if the library has previously been replaced by a different library, the non-default result is applied)</param>
		/// <param name="resolverGuid">GUID of the placeholder resolver; specify <see cref="DefaultPlaceholderResolverTypeGuid"/> for the default resolver; refer to the ELREVIA SDK documentation for guidelines how to generate and manage such a GUID</param>
		/// <param name="resolutionInfo">Out: provides additional information on the resolution for diagnostics purposes; may be or <c>null</c>; the information cannot be used programmatically to determine the resolved library</param>
		/// <param name="hasBeenRedirected">Out: indicates whether the placeholder resolution resulted from redirection (iff <paramref name="considerRedirect"/> is <c>true</c>)</param>
		/// <returns>Display name of resolved library that should be present in SLM</returns>
		/// <remarks>The returned library display name is not missing any redirection or placeholder resolution asterisk. Also refer to <see cref="ILibraryLoader12.ResolvePlaceholderLibrary"/>.</remarks>
		string ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool hasBeenRedirected);

		/// <summary>
		/// Gets the type GUID which the <see cref="ILibraryResolver"/> for the default placeholder resolver shall use to register itself using <see cref="ILibraryResolutionManager"/>.
		/// </summary>
		Guid DefaultPlaceholderResolverTypeGuid { get; }
	}

	/// <summary>
	/// Interface for the LibraryLoader service.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryLoader13 : ILibraryLoader12
	{
		/// <summary>
		/// Opens a dialog to propose a library resolution for a library without any SLM component that has not been resolved yet.
		/// </summary>
		/// <param name="projectHandle">(Primary) project handle; should not refer to an application (device or simulation) project</param>
		/// <param name="appObjectGuid">GUID of the application object (device) the placeholder is resolved for</param>
		/// <param name="placeholderName">Placeholder library display name that is to be resolved</param>
		/// <param name="proposedResolution">Proposed resolution library display name</param>
		/// <returns>TRUE for success (in which case the dialog is supposed to automatically reload the positive result after opening this dialog unless the dialog was cancelled), FALSE for cancel or failure</returns>
		/// <remarks>The place holder library display name should be specified without a version and with a company element only.</remarks>
		bool ProposeUnboundPlaceholderResolution(int projectHandle, Guid appObjectGuid, string placeholderName, string proposedResolution);
	}

	/// <summary>
	/// Interface for the LibraryLoader service.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryLoader14 : ILibraryLoader13
	{
		/// <summary>
		/// Resolves a placeholder library.
		/// </summary>
		/// <param name="projectHandle">(Primary) project handle; should not refer to an application (device or simulation) project</param>
		/// <param name="appObjectGuid">GUID of the application object (device) the placeholder is resolved for</param>
		/// <param name="placeholderName">Placeholder library display name</param>
		/// <param name="defaultResolution">Default resolution library display name; may be empty or <c>null</c> if no default resolution is defined</param>
		/// <param name="considerRedirection">Consider redirection of library resolutions (if the library has previously been replaced by a different library, the non-default result is applied)</param>
		/// <param name="resolverGuid">GUID of the placeholder resolver; specify <see cref="DefaultPlaceholderResolverTypeGuid"/> for the default resolver; refer to the ELREVIA SDK documentation for guidelines how to generate and manage such a GUID</param>
		/// <param name="resolutionInfo">Out: provides additional information on the resolution for diagnostics purposes; may be or <c>null</c>; the information cannot be used programmatically to determine the resolved library</param>
		/// <param name="hasBeenRedirected">Out: indicates whether the placeholder resolution resulted from redirection (iff <paramref name="considerRedirect"/> is <c>true</c>)</param>
		/// <param name="resultWithPreservedAsterisk">Same as return value, but with preserved placeholder and redirection indicators</param>
		/// <returns>Display name of resolved library that should be present in SLM</returns>
		string ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool hasBeenRedirected, out string resultWithPreservedAsterisk);
		/// <summary>
		/// Returns TRUE if the library with display name for application object with guid <paramref name="appObjectGuid"/> in project with handle <paramref name="projectHandle"/> uses the device library place holder and no explicit library resolution, as opposite to libraries using the default resolution.
		/// </summary>
		/// <param name="projectHandle">Handle to the project containing the library</param>
		/// <param name="appObjectGuid">GUID of the application object for which the libary is referenced (usually device)</param>
		/// <param name="placeholderName">Display name of the library to check</param>
		/// <param name="resolverGuid">GUID of the placeholder resolver, see <see cref="ResolvePlaceholderLibrary"/> for more details</param>
		/// <returns>TRUE if the library is device dependant and unresolved</returns>
		bool IsDevicePlaceholder(int projectHandle, Guid appObjectGuid, string placeholderName, Guid resolverGuid);
	}

	/// <summary>
	/// Interface for the LibraryLoader service.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryLoader15 : ILibraryLoader14
	{
		/// <summary>
		/// Resolves all unbound placeholder libraries relative to the library denoted by <paramref name="lmi"/>.
		/// </summary>
		/// <param name="projectHandle">(Primary) project handle; should not refer to an application (device or simulation) project</param>
		/// <param name="objectGuid">GUID of the object that references <paramref name="lmi"/> (typically the device)</param>
		/// <param name="lmi">Root library manager item of library tree that is to be resolved recursively</param>
		/// <param name="filter">List of library titles to resolve; resolve all libraries if the list is empty or <code>null</code>; sub libraries are ignored</param>
		void ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, ILibManItem lmi, IList<string> filter);
	}

	/// <summary>
	/// Interface for the LibraryLoader service.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryLoader16 : ILibraryLoader15
	{
		/// <summary>
		/// Returns whether the primary project from which a compiled library has been saved supports late loading of the parse tree
		/// </summary>
		/// <param name="projectHandle">(Primary) project handle; should refer to a compiled library</param>
		/// <returns>TRUE iff parse tree loading is supported</returns>
		/// <remarks>The attached documents in the supplied project are removed automatically. This method may only be called for compiled libraries and not for source code projects.</remarks>
		bool CompiledLibrarySupportsLateLoadingOfParseTree(int projectHandle);

		/// <summary>
		/// Gets a language model XML document that refers to a parse tree for an object contained in a compiled library project.
		/// </summary>
		/// <param name="projectHandle">(Primary) project handle; should refer to a compiled library with late loading of the parse tree support</param>
		/// <param name="objectGuid">Guid of the object</param>
		/// <returns>Stream of language model that refers to a parse tree document; may be <c>null</c> if no language model is available</returns>
		/// <remarks>The returned stream may already refer to a file or an archive item. This method may only be called for compiled libraries and not for source code projects.</remarks>
		Stream GetParseTreeStreamOfCompiledLibraryPOU(int projectHandle, Guid objectGuid);
	}

	/// <summary>
	/// Interface for the LibraryLoader service.
	/// </summary>
	[ReleasedInterface]
	[Obsolete("No implementation for this interface exists")]
	public interface ILibraryLoader17 : ILibraryLoader16
	{
		/// <summary>
		/// The resetAfterLibraryDownload Method will reset the lib loader afte a library was downloaded using changed/new libraries
		/// </summary>
		[Obsolete("No implementation for this interface exists")]
		void ResetAfterLibraryDownload();
	}
}

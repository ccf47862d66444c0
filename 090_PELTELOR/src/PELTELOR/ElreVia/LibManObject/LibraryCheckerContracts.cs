namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.TargetSettings;
	#endregion

	// Library manager contracts that the library manager plug-in (574) and its editor (573) implement or call, declared
	// by no part: written from their implementations and callers.

	/// <summary>
	/// A placeholder resolver that also takes the application and tells whether a redirection was followed.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryPlaceholderResolution3 : ILibraryPlaceholderResolution
	{
		string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary,
			bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected);
	}

	/// <summary>
	/// A placeholder resolver that also gives the resolution with its version asterisk kept, and knows device placeholders.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryPlaceholderResolution4 : ILibraryPlaceholderResolution3
	{
		string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary,
			bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected,
			out string resultWithPreservedAsterisk);

		bool IsDevicePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string placeholderName);
	}

	/// <summary>
	/// A resolver by application that also tells how it resolved.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryPlaceholderResolutionEx2 : ILibraryPlaceholderResolutionEx
	{
		string ResolvePlaceholder(Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo);
	}

	/// <summary>
	/// The library mapping resolver that the compiler calls by application.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryPlaceholderResolutionEx3 : ILibraryPlaceholderResolutionEx2
	{
	}

	/// <summary>
	/// The licence of a library protected by an OEM licence provider.
	/// </summary>
	[ReleasedInterface]
	public interface IOEMLibraryLicenseInfo : ILibraryLicenseInfo
	{
	}

	/// <summary>
	/// A version pattern that picks the newest of the versions it matches.
	/// </summary>
	[ReleasedInterface]
	public interface INewestVersion : ILibraryVersion
	{
		Version Evaluate(ICollection<Version> versions);
	}

	/// <summary>
	/// A library manager object that can download missing libraries.
	/// </summary>
	[ReleasedInterface]
	public interface ILibManObjectSupportsLibraryDownload
	{
		bool LibraryDownloadSupported { get; }

		/// <summary>The libraries the library manager references and the repositories lack (573's download dialog; 574 implements it).</summary>
		System.Collections.Generic.IEnumerable<ILibraryDownloadItem> CollectUnavailableLibraries();
	}

	/// <summary>
	/// Splits a library display name "title, version (company)" into its parts.
	/// </summary>
	[ReleasedInterface]
	public interface IDisplayNameParser
	{
		bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany);
	}

	/// <summary>
	/// A problem the compiler reports for a library project: where, how severe, and what.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryCheckIssue
	{
		ISourcePosition SourcePosition { get; }

		Severity Severity { get; }

		string Message { get; }
	}

	/// <summary>
	/// A rule of container libraries that a library project breaks.
	/// </summary>
	[ReleasedInterface]
	public interface IContainerLibIssue : ILibraryCheckIssue
	{
	}

	/// <summary>
	/// A namespace that a library reference uses while another library declares it.
	/// </summary>
	[ReleasedInterface]
	public interface INamespaceConflictIssue : ILibraryCheckIssue
	{
	}

	/// <summary>
	/// Checks, after a compile, that a container library keeps the rules of container libraries.
	/// </summary>
	[ReleasedInterface]
	public interface IContainerLibraryChecker
	{
		IEnumerable<IContainerLibIssue> CheckContainerLibrary(bool bCheckAllPoolObjects, ILMCompiledApplicationSet cas);
	}

	/// <summary>
	/// Finds library references whose namespace conflicts with the given one.
	/// </summary>
	[ReleasedInterface]
	public interface INamespaceConflictChecker
	{
		IEnumerable<INamespaceConflictIssue> CheckConflictingNamespace(string stNamespace);
	}
}

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// A placeholder resolver that also names the placeholders it knows (665's and 666's resolvers, 573's editor).
	/// </summary>
	public interface ILibraryPlaceholderResolution2 : ILibraryPlaceholderResolution
	{
		string[] GetPlaceholderNames(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings tarset);
	}
}

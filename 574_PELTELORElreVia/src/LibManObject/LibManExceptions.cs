/*
 * Defines the library manager's exception types. Each constructor builds its message from a
 * localized string in Strings and hands the message, an optional inner exception and one
 * ELibManExceptionReason to the LibManException base. Some also keep their arguments as read-only
 * properties for handlers. Where a localized string is used as a format, a fallback pattern after
 * ?? keeps string.Format from throwing ArgumentNullException if the resource is missing.
 * UnknownObjectException alone derives from ApplicationException instead, so it carries no reason
 * value.
 */
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	#region Exception definitions
	/// <summary>
	/// The errors that the library manager throws. Each one carries its reason (see <see cref="ELibManExceptionReason"/>)
	/// and takes its message from the plug-in's strings.
	/// </summary>
	public class ManagedLibraryRepositoryNotAvailableException : LibManException
	{
		/// <summary>
		/// If the resource string is missing, the fallback pattern turns name "Main" and root
		/// "Repo" into the message "Main (Repo)". Both arguments are also kept as properties, so a
		/// handler can read them without parsing the message.
		/// </summary>
		public ManagedLibraryRepositoryNotAvailableException(string stName, string stRootFolder)
			: base(string.Format(Strings.RepositoryNotAvailable ?? "{0} ({1})", stName, stRootFolder), null, ELibManExceptionReason.RepositoryNotAvailable)
		{
			Name = stName;
			RootFolder = stRootFolder;
		}

		/// <summary>
		/// Set only by the constructor; the private setters keep the value fixed after the
		/// exception is thrown.
		/// </summary>
		public string Name { get; private set; }

		public string RootFolder { get; private set; }
	}

	public class DocumentationScriptingNotInstalledException : LibManException
	{
		public DocumentationScriptingNotInstalledException()
			: base(Strings.DocScriptingNotInstalled, null, ELibManExceptionReason.DocumentationScriptingNotInstalled)
		{
		}
	}

	public class DocumentationScriptingNotAvailableException : LibManException
	{
		/// <summary>
		/// The tool name only reaches the message text; unlike the repository and library
		/// exceptions, no property keeps it.
		/// </summary>
		public DocumentationScriptingNotAvailableException(string stScriptingTool)
			: base(string.Format(Strings.DocScriptingNotAvailable ?? "{0}", stScriptingTool), null, ELibManExceptionReason.DocumentationScriptingNotAvailable)
		{
		}
	}

	public class DocumentationExportNotAvailableException : LibManException
	{
		public DocumentationExportNotAvailableException()
			: base(Strings.DocScriptingNotAvailable, null, ELibManExceptionReason.DocumentationExportNotAvailable)
		{
		}
	}

	public class DocumentationExportFailedException : LibManException
	{
		/// <summary>
		/// The caller supplies the whole message, which is passed on as it is, with no localized
		/// wrapper and no inner exception.
		/// </summary>
		public DocumentationExportFailedException(string stMessage)
			: base(stMessage, null, ELibManExceptionReason.DocumentationExportFailed)
		{
		}
	}

	public class ManagedLibraryLoadException : LibManException
	{
		/// <summary>
		/// The inner exception is kept as the cause and its message is formatted into the text. A
		/// null inner exception is accepted: the null-conditional yields null, which string.Format
		/// writes as an empty string.
		/// </summary>
		public ManagedLibraryLoadException(Exception innerException)
			: base(string.Format(Strings.ManagedLibraryLoadException ?? "{0}", innerException?.Message), innerException, ELibManExceptionReason.ManagedLibraryLoadFailed)
		{
		}
	}

	public class ManagedLibraryNoProjectInfoException : LibManException
	{
		/// <summary>
		/// Reasons that have no detail to format pass the localized string straight to the base.
		/// </summary>
		public ManagedLibraryNoProjectInfoException()
			: base(Strings.ManagedLibraryNoProjectInfoException, null, ELibManExceptionReason.ManagedLibraryNoProjectInfo)
		{
		}
	}

	public class ManagedLibraryNoTitleException : LibManException
	{
		public ManagedLibraryNoTitleException()
			: base(Strings.ManagedLibraryNoTitleException, null, ELibManExceptionReason.ManagedLibraryNoTitle)
		{
		}
	}

	public class ManagedLibraryNoVersionException : LibManException
	{
		public ManagedLibraryNoVersionException()
			: base(Strings.ManagedLibraryNoVersionException, null, ELibManExceptionReason.ManagedLibraryNoVersion)
		{
		}
	}

	public class ManagedLibraryNoCompanyException : LibManException
	{
		public ManagedLibraryNoCompanyException()
			: base(Strings.ManagedLibraryNoCompanyException, null, ELibManExceptionReason.ManagedLibraryNoCompany)
		{
		}
	}

	public class ManagedLibraryReferencesUnmanagedLibraryException : LibManException
	{
		public ManagedLibraryReferencesUnmanagedLibraryException()
			: base(Strings.ManagedLibraryReferencesUnmanagedLibraryException, null, ELibManExceptionReason.ManagedLibraryReferencesUnmanagedLibrary)
		{
		}
	}

	public class ManagedLibraryNotInstalledException : LibManException
	{
		/// <summary>
		/// The library name goes both into the message and into Library.
		/// </summary>
		public ManagedLibraryNotInstalledException(string stLibrary)
			: base(string.Format(Strings.ManagedLibraryNotInstalledException ?? "{0}", stLibrary), null, ELibManExceptionReason.ManagedLibraryNotInstalled)
		{
			Library = stLibrary;
		}

		/// <summary>
		/// The display name or placeholder resolution of the library that is not installed.
		/// </summary>
		public string Library { get; private set; }
	}

	public class ManagedLibraryNotLicensedException : LibManException
	{
		/// <summary>
		/// The display name and licence information are kept as properties next to the given inner
		/// exception, so a handler has the licence details without parsing the message.
		/// </summary>
		public ManagedLibraryNotLicensedException(string stDisplayName, ILibraryLicenseInfo licenseInfo, Exception innerException)
			: base(string.Format(Strings.ManagedLibraryNotLicensedException ?? "{0}", stDisplayName), innerException, ELibManExceptionReason.ManagedLibraryNotLicensed)
		{
			DisplayName = stDisplayName;
			LicenseInfo = licenseInfo;
		}

		public string DisplayName { get; private set; }

		public ILibraryLicenseInfo LicenseInfo { get; private set; }
	}

	public class ManagedLibraryNotVerifiedException : LibManException
	{
		public ManagedLibraryNotVerifiedException(string stLibrary)
			: base(string.Format(Strings.ManagedLibraryNotVerifiedException ?? "{0}", stLibrary), null, ELibManExceptionReason.ManagedLibraryNotVerified)
		{
		}
	}

	public class PlaceholderLibraryNotResolvedException : LibManException
	{
		public PlaceholderLibraryNotResolvedException(string stPlaceholderName)
			: base(string.Format(Strings.PlaceholderLibraryNotResolvedException ?? "{0}", stPlaceholderName), null, ELibManExceptionReason.PlaceholderLibraryNotResolved)
		{
		}
	}

	public class ManagedLibraryWrongExtensionException : LibManException
	{
		public ManagedLibraryWrongExtensionException(string stExpectedExtension)
			: base(string.Format(Strings.WrongExtension ?? "{0}", stExpectedExtension), null, ELibManExceptionReason.ManagedLibraryWrongExtension)
		{
		}
	}

	public class ManagedLibraryIsInBlacklistException : LibManException
	{
		public ManagedLibraryIsInBlacklistException(string stDisplayName)
			: base(string.Format(Strings.ManagedLibraryIsInBlacklistException ?? "{0}", stDisplayName), null, ELibManExceptionReason.ManagedLibraryIsInBlacklist)
		{
		}
	}

	public class ManagedLibraryIncompatibleException : LibManException
	{
		/// <summary>
		/// The three arguments fill {0}, {1} and {2} in the order path, display name, reason; with
		/// the fallback pattern they are joined by single spaces. The reason value passed is
		/// ManagedInterfaceLibraryIncompatible.
		/// </summary>
		public ManagedLibraryIncompatibleException(string stPath, string stDisplayName, string stReason)
			: base(string.Format(Strings.ManagedLibraryIncompatibleException ?? "{0} {1} {2}", stPath, stDisplayName, stReason), null, ELibManExceptionReason.ManagedInterfaceLibraryIncompatible)
		{
		}
	}

	public class ManagedLibraryIncompletelyLoadedException : LibManException
	{
		/// <summary>
		/// The project id fills {0} and the object name {1}; the fallback pattern separates them
		/// with one space.
		/// </summary>
		public ManagedLibraryIncompletelyLoadedException(string stProjectId, string stObjectName)
			: base(string.Format(Strings.ManagedLibraryIncompletelyLoadedException ?? "{0} {1}", stProjectId, stObjectName), null, ELibManExceptionReason.ManagedLibraryIncompletelyLoaded)
		{
		}
	}

	/// <summary>
	/// A library archive names an object that the library manager does not know.
	/// </summary>
	public class UnknownObjectException : ApplicationException
	{
		/// <summary>
		/// Takes only the localized text. Because it does not derive from LibManException, a catch
		/// clause for LibManException does not catch it.
		/// </summary>
		public UnknownObjectException()
			: base(Strings.UnknownObjectException)
		{
		}
	}
	#endregion
}

using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	#region PublicEnums

	/// <summary>
	/// Forfurther information on LibraryManagement errors, this enum may get used in <see cref="T:LibManException"/>.<see cref="E:LibManException.Reason"/>.
	/// </summary>
	public enum ELibManExceptionReason
	{
		/// <summary>
		/// No reason specified.
		/// </summary>
        [ReleasedEnumMember]
		None = 0,
		/// <summary>
		/// ElreVia Server connected with the Client is to old. 
		/// </summary>
        [ReleasedEnumMember]
		RepositoryNotAvailable,
		/// <summary>
		/// ElreVia Libmandocumentation is not installed. Documentation cannot be created.
		/// </summary>
        [ReleasedEnumMember]
		DocumentationScriptingNotInstalled,
		/// <summary>
		/// Active version of CosynDocumentationScripting does not support interface version, which LibManObject tries to access. This typically means that the document of an documented object could not be created. For this case an overhauled version is available as a service release in the download area.
		/// </summary>
        [ReleasedEnumMember]
		DocumentationScriptingNotAvailable,
		/// <summary>
		/// Active version of CosynDocumentationScripting does not support interface version, which LibManObject tries to access. This typically means that should be moved from the documentation directory and the document of an documented object could not be created. For this case an overhauled version is available as a service release in the download area.
		/// </summary>
        [ReleasedEnumMember]
		DocumentationExportNotAvailable,
		/// <summary>
		/// An attempt to create documentation for the library project failed. This attempt for example does fail, when no .NET code generator is installed. 
		/// </summary>
        [ReleasedEnumMember]
		DocumentationExportFailed,
		/// <summary>
		/// Could not load the History of an ManagedLibrary. Please provide a correct library version!!
		/// </summary>
        [ReleasedEnumMember]
		ManagedLibraryLoadFailed,
		/// <summary>
		/// Anaylzing of the library ProjectInfo failed, maybe due to missing properties.
		/// </summary>
        [ReleasedEnumMember]
		ManagedLibraryNoProjectInfo,
		/// <summary>
		/// No title specified for the managed library.
		/// </summary>
        [ReleasedEnumMember]
		ManagedLibraryNoTitle,
		/// <summary>
		/// No version specified for the managed library.
		/// </summary>
        [ReleasedEnumMember]
		ManagedLibraryNoVersion,
		/// <summary>
		/// No company specified for the managed library.
		/// </summary>
        [ReleasedEnumMember]
		ManagedLibraryNoCompany,
		/// <summary>
		/// No firm code for licensing is available.
		/// </summary>
        [ReleasedEnumMember]
		ManagedLibraryUnknownLicensingFirmCode,
		/// <summary>
		/// No product code for licensing is available.
		/// </summary>
        [ReleasedEnumMember]
		ManagedLibraryUnknownLicensingProductCode,
		/// <summary>
		/// No dongle is available.
		/// </summary>
        [ReleasedEnumMember]
		LibraryLicenseProtectionNoDongle,
		/// <summary>
		/// <see cref="P:ICodemeter.IsPresent"/> == false.
		/// </summary>
        [ReleasedEnumMember]
		LibraryLicenseProtectionProviderMissing,
		/// <summary>
		/// Library references a native library which is not allowed to use with ElreVia.
		/// Use libraries which are written and compiled for ElreVia 2.
		/// </summary>
        [ReleasedEnumMember]
		ManagedLibraryReferencesUnmanagedLibrary,
		/// <summary>
		/// The library or its prerequisites are not installed on the system
		/// </summary>
        [ReleasedEnumMember]
		ManagedLibraryNotInstalled,
		/// <summary>
		/// The Library is not licensed.
		/// </summary>
        [ReleasedEnumMember]
		ManagedLibraryNotLicensed,
		/// <summary>
		/// The Library cannot be verified.
		/// </summary>
        [ReleasedEnumMember]
		ManagedLibraryNotVerified,
        /// <summary>
        /// Cycle between the dependencies of Library version to load.
        /// </summary>
        [ReleasedEnumMember]
        ManagedLibraryDependencyCycle,
		/// <summary>
		/// Placeholder library does not map to a real library. This should be handled via device identification instead.
		/// </summary>
        [ReleasedEnumMember]
		PlaceholderLibraryNotResolved,
		/// <summary>
		/// Library should not be loaded because it has the wrong extension for the usage in the library manager
		/// </summary>
        [ReleasedEnumMember]
        ManagedLibraryWrongExtension,
        /// <summary>
        /// The Library is in the very restricitve blacklist 
        /// </summary>
        [ReleasedEnumMember]
        ManagedLibraryIsInBlacklist,
		/// <summary>
		/// The Interface Version of the managed interface library and the version of the library itself is not compatible.
		/// </summary>
        [ReleasedEnumMember]
        ManagedInterfaceLibraryIncompatible,
        /// <summary>
        /// This library can only be loaded from e.g. a SYS directory, because it is not removed from the ninfo archive yet, but will be cleaned when resavin the library.
        /// </summary>
        [ReleasedEnumMember]
        ManagedLibraryIncompletelyLoaded,
        /// <summary>
        /// There is no certificate installed to sign the library.
        /// </summary>
        [ReleasedEnumMember]
        NoCertificateToSignLibrary,

        // Read by the library manager editor (573): a library that cannot be had, a repository service or location
        // that does not answer.
		LibraryUnavailable,
		RepositoryServiceOrLocationNotAvailable
	}
	#endregion
	#region Exception definitions
	/// <summary>
	/// Base class for general errors by LibraryManagement.
	/// </summary>
    [ReleasedClass]
	public abstract class LibManException : ApplicationException
	{
		/// <summary>
		/// Can be used by other components to add information about the error occured.
		/// </summary>
        public ELibManExceptionReason Reason { get; private set; }

		#region Constructors

		#region Protected Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="eReason"></param>
		protected LibManException(ELibManExceptionReason eReason)
			: base()
		{
			// Reason is set only by a constructor, so a subclass has to choose its reason at
			// construction time.
			Reason = eReason;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stMessage"></param>
		/// <param name="innerException"></param>
		/// <param name="eReason"></param>
		protected LibManException(string stMessage, Exception innerException, ELibManExceptionReason eReason)
			: base(stMessage, innerException)
		{
			// The message and inner exception go to ApplicationException unchanged, and Reason
			// stays separate so callers can branch on it without parsing the message.
			Reason = eReason;
		}
		#endregion

		#endregion
	}
	#endregion
}

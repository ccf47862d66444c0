using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.External;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Interface of a library archive of the library manager.
    /// </summary>
    /// <remarks>
    /// The constraint that only a single versioned library may be added with a single display name is not satisfied in CAA V1.0/V2.0 libraries. In such cases, the library with the newest version is returned.
    /// /// </remarks>
    [ReleasedInterface]
    public interface IManagedLibrary
	{	
        /// <summary>
        /// Gets the display name.
        /// </summary>
		string DisplayName { get; }

		/// <summary>
		/// Gets the project converter for managing this project.
		/// </summary>
		ProjectInfoObject.IProjectInfoObject ProjectInfo { get; }

		/// <summary>
		/// Gets the company.
		/// </summary>
		string Company { get; }
		
		/// <summary>
		/// Gets the title.
		/// </summary>
		string Title { get; }
		
		/// <summary>
		/// Gets the version.
		/// </summary>
		Version Version { get; }
		
        /// <summary>
        /// Gets the default namespace.
        /// </summary>
        string DefaultNamespace { get; }

        /// <summary>
        /// Gets the target constraint of the library.
        /// </summary>
        IManagedLibraryTargetConstraint TargetConstraint { get; }

        /// <summary>
        /// Gets the display names of libraries this library depends on.
        /// </summary>
        string[] Dependencies { get; }
    }

	/// <summary>
    /// Interface of a library archive of the library manager.
    /// </summary>
    /// <remarks>
    /// The constraint that only a single versioned library may be added with a single display name is not satisfied in CAA V1.0/V2.0 libraries. In such cases, the library with the newest version is returned.
    /// /// </remarks>
	[ReleasedInterface]
    public interface IManagedLibrary2 : IManagedLibrary
    {
		/// <summary>
		/// Gets the category ids assigned.
		/// </summary>
		Guid[] CategoryIds { get; }
    }

	/// <summary>
	/// Interface of a library archive of the library manager.
	/// </summary>
	/// <remarks>
	/// The constraint that only a single versioned library may be added with a single display name is not satisfied in CAA V1.0/V2.0 libraries. In such cases, the library with the newest version is returned.
	/// /// </remarks>
	[ReleasedInterface]
	public interface IManagedLibrary3 : IManagedLibrary2
	{
		/// <summary>
		/// Determines whether the library requires a product license or not.
		/// </summary>
		[Obsolete("Superseded by IManagedLibrary5.RequiredLicenseInfo")]
		bool LicenseRequired { get; }

		/// <summary>
		/// Gets license infos of this library.
		/// </summary>
		/// <param name="firmCode"></param>
		/// <param name="productCode"></param>
		/// <returns></returns>
		[Obsolete("Superseded by IManagedLibrary5.RequiredLicenseInfo")]
		bool GetRequiredLicenseInfo(out uint firmCode, out uint productCode);

		/// <summary>
		/// Gets license infos of this libary including activation info.
		/// </summary>
		/// <param name="firmCode"></param>
		/// <param name="productCode"></param>
		/// <param name="activationUrl"></param>
		/// <param name="activationMail"></param>
		/// <returns></returns>
		[Obsolete("Superseded by IManagedLibrary5.RequiredLicenseInfo")]
		bool GetRequiredLicenseInfo(out uint firmCode, out uint productCode, out string activationUrl, out string activationMail);

		/// <summary>
		/// Evaluates and checks license of this library
		/// </summary>
		/// <returns>True, if license is found and valid.</returns>
		[Obsolete("Superseded by IManagedLibrary5.RequiredLicenseInfo")]
		bool CheckLicense();
	}

	/// <summary>
	/// Interface of a library archive of the library manager.
	/// </summary>
	/// <remarks>
	/// The constraint that only a single versioned library may be added with a single display name is not satisfied in CAA V1.0/V2.0 libraries. In such cases, the library with the newest version is returned.
	/// /// </remarks>
	[ReleasedInterface]
	public interface IManagedLibrary4 : IManagedLibrary3
	{
		/// <summary>
		/// Gets the public key token that identifies the publisher of the assembly.
		/// </summary>
		/// <returns>Public key token if library is managed and signed.</returns>
		string PublicKeyToken();

		/// <summary>
		/// Determines whether this library is verified either by its own or by a dependency.
		/// </summary>
		/// <returns>True if this library is verified, false otherwise.</returns>
		bool IsVerified();
	}

	/// <summary>
	/// Interface of a library archive of the library manager.
	/// </summary>
	/// <remarks>
	/// The constraint that only a single versioned library may be added with a single display name is not satisfied in CAA V1.0/V2.0 libraries. In such cases, the library with the newest version is returned.
	/// /// </remarks>
	[ReleasedInterface]
	public interface IManagedLibrary5 : IManagedLibrary4
	{
		/// <summary>
		/// Gets the library license info interface.
		/// </summary>
		ILibraryLicenseInfo RequiredLicenseInfo { get; }
	}

	/// <summary>
	/// Interface of a library archive of the library manager.
	/// </summary>
	/// <remarks>
	/// The constraint that only a single versioned library may be added with a single display name is not satisfied in CAA V1.0/V2.0 libraries. In such cases, the library with the newest version is returned.
	/// /// </remarks>
	[ReleasedInterface]
	public interface IManagedLibrary6 : IManagedLibrary5
	{
        /// <summary>
        /// Gets whether or not the library supports verification (SLM version >= 3.3.30.0).
        /// </summary>
        bool SupportsVerification { get; }

        /// <summary>
        /// Gets the signature certificate.
        /// </summary>
        X509Certificate2 Certificate { get; }

        /// <summary>
        /// (DEPRECATED since 3.5.2.0, 5.0.0.0) Replaced by <see cref="IManagedLibrary9"/>.VerificationState where the <see cref="ESignedLibraryVerificationStates.CertificateExpired"/> value has to be checked
        /// </summary>
        [Obsolete("Replaced by IManagedLibrary9.VerificationState where the ESignedLibraryVerificationStates.CertificateExpired value has to be checked")]
        bool IsCertificateExpired { get; }
    }

	/// <summary>
	/// Interface of a library archive of the library manager.
	/// </summary>
	/// <remarks>
	/// The constraint that only a single versioned library may be added with a single display name is not satisfied in CAA V1.0/V2.0 libraries. In such cases, the library with the newest version is returned.
	/// /// </remarks>
	[ReleasedInterface]
	public interface IManagedLibrary7 : IManagedLibrary6
	{
		/// <summary>
		/// Gets whether or not the library has been time stamped (SLM version >= 3.3.30.0).
		/// </summary>
		bool SupportsTimestamping { get; }
		
        /// <summary>
        /// Gets the time stamp time.
        /// </summary>
		DateTime Timestamp { get; }

        /// <summary>
        /// Gets the certificate that was used to timestamp the library.
        /// </summary>
        X509Certificate2 TSACertificate { get; }
		
		/// <summary>
        /// Set the certificate expiration state to the given boolean.
        /// </summary>
        /// <param name="bValue">True if certificate expired</param>
        /// <remarks>The state can be cleared only in newly opened projects! There is still no implementation for UI elements!</remarks>
		void SetCertificateExpired(bool bValue);
	}

	/// <summary>
	/// Interface of a library archive of the library manager.
	/// </summary>
	/// <remarks>
	/// The constraint that only a single versioned library may be added with a single display name is not satisfied in CAA V1.0/V2.0 libraries. In such cases, the library with the newest version is returned.
	/// /// </remarks>
	[ReleasedInterface]
	public interface IManagedLibrary8 : IManagedLibrary7
	{
		/// <summary>
		/// Gets a value indicating whether this library is incomplete (e.g. has signature, but is modified).
		/// </summary>
		/// <value>True if incomplete; otherwise, false.</value>
		bool Incomplete { get; }
	}

	/// <summary>
	/// Interface of a library archive of the library manager.
	/// </summary>
	/// <remarks>
	/// The constraint that only a single versioned library may be added with a single display name is not satisfied in CAA V1.0/V2.0 libraries. In such cases, the library with the newest version is returned.
	/// /// </remarks>
	[ReleasedInterface]
	public interface IManagedLibrary9 : IManagedLibrary8
	{
		/// <summary>
		/// Gets the verification state of this library.
		/// </summary>
		ESignedLibraryVerificationStates VerificationState { get; }

		/// <summary>
		/// Returns true if this library has at least one of the specified verification states.
		/// </summary>
		/// <param name="eStateToCheck">Verification state to be checked.</param>
		/// <returns>True or false.</returns>
		bool HasVerificationState(ESignedLibraryVerificationStates eStateToCheck);
		
		/// <summary>
		/// (!) Only available in newly generated Libraries (>= Version 3.5.2.30)
		/// Indicates if this is a library that has been saved to SLM as compiled library or not.
		/// </summary>
		/// <returns>True if this is a compiled library, False otherwise.</returns>
		bool IsCompiledLibrary();
	}

	/// <summary>
    ///  Interface of a library archive of the library manager.
    /// </summary>
    /// <remarks>
    /// The constraint that only a single versioned library may be added with a single display name is not satisfied in CAA V1.0/V2.0 libraries. In such cases, the library with the newest version is returned.
    /// /// </remarks>
	[ReleasedInterface]
	public interface IManagedLibrary10 : IManagedLibrary9
	{
		/// <summary>
        /// Gets all additional certificates.
        /// </summary>
		/// <value>An enumerator of certificates, ordered as follows:
		/// * First level of certificates: Certificate of dependency is after library document, sequence backwards
		/// * Second level of certificates: TSA as first within a group
		/// </value>
        IEnumerable<X509Certificate2> AdditionalCertificates { get; }
	}
}

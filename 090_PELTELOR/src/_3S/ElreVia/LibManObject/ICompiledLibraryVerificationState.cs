using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Provides information about the status of the verification process of a signed CompiledLibrary
	/// </summary>
    [ReleasedInterface]
    public interface ICompiledLibraryVerificationState
	{
		/// <summary>
		/// Gets the flag that indicates if the CompiledLibrary's signed was verified or not. <see langword="true"/> if it is verified, <see langword="false"/> else.
		/// </summary>
		Boolean IsVerified { get; }
		/// <summary>
		/// Gets the certificate or its hint with which the CompiledLibrary was signed.
		/// </summary>
		X509Certificate2 Certificate { get; }
		/// <summary>
		/// Gets the flag that indicates if the CompiledLibrary's signature supports timestamping or not. <see langword="true"/> if the verification process was supported, <see langword="false"/> else.
		/// </summary>
		Boolean SupportsTimestamping { get; }
		/// <summary>
		/// Gets the timestamp in this CompiledLibrary instance as <see cref="DateTime"/>. <c>date-time</c>
		/// </summary>
		DateTime Timestamp { get; }
		/// <summary>
		/// Gets the certificate or its hint with which the CompiledLibrary's signature was timestamped.
		/// </summary>
		X509Certificate2 TSACertificate { get; }
		/// <summary>
		/// Further certificates taken from the signature besides Certificate and TSACertificate; a
		/// caller should be ready for an empty collection or null.
		/// </summary>
		X509Certificate2Collection AdditionalCertificates { get; }
		/// <summary>
		/// The reason why the library was not verified
		/// </summary>
		ESignedLibraryVerificationStates SignedLibraryVerificationState { get; }
	}
}

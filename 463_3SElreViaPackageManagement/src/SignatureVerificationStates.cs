using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Gives further information about the signature of a package.
    /// </summary>
    /// <remarks>
    /// Enum members are not exclusive and can be combined, e.g. <see cref="SignatureVerificationStates.Signed"/>
    /// and <see cref="SignatureVerificationStates.Verified"/>.
    /// </remarks>
    [Flags]
    public enum SignatureVerificationStates
    {
        /// <summary>
        /// The package file is not signed.
        /// </summary>
        /// <remarks>
        /// This state can only occur if <see cref="InstallationPackage.Verify"/> is called with <see cref="SignatureVerificationOptions.AllowUnsignedData"/>.
        /// </remarks>
        [ReleasedEnumMember("3.5.8.0")]
        Unsigned = 0,
        /// <summary>
        /// The package file is signed.
        /// </summary>
        [ReleasedEnumMember("3.5.8.0")]
        Signed = 1,
        /// <summary>
        /// The package file could be verified against its signature.
        /// </summary>
        /// <remarks>
        /// If the package is unsigned, this flag is not set.
        /// </remarks>
        [ReleasedEnumMember("3.5.8.0")]
        Verified = 2,
        /// <summary>
        /// The signature used to sign the package file was expired when <see cref="InstallationPackage.Verify"/> was called.
        /// </summary>
        [ReleasedEnumMember("3.5.8.0")]
        Expired = 4,
        /// <summary>
        /// The certificate used to sign the package file was a self-signed certificate.
        /// </summary>
        /// <remarks>
        /// This state can only occur if <see cref="InstallationPackage.Verify"/> is called with <see cref="SignatureVerificationOptions.AllowSelfSignedCertificate"/>.
        /// </remarks>
        [ReleasedEnumMember("3.5.8.0")]
        SelfSigned = 8,
        /// <summary>
        /// The certificate could not be verified against the trusted CAs.
        /// </summary>
        [ReleasedEnumMember("3.5.8.0")]
        Untrusted = 16,
    }
}

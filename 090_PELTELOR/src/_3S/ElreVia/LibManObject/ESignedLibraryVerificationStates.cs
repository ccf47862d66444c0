namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using PELTELOR.ElreVia.Core.Components;

	#region PublicEnums
    /// <summary>
    /// [Flags]: several states can apply at once, for example CertificateExpired |
    /// RevocationStatusUnknown has the value 0x0005.
    /// </summary>
    [TypeGuid("00000000-3fd4-448d-8d3f-40b5001a4f40")]
	[Flags]
	public enum ESignedLibraryVerificationStates : long
	{
        /// <summary>
        /// None means no flag is set; test the other members with HasFlag or a bitwise AND, not
        /// with equality.
        /// </summary>
        [ReleasedEnumMember]
		None = 0x0000,

        [ReleasedEnumMember]
		CertificateExpired = 0x0001,

        [ReleasedEnumMember]
		RevocationStatusUnknownOffline = 0x0002,

        [ReleasedEnumMember]
		RevocationStatusUnknown = 0x0004,

        /// <summary>The signing certificate is self-signed and not trusted (set by the library manager, 574).</summary>
        [ReleasedEnumMember]
		IsUntrustedSelfSignedCertificate = 0x0008,

        /// <summary>The signer's certificate chain could not be verified (read by the library manager editor, 573).</summary>
		SignerCertificateVerificationFailed = 0x0010,

        /// <summary>The signing time lies outside the certificate's validity (573).</summary>
		TimeInvalid = 0x0020,

        /// <summary>The time-stamping certificate has expired (573 resets it once a library is signed again).</summary>
		StClassExpired = 0x0040,

		// The names the library manager editor (573) gives the states above.
		CertificateIsExpired = CertificateExpired,
		CertifcateExpired = CertificateExpired,
		ExpiredCertificate = CertificateExpired,
		ESLVS_CERT_EXPIRED = CertificateExpired,
		ESLVS_REVOCATION_STATUS_UNKNOWN_OFFLINE = RevocationStatusUnknownOffline,
	}
	#endregion
}

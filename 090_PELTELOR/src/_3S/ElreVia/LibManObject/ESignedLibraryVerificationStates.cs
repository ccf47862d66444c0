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
	}
	#endregion
}

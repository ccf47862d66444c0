#region Using directives
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    #region Interface VerificationResult
    /// <summary>Describes verification results of the IVisualElementSigning interface</summary>
    [TypeGuid("{E7DB0D49-E3BF-46FA-BC7F-6C39812F160E}")]
    public enum VerificationResult
    {
        /// <summary>Verification succeeded</summary>
        [ReleasedEnumMember]
        Ok,
        /// <summary> An error occurred while verifying, reinstall your debug ElreVia version</summary>
        [ReleasedEnumMember]
        Error,
        /// <summary>The file, directory or requested feature is not signed</summary>
        [ReleasedEnumMember]
        Unsigned,
        /// <summary>The digital signature of the referenced signature is invalid (that is, it fails to verify the signature)</summary>
        [ReleasedEnumMember]
        SignatureInvalid,
        /// <summary>A certificate in the certificate chain is not time-valid and the certificate is not the most recent time-valid one. Such validity is determined by the installed revocation method</summary>
        [ReleasedEnumMember]
        CertificateInvalid,
        /// <summary>A certificate in the chain is not time-valid (expired) and it is the most recent time-valid one. Such validity is determined by the installed revocation method</summary>
        [ReleasedEnumMember]
        CertificateExpired,
        /// <summary>A certificate in the chain is untrusted that is, it does not match any locally trusted certificates</summary>
        [ReleasedEnumMember]
        CertificateUntrusted,
        /// <summary>A time stamp related error is detected in the time-stamp token</summary>
        [ReleasedEnumMember]
        TimeStampInvalid,
        /// <summary>A certificate of the TSA in the chain is not time-valid and the certificate is not the most recent time-valid one. Such validity is determined by the installed revocation method</summary>
        [ReleasedEnumMember]
        TSACertificateInvalid,
        /// <summary>A certificate of the TSA in the chain is not time-valid (expired) and it is the most recent time-valid one. Such validity is determined by the installed revocation method</summary>
        [ReleasedEnumMember]
        TSACertificateExpired,
        /// <summary>A certificate of the TSA in the chain is untrusted that is, it does not match any locally trusted certificates</summary>
        [ReleasedEnumMember]
        TSACertificateUntrusted,
        /// <summary>The user accepted the control as it is (the value a reference stored before results were recorded reads as).</summary>
        [ReleasedEnumMember]
        Accepted,
        // The names 665's signing, verifier and element model use: aliases where the result is the same, new values for a file error, no valid signature among several, a missing signature date, a certificate not found and one not for code signing.
        NoError = Ok,
        VerifiedSignature = Ok,
        UnknownError = Error,
        NotSigned = Unsigned,
        NoSignature = Unsigned,
        VerifyFailed = SignatureInvalid,
        InvalidSignature = SignatureInvalid,
        CertUntrusted = CertificateUntrusted,
        NoTrustedCertificate = CertificateUntrusted,
        TimestampDigestFailed = TimeStampInvalid,
        VerifyTSAFailed = TimeStampInvalid,
        TSACertUntrusted = TSACertificateUntrusted,
        TimeStampCertificateTooOld = TSACertificateExpired,
        FileIOError = 10950,
        NoValidSignature = 10951,
        SignatureDateMissing = 10952,
        CertNotFound = 10953,
        CertificateInvalidUsage = 10954,
        // The names 665's HTML5 control details dialog uses: aliases, and new values for a revoked certificate and an expired one whose signing time a timestamp proves.
        FileNotSigned = Unsigned,
        InvalidCertificate = CertificateInvalid,
        UntrustedRootCertificate = CertificateUntrusted,
        RevokedCertificate = 10955,
        ExpiredCertificateButTimestampedSigningTime = 10956,
        // The names the visual object's HTML5 control verification uses: a valid signature (an alias), and an element meant for the desktop only.
        Valid = Ok,
        IsDesktopOnlyElement = 12450,
    }
    #endregion


    #region Interface IVisualElementSigning
    /// <summary>
    /// Signs and verifies installed HTML5 controls. SignHtml5Control returns nothing, so success is
    /// not reported through a return value. VerifyHtml5Control returns one VerificationResult and
    /// also assigns signingInfo through an out parameter on every normal return. Ok is only one of
    /// the eleven values. The rest separate an unsigned control, an invalid signature, certificate
    /// problems (invalid, expired, untrusted) and time-stamp problems (TSA certificate invalid,
    /// expired, untrusted), so callers should not treat every non-Ok value the same way. A project
    /// reference stores this result in IHtml5ControlReference2.AcceptedVerificationResult, and only
    /// a control whose result matches the stored one can be loaded into a visualization. This means
    /// changing how a result is computed can stop controls from loading in existing projects.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualElementSigning
    {
        #region Method SignHtml5Control
        /// <summary>Sign the given html5 control with the given certificate</summary>

        /// <param name="stThumbprint"> your thumbprint of the certificate to sign the control</param>

        /// <param name="stTimestampingServerURL"> the timestapingserver url</param>
        void SignHtml5Control(IVisualElementIdentification elementId, string stThumbprint, string stTimestampingServerURL);
        #endregion

        #region Method VerifyHtml5Control
        /// <summary>Validate the given html5 control</summary>
        VerificationResult VerifyHtml5Control(IVisualElementIdentification elementId, out ISignatureInfo signingInfo);
        #endregion
    }
    #endregion



}

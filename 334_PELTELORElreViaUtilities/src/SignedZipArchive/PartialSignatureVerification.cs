/*
 * Runs the SignatureBlockVerifier checks on a signer certificate, a TSA timestamp and a TSA
 * certificate that the caller supplies directly. A private sealed subclass only forwards the
 * constructor.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Utilities.SignedZipArchive
{
    public static class PartialSignatureVerification
    {
        public static Boolean Verify(X509Certificate2 certificate, DateTime tsaTimestamp, X509Certificate2 tsaCertificate,
                                            out AuthZipArchiveVerificationState state, EAuthZipArchiveVerificationState eLastVerificationState = EAuthZipArchiveVerificationState.Undefined)
        {
            var signatureVerifier = new VirtualSignatureVerifier(certificate, tsaTimestamp, tsaCertificate);
            // eLastVerificationState is passed through unchanged, and the verifier's virtual
            // timestamp output is discarded, so callers get only the boolean result and the state.
            return signatureVerifier.Verify(eLastVerificationState, out state, out DateTime virtualTimestamp);
        }

        sealed class VirtualSignatureVerifier : SignatureBlockVerifier
        {
            internal VirtualSignatureVerifier(X509Certificate2 certificate, DateTime tsaTimestamp, X509Certificate2 tsaCertificate)
                : base(certificate, tsaTimestamp, tsaCertificate)
            { }
        }
    }
}

/*
 * Holds the outcome of an archive check: a state value, an optional map from state values to
 * reason objects, and the certificates of additional signatures. Instances come either from the
 * internal constructor or from the shared CorruptedState.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Utilities
{
    public class AuthZipArchiveVerificationState
    {
        private readonly Dictionary<EAuthZipArchiveVerificationState, Object> _htReasons;
        private readonly IReadOnlyList<X509Certificate2> _additionalCertificates;
        /// <summary>
        /// Used only by CorruptedState. It leaves the reason map null and the certificate list
        /// empty.
        /// </summary>
        private AuthZipArchiveVerificationState(EAuthZipArchiveVerificationState eState)
        {
            State = eState;
            _additionalCertificates = new List<X509Certificate2>();
	    }

        internal AuthZipArchiveVerificationState(EAuthZipArchiveVerificationState eState, Dictionary<EAuthZipArchiveVerificationState, Object> htReasons, IReadOnlyList<X509Certificate2> additionalCerticates)
        {
            State = eState;
            _htReasons = htReasons;
            _additionalCertificates = additionalCerticates;
        }

        public IReadOnlyList<X509Certificate2> AdditionalCertificates
        {
            get { return _additionalCertificates; }
        }

        public EAuthZipArchiveVerificationState State { get; private set; }
        /// <summary>
        /// Returns null when no map was given or the map has no entry for aState, since TryGetValue
        /// sets the out value to null on a miss.
        /// </summary>
        public Object GetReason(EAuthZipArchiveVerificationState aState)
        {
            Object oReason = null;
	        if (_htReasons != null)
		        _htReasons.TryGetValue(aState, out oReason);
	        return oReason;
        }

        internal static AuthZipArchiveVerificationState CorruptedState { get; } = new AuthZipArchiveVerificationState(EAuthZipArchiveVerificationState.Corrupted);
    }
}

/*
 * Pairs a flags value of EAuthZipArchiveVerificationState with optional reason objects keyed by
 * flag; GetReason returns null when no dictionary was given, as for the shared CorruptedState, or
 * when the flag has no entry.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
 
namespace ELREVIA.AuthZipArchive
{
    [ExcludeFromCodeCoverage]
	public class AuthZipArchiveVerificationState
	{
        internal static AuthZipArchiveVerificationState CorruptedState { get; } =
                new AuthZipArchiveVerificationState(EAuthZipArchiveVerificationState.Corrupted);

        private readonly Dictionary<EAuthZipArchiveVerificationState, object> _htReasons;

        private AuthZipArchiveVerificationState(EAuthZipArchiveVerificationState eState)
        {
            State = eState;
        }

        internal AuthZipArchiveVerificationState(EAuthZipArchiveVerificationState eState, Dictionary<EAuthZipArchiveVerificationState, object> htReasons)
        {
            State = eState;
            _htReasons = htReasons;
        }

        public EAuthZipArchiveVerificationState State {get; private set;}

        /// <summary>
        /// Looks up by exact key, so a combined flags value only matches an entry stored under that
        /// same combination.
        /// </summary>
        public object GetReason(EAuthZipArchiveVerificationState aState)
        {
            object oReason = null;
            if(null != _htReasons)
            {
                _htReasons.TryGetValue(aState, out oReason);
            }

            return oReason;
        }
    }
}

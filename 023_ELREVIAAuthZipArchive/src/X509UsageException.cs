/*
 * Exceptions for certificate checks that record which use case failed. The verification subclass
 * adds a failure reason code. Both values are set once in the constructor and exposed read-only.
 */
namespace ELREVIA.AuthZipArchive
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
    public class X509UsageException : Exception
    {
        readonly X509UseCase _useCase;
        public X509UsageException(X509UseCase useCase, string message) : base(message)
        {
            _useCase = useCase;
        }

        public X509UseCase UseCase { get { return _useCase; } }
    }

    [ExcludeFromCodeCoverage]
    public class X509UsageVerificationException : X509UsageException
    {
        readonly EVerificationFailureReason _failureReason;
        /// <summary>
        /// The reason lets callers tell failures apart, such as an expired certificate or a missing
        /// private key, without parsing the message.
        /// </summary>
        public X509UsageVerificationException(X509UseCase useCase, EVerificationFailureReason reason, string message) : base(useCase, message)
        {
            _failureReason = reason;
        }

        public EVerificationFailureReason FailureReason { get { return _failureReason; } }
    }
}

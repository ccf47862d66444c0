using System;

namespace Lanrovel.Engineering.Compression.Zip.Exceptions
{
    /// <summary>
    /// Exception thrown when the provided decryption password is invalid or data cannot be decrypted.
    /// </summary>
    public class InvalidDecryptionPasswordException : ZipException
    {
        /// <summary>
        /// Used by the constructors that take no message.
        /// </summary>
        private const string DefaultMessage = "The data could not be decrypted with the supplied decryption password.";

        /// <summary>
        /// Raised when data can't be decrypted with the supplied password; ZippedFolder copies
        /// rethrow it as this type so callers can catch it separately.
        /// </summary>
        public InvalidDecryptionPasswordException()
            : base(DefaultMessage)
        {
        }

        public InvalidDecryptionPasswordException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidDecryptionPasswordException"/> with an associated zip file.
        /// </summary>
        public InvalidDecryptionPasswordException(object zipFile)
            : base(DefaultMessage, zipFile)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidDecryptionPasswordException"/> with a custom message and an associated zip file.
        /// </summary>
        public InvalidDecryptionPasswordException(string message, object zipFile)
            : base(message, zipFile)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidDecryptionPasswordException"/> with an associated zip file and an inner exception.
        /// </summary>
        public InvalidDecryptionPasswordException(object zipFile, Exception inner)
            : base(DefaultMessage, zipFile, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidDecryptionPasswordException"/> with a custom message, an associated zip file and an inner exception.
        /// </summary>
        public InvalidDecryptionPasswordException(string message, object zipFile, Exception inner)
            : base(message, zipFile, inner)
        {
        }

        /// <summary>
        /// No zip file is attached; only the message and inner exception are kept.
        /// </summary>
        public InvalidDecryptionPasswordException(string message, Exception inner)
            : base(message, null, inner)
        {
        }
    }
}

using System;

namespace Lanrovel.Engineering.Compression.Zip.Exceptions
{
    /// <summary>
    /// Exception thrown when a zip file has an invalid or unexpected internal structure.
    /// </summary>
    public class InvalidZipStructureException : ZipException
    {
        /// <summary>
        /// Covers both a damaged archive and input that is not a zip file at all.
        /// </summary>
        private const string DefaultMessage = "The internal structure of the zip file is invalid. The file may be corrupted, or it may not be a zip file.";

        /// <summary>
        /// Raised when an archive's internal layout is invalid; the overloads optionally attach the
        /// zip file and an inner exception.
        /// </summary>
        public InvalidZipStructureException()
            : base(DefaultMessage)
        {
        }

        public InvalidZipStructureException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidZipStructureException"/> with an associated zip file.
        /// </summary>
        public InvalidZipStructureException(object zipFile)
            : base(DefaultMessage, zipFile)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidZipStructureException"/> with a custom message and an associated zip file.
        /// </summary>
        public InvalidZipStructureException(string message, object zipFile)
            : base(message, zipFile)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidZipStructureException"/> with an associated zip file and an inner exception.
        /// </summary>
        public InvalidZipStructureException(object zipFile, Exception inner)
            : base(DefaultMessage, zipFile, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidZipStructureException"/> with a custom message, an associated zip file and an inner exception.
        /// </summary>
        public InvalidZipStructureException(string message, object zipFile, Exception inner)
            : base(message, zipFile, inner)
        {
        }
    }
}

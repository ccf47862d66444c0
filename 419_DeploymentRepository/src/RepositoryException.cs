using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Net.Http;
using Deployment.Storage;

namespace Deployment.Repository
{
    /// <summary>
    /// Generic repository exception.
    /// </summary>
    [Serializable]
    public class RepositoryException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RepositoryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="RepositoryException"/> from serialized data.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected RepositoryException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Wraps an exception into the matching repository exception.
        /// </summary>
        public static Exception Wrap(Exception ex)
        {
            // Cases are tested in order, so a more specific exception type must come before any
            // case that already matches it. Otherwise that case would never be reached.
            switch (ex)
            {
                case StorageNoSuchKeyException _:
                    // The storage exception is not kept. The caller gets only this fixed message,
                    // with no inner exception.
                    return new RepositoryNoSuchArtifactException("No such artifact.");
                case StorageException se:
                    // Other storage failures keep the original as Reason, so the storage details
                    // stay reachable.
                    return new RepositoryStorageException(se);
                case HttpRequestException hre:
                    // HTTP failures, including those raised with the response body in the message,
                    // are exposed through Reason.
                    return new RepositoryRemoteException(hre);
                case RepositoryException rex:
                    // An exception that is already a repository exception passes through
                    // unchanged, so wrapping twice does not nest it.
                    return rex;
                case OperationCanceledException _:
                    // Cancellation is returned as is, so callers can still catch
                    // OperationCanceledException and its subclasses such as TaskCanceledException.
                    return ex;
            }

            // Anything else becomes a generic RepositoryException that keeps the original as its
            // inner exception.
            return new RepositoryException(ex.Message, ex);
        }
    }

    /// <summary>
    /// The requested artifact is missing.
    /// </summary>
    [Serializable]
    public class RepositoryNoSuchArtifactException : RepositoryException
    {
        /// <summary>
        /// Creates a new instance of <see cref="RepositoryNoSuchArtifactException"/>.
        /// </summary>
        public RepositoryNoSuchArtifactException(string message)
            : base(message, null)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="RepositoryNoSuchArtifactException"/> from serialized data.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected RepositoryNoSuchArtifactException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// A storage error occured while interacting with the repository.
    /// </summary>
    [Serializable]
    public class RepositoryStorageException : RepositoryException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RepositoryStorageException(StorageException reason)
            : base(reason.Message, reason)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="RepositoryStorageException"/> from serialized data.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected RepositoryStorageException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// The root exception.
        /// </summary>
        public StorageException Reason => (StorageException)InnerException;
    }

    /// <summary>
    /// A remote error occured while interacting with the repository.
    /// </summary>
    [Serializable]
    public class RepositoryRemoteException : RepositoryException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RepositoryRemoteException(HttpRequestException reason)
            : base(reason.Message, reason)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="RepositoryRemoteException"/> from serialized data.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected RepositoryRemoteException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// The root exception.
        /// </summary>
        public HttpRequestException Reason => (HttpRequestException)InnerException;
    }

    /// <summary>
    /// Failed to parse repository repositoryMetadata file.
    /// </summary>
    [Serializable]
    public class RepositoryMetadataException : RepositoryException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RepositoryMetadataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="RepositoryMetadataException"/> from serialized data.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected RepositoryMetadataException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }


    /// <summary>
    /// Failed to parse repository content.
    /// </summary>
    [Serializable]
    public class RepositoryContentException : RepositoryException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RepositoryContentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="RepositoryContentException"/> from serialized data.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected RepositoryContentException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Failed to process the repository download.
    /// </summary>
    [Serializable]
    public class RepositoryDownloadException : RepositoryException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RepositoryDownloadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="RepositoryDownloadException"/> from serialized data.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected RepositoryDownloadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

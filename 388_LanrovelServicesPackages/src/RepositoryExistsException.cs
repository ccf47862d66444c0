using System;
using System.IO;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    /// <summary>
    /// Serializable so the exception can cross boundaries.
    /// </summary>
    [Serializable]
    public sealed class RepositoryExistsException : Exception {

        public RepositoryExistsException () {
            
        }
        public RepositoryExistsException (string message) : base (message) {
            
        }

        public RepositoryExistsException (string message, Exception innerException) : base (message, innerException) {
            
        }
        
        /// <summary>
        /// Initializes a new instance of the System.Exception class with serialized data.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being
        ///     thrown.
        /// </param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or
        ///     destination.
        /// </param>
        private RepositoryExistsException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base (info, context) {
        }

        /// <summary>
        /// Set after construction; not among the constructor arguments.
        /// </summary>
        public DirectoryInfo RepositoryFolder { get; set; }

        /// <summary>
        /// When overridden in a derived class, sets the System.Runtime.Serialization.SerializationInfo
        ///     with information about the exception.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being
        ///     thrown.
        /// </param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or
        ///     destination.
        /// </param>
        /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            // Checked first, because base.GetObjectData would fail on null before any value was
            // added.
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            base.GetObjectData(info, context);
            // The serialization constructor shown never reads this value back, so RepositoryFolder
            // is null after deserialization.
            info.AddValue("RepositoryFolder", RepositoryFolder);
        }
    }

}

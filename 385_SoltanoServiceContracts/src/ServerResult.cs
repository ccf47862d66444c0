using System.Runtime.Serialization;
using Soltano.Driver.Contracts;

namespace Soltano.Service.Contracts
{
    /// <summary>
    /// Represents the result of a server operation.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public class ServerResult
    {
        /// <summary>
        /// Gets or sets a value indicating whether the server operation was successful.
        /// </summary>
        [DataMember]
        public bool Success { get; set; }

        /// <summary>
        /// Gets or sets the error that occurred during the server operation.
        /// </summary>
        [DataMember]
        public Error Error { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the server operation failed.
        /// </summary>
        public bool Failed { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerResult"/> class.
        /// </summary>
        public ServerResult()
        {
            // Success and Failed are always set together through SetSuccess so that one stays the
            // inverse of the other.
            SetSuccess(true);
            Error = Error.Empty();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerResult"/> class.
        /// </summary>
        /// <param name="error">The error that occurred during the server operation.</param>
        public ServerResult(Error error)
        {
            // Info-level errors still count as success; only errors that are neither empty nor
            // info mark the result as failed.
            SetSuccess(error.IsEmpty() || error.IsInfo());
            Error = error;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerResult"/> class.
        /// </summary>
        /// <param name="result">The result of the server operation.</param>
        public ServerResult(ServerResult result)
        {
            // Failed is recomputed from Success, since Failed is not a data member and is lost in
            // transfer.
            SetSuccess(result.Success);
            Error = result.Error;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerResult"/> class.
        /// </summary>
        /// <param name="result">The result of the driver operation.</param>
        public ServerResult(DriverResult result)
        {
            // The error is built from the driver result even on success, unlike FromDriverResult,
            // which uses an empty error then.
            SetSuccess(result.Success);
            Error = new Error(result);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerResult"/> class.
        /// </summary>
        /// <param name="errCode">The error code.</param>
        /// <param name="errClass">The error class.</param>
        public ServerResult(uint errCode, uint errClass = 4096u)
        {
            // Only errCode decides success; a zero code with any class is still a success.
            SetSuccess((errCode == 0));
            Error = new Error(errCode, errClass);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ServerResult"/> class based on the result of a driver operation.
        /// </summary>
        /// <param name="driverResult">The result of the driver operation.</param>
        /// <returns>A new instance of the <see cref="ServerResult"/> class.</returns>
        public static ServerResult FromDriverResult(DriverResult driverResult)
        {
            // On success the driver's details are dropped and an empty error is used.
            if (driverResult.Success)
            {
                return new ServerResult();
            }

            return new ServerResult(new Error(driverResult));
        }

        /// <summary>
        /// Sets a value indicating whether the server operation was successful.
        /// </summary>
        /// <param name="success">True if the server operation was successful; otherwise, false.</param>
        public void SetSuccess(bool success)
        {
            // Failed is not serialized, so after deserialization it is recomputed from Success.
            Success = success;
            Failed = !success;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            Failed = !Success;
        }
    }
}

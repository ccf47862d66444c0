using System.Collections.Generic;
using System.Runtime.Serialization;
using Soltano.Driver.Contracts;

namespace Soltano.Service.Contracts
{
    /// <inheritdoc/>
    /// <summary>
    /// Represents the result of a scan operation.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public class ScanResult : ServerResult
    {
        /// <summary>
        /// Gets the available connections.
        /// </summary>
        [DataMember]
        public IEnumerable<string> AvailableConnections { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanResult"/> class.
        /// </summary>
        /// <param name="availableConnections">The available connections.</param>
        public ScanResult(IEnumerable<string> availableConnections)
        {
            AvailableConnections = availableConnections;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanResult"/> class.
        /// </summary>
        /// <param name="error">The error that occurred during the scan operation.</param>
        public ScanResult(Error error) : base(error)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanResult"/> class.
        /// </summary>
        /// <param name="res">The result of the scan operation.</param>
        public ScanResult(ServerResult res) : base(res)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ScanResult"/> class from a driver result.
        /// </summary>
        /// <param name="driverResult">The driver result.</param>
        /// <returns>A new instance of the <see cref="ScanResult"/> class.</returns>
        public static ScanResult FromDriverResult(DrvScanResult driverResult)
        {
            // Success is read through the DriverResult cast, so the base type's flag decides which
            // branch runs.
            if (((DriverResult) driverResult).Success)
            {
                // Connections are passed on through a cast rather than copied, so the result holds
                // the driver's sequence directly.
                return new ScanResult((IEnumerable<string>) driverResult.Connections);
            }

            // On failure AvailableConnections stays null, and the error details are built from the
            // driver result.
            return new ScanResult(new Error(driverResult));
        }
    }
}

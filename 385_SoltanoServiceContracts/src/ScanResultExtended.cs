using System.Collections.Generic;
using System.Runtime.Serialization;
using Soltano.Driver.Contracts;

namespace Soltano.Service.Contracts
{
    /// <inheritdoc />
    /// <summary>
    /// Represents the result of a scan operation.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public class ScanResultExtended : ServerResult
    {

        /// <summary>
        /// Gets the available connections.
        /// </summary>
        [DataMember]
        public ICollection<ScanResultEntry> Entries { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="ScanResultExtended"/> class.
        /// </summary>
        /// <param name="drvRes">The result of the scan operation.</param>
        public ScanResultExtended(DrvScanResultExtended drvRes) : base(drvRes)
        {
            // The list is created even when the driver reports no devices, so a successful scan
            // yields an empty collection rather than null.
            Entries = new List<ScanResultEntry>();
            // One entry is built per device, in the driver's order; a null ScanResultsPerDevice
            // would throw here.
            foreach (var drvEntry in drvRes.ScanResultsPerDevice)
            {
                // Success and error were already taken from the driver result by the base
                // constructor, before the entries are built.
                Entries.Add(new ScanResultEntry(drvEntry));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanResultExtended"/> class.
        /// </summary>
        /// <param name="error">The error that occurred during the scan operation.</param>
        public ScanResultExtended(Error error) : base(error)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanResultExtended"/> class.
        /// </summary>
        /// <param name="res">The result of the scan operation.</param>
        public ScanResultExtended(ServerResult res) : base(res)
        {
        }
    }
}

using System.Collections.Generic;
using System.Runtime.Serialization;
using Soltano.Driver.Contracts;

namespace Soltano.Service.Contracts
{
    /// <summary>
    /// Represents the result of a scan operation.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public class ScanResultEntry
    {
        /// <summary>
        /// Gets the items of the scan result entry.
        /// </summary>
        [DataMember]
        public IDictionary<string, object> Items { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanResultEntry"/> class.
        /// </summary>
        /// <param name="items">The items of the scan result entry.</param>
        public ScanResultEntry(DrvScanResultPerDevice items)
        {
            // The cast throws InvalidCastException if the driver's Items is any IDictionary other
            // than Dictionary<string, object>; the dictionary is shared, not copied.
            Items = (Dictionary<string, object>)items.Items;
        }
    }
}

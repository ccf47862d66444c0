using System.Collections.ObjectModel;
using System.Collections.Generic;
using Soltano.Driver.Contracts;

namespace Soltano.Protocol.Esdcp
{
    /// <summary>
    /// Let's try to keep this as generic as possible, since this is a class library and not an application class. The purpose of this class is
    /// meant for the UI layer to consume.
    /// </summary>
    public class EsdcpScanResult : DriverResult
    {
        /// <summary>
        /// List of IP Addresses that were scanned on the network.
        /// </summary>
        public ReadOnlyCollection<string> IpAddresses { get; }

        /// <summary>
        /// Instantiate a new EsdcpScanResult when you have a list of IP addresses discovered.
        /// </summary>
        public EsdcpScanResult(IList<string> ipAddresses)
        {
            // The wrapper does not copy the list, so later changes to the caller's list still show
            // through here. A null list throws ArgumentNullException. The error-code constructor
            // leaves IpAddresses null, so callers must check which result they received.
            IpAddresses = new ReadOnlyCollection<string>(ipAddresses);
        }

        /// <summary>
        /// Internal driver fault.
        /// </summary>
        public EsdcpScanResult(uint errCode)
            : base(errCode)
        {
        }
    }
}

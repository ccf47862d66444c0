using System;
using System.Net;
namespace PELTELOR.ElreVia.DeviceEditorCIP.Extensions
{
    /// <summary>
    /// Provides extension methods related to the <see cref="IPAddress"/>.
    /// </summary>
    public static class IPAddressExtension
    {
        /// <summary>
        /// Returns the address of the network that belongs to this IP address.
        /// </summary>
        /// <param name="address">The IP address.</param>
        /// <param name="subnetMask">The subnet mask of the network.</param>
        /// <returns></returns>
        public static IPAddress GetNetworkAddress(this IPAddress address, IPAddress subnetMask)
        {
            // Works for IPv4 and IPv6 alike. Address and mask must be the same family, otherwise
            // the byte lengths differ and an ArgumentException is thrown.
            var ipAdressBytes = address.GetAddressBytes();
            var subnetMaskBytes = subnetMask.GetAddressBytes();

            if (ipAdressBytes.Length != subnetMaskBytes.Length)
                throw new ArgumentException("Lengths of IP address and subnet mask do not match.");

            var networkAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < networkAddress.Length; i++)
            {
                networkAddress[i] = (byte)(ipAdressBytes[i] & subnetMaskBytes[i]);
            }

            return new IPAddress(networkAddress);
        }
        /// <summary>
        /// Returns whether <paramref name="address2"/> in the network subnet.
        /// </summary>
        /// <param name="address2">The IP adress that has to be in the subnet.</param>
        /// <param name="address">The IP address to get the network</param>
        /// <param name="subnetMask">The subnet mask.</param>
        /// <returns></returns>
        public static bool IsInSameSubnet(this IPAddress address2, IPAddress address, IPAddress subnetMask)
        {
            // The extension receiver is the address being tested. Both addresses are masked with
            // the same subnet mask.
            var network1 = GetNetworkAddress(address, subnetMask);
            var network2 = GetNetworkAddress(address2, subnetMask);

            return network1.Equals(network2);
        }
    }
}

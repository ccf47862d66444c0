/*
 * Declares a disposable link that adds connecting and a MAC address to the common link members.
 */
using Soltano.Driver.Common;
using Soltano.Driver.Contracts;
using System;
using System.Net.NetworkInformation;

namespace Soltano.Driver.EthernetNrt
{
    internal interface ILinkEthernetNrt : ILinkCommon, IDisposable
    {
        /// <summary>
        /// Passed by ref, so an implementation can change the caller's properties.
        /// </summary>
        DriverResult Connect(ref EthernetNrtProperties nrtProperties, bool extendSetup);

        PhysicalAddress MacAddr { get; }
    }
}

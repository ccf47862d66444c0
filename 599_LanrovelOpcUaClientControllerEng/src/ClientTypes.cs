// Written from the callers in this part (declared by no part): what a session is opened for, the
// fieldbus adapter behind a gateway connection, the endpoint chosen for a server, the certificate a
// server presents for trust and the notice of lost connections.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Opc.Ua;
using Softing.Opc.Ua.Client;

namespace Lanrovel.OpcUaClient.ControllerEngineeringInterface
{
    public enum SessionPurpose
    {
        None,
        Scan,
        Device,
        Ecat
    }

    /// <summary>The EtherCAT master of a gateway connection (its "ecat1" or "ecat2" token).</summary>
    public enum FiledBusApapter
    {
        None,
        ECT1,
        ECT2
    }

    /// <summary>The endpoint of a server that a session connects to.</summary>
    public class Endpoint
    {
        public string Url { get; set; }
        public string ProductUri { get; set; }
        public SecurityPolicy SecurityPolicy { get; set; }
        public MessageSecurityMode SecurityMode { get; set; }
    }

    /// <summary>A server certificate offered for trust; a handler sets IsTrusted to accept it.</summary>
    public class CertificateValidatingArgs : EventArgs
    {
        public CertificateValidatingArgs(X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        public X509Certificate2 Certificate { get; }

        public bool IsTrusted { get; set; }
    }

    /// <summary>The connections that were lost, and the server handles subscribed on each server address.</summary>
    public delegate void ConnectionLostEventHandler(IList<string> connectionIds, IDictionary<string, IList<uint>> subscribedServerHandlesByIp);
}

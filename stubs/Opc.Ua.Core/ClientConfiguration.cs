// Stand-in for the OPC UA .NET stack (assembly Opc.Ua.Core): the application configuration of a
// client (security, certificate stores and validation, transport quotas), the identities it logs on
// with and the service types (read values, method ids) that the OPC UA client (599) names.
// Called members only.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace Opc.Ua
{
    public enum ApplicationType
    {
        Server = 0,
        Client = 1,
        ClientAndServer = 2,
        DiscoveryServer = 3
    }

    public enum MessageSecurityMode
    {
        Invalid = 0,
        None = 1,
        Sign = 2,
        SignAndEncrypt = 3
    }

    public enum TimestampsToReturn
    {
        Source = 0,
        Server = 1,
        Both = 2,
        Neither = 3
    }

    /// <summary>The security policy URIs and their display names.</summary>
    public static class SecurityPolicies
    {
        public const string BaseUri = "http://opcfoundation.org/UA/SecurityPolicy#";
        public const string None = BaseUri + "None";
        public const string Basic256Sha256 = BaseUri + "Basic256Sha256";

        public static string GetDisplayName(string policyUri) =>
            policyUri != null && policyUri.StartsWith(BaseUri, StringComparison.Ordinal) ? policyUri.Substring(BaseUri.Length) : policyUri;
    }

    public static class MethodIds
    {
        public static readonly NodeId Server_ResendData = new NodeId(12873u);
    }

    public class TransportConfigurationCollection : List<object>
    {
    }

    public class TransportQuotas
    {
        public int OperationTimeout { get; set; }
    }

    public class ClientConfiguration
    {
        public int DefaultSessionTimeout { get; set; }
    }

    public class TraceConfiguration
    {
    }

    /// <summary>A certificate in a store, found by thumbprint or by subject name.</summary>
    public class CertificateIdentifier
    {
        public string StoreType { get; set; }
        public string StorePath { get; set; }
        public string Thumbprint { get; set; }
        public string SubjectName { get; set; }
    }

    /// <summary>A store of certificates kept as files in a directory.</summary>
    public interface ICertificateStore : IDisposable
    {
        Task<X509Certificate2Collection> FindByThumbprint(string thumbprint);

        Task Add(X509Certificate2 certificate);
    }

    /// <summary>A list of trusted (or rejected) certificates: the store they are kept in.</summary>
    public class CertificateTrustList
    {
        public string StoreType { get; set; }
        public string StorePath { get; set; }

        /// <summary>Opens the store: the directory of the path (created where missing), certificates kept as .der files.</summary>
        public ICertificateStore OpenStore() => new DirectoryCertificateStore(StorePath);

        private sealed class DirectoryCertificateStore : ICertificateStore
        {
            private readonly string _directory;

            public DirectoryCertificateStore(string storePath)
            {
                _directory = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), (storePath ?? string.Empty).Replace('\\', System.IO.Path.DirectorySeparatorChar));
                System.IO.Directory.CreateDirectory(_directory);
            }

            public Task<X509Certificate2Collection> FindByThumbprint(string thumbprint)
            {
                var found = new X509Certificate2Collection();
                foreach (string file in System.IO.Directory.GetFiles(_directory, "*.der"))
                {
                    var certificate = new X509Certificate2(file);
                    if (string.Equals(certificate.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase))
                        found.Add(certificate);
                }
                return Task.FromResult(found);
            }

            public Task Add(X509Certificate2 certificate)
            {
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(_directory, certificate.Thumbprint + ".der"), certificate.RawData);
                return Task.FromResult(0);
            }

            public void Dispose() { }
        }
    }

    public class SecurityConfiguration
    {
        public CertificateIdentifier ApplicationCertificate { get; set; }
        public CertificateTrustList TrustedIssuerCertificates { get; set; }
        public CertificateTrustList TrustedPeerCertificates { get; set; }
        public CertificateTrustList RejectedCertificateStore { get; set; }
        public bool AutoAcceptUntrustedCertificates { get; set; }
        public bool RejectSHA1SignedCertificates { get; set; }
        public ushort MinimumCertificateKeySize { get; set; }
        public bool AddAppCertToTrustedStore { get; set; }
    }

    /// <summary>The server certificate being validated; Accept decides whether it is trusted.</summary>
    public class CertificateValidationEventArgs : EventArgs
    {
        public CertificateValidationEventArgs(X509Certificate2 certificate) { Certificate = certificate; }

        public X509Certificate2 Certificate { get; }

        public bool Accept { get; set; }
    }

    public delegate void CertificateValidationEventHandler(CertificateValidator sender, CertificateValidationEventArgs e);

    /// <summary>Validates server certificates: an untrusted one is handed to the event's handlers to accept.</summary>
    public class CertificateValidator
    {
        public event CertificateValidationEventHandler CertificateValidation;
    }

    /// <summary>The configuration of an OPC UA application.</summary>
    public class ApplicationConfiguration
    {
        public string ApplicationName { get; set; }
        public string ApplicationUri { get; set; }
        public string ProductUri { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public SecurityConfiguration SecurityConfiguration { get; set; }
        public TransportConfigurationCollection TransportConfigurations { get; set; }
        public TransportQuotas TransportQuotas { get; set; }
        public ClientConfiguration ClientConfiguration { get; set; }
        public TraceConfiguration TraceConfiguration { get; set; }
        public CertificateValidator CertificateValidator { get; } = new CertificateValidator();

        /// <summary>Checks the configuration for the application type: names, URI and security configuration are required.</summary>
        public Task Validate(ApplicationType applicationType)
        {
            if (string.IsNullOrEmpty(ApplicationName))
                throw new ServiceResultException(StatusCodes.BadInvalidArgument, "ApplicationName must be specified.");
            if (string.IsNullOrEmpty(ApplicationUri))
                throw new ServiceResultException(StatusCodes.BadInvalidArgument, "ApplicationUri must be specified.");
            if (SecurityConfiguration?.ApplicationCertificate == null)
                throw new ServiceResultException(StatusCodes.BadInvalidArgument, "SecurityConfiguration must specify the ApplicationCertificate.");
            ApplicationType = applicationType;
            return Task.FromResult(0);
        }
    }

    public enum UserTokenType
    {
        Anonymous = 0,
        UserName = 1,
        Certificate = 2,
        IssuedToken = 3
    }

    public enum BrowseDirection
    {
        Forward = 0,
        Inverse = 1,
        Both = 2
    }

    /// <summary>The user name token a session logs on with.</summary>
    public class UserNameIdentityToken
    {
        public string UserName { get; set; }
        public string DecryptedPassword { get; set; }
    }

    /// <summary>The identity a session logs on with: anonymous, or a user name and password.</summary>
    public class UserIdentity
    {
        private readonly UserNameIdentityToken _token;

        public UserIdentity() { }

        public UserIdentity(string username, string password)
        {
            _token = new UserNameIdentityToken { UserName = username, DecryptedPassword = password };
        }

        public UserTokenType TokenType => _token == null ? UserTokenType.Anonymous : UserTokenType.UserName;

        public object GetIdentityToken() => _token;
    }

    public class WriteValueCollection : List<WriteValue>
    {
    }

    /// <summary>The node and attribute a read asks for.</summary>
    public class ReadValueId
    {
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; } = Attributes.Value;
    }

    /// <summary>The node, attribute and value a write sets.</summary>
    public class WriteValue
    {
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; } = Attributes.Value;
        public DataValue Value { get; set; }
    }
}

using System;

namespace Lanrovel.Model.Communication
{
    public interface IChannel
    {
        /// <summary>
        /// Reference to communication adapter, used by this channel 
        /// </summary>
        ICommunicationAdapter CommunicationAdapter { get; }

        /// <summary>
        /// Channel Id
        /// </summary>
        string Id { get; }
        string Name { get; }
        string GetDisplayName();
        bool IsOpen { get; }

        /// <summary>
        /// Settable, so the path used for scanning can change after the channel is created.
        /// </summary>
        string ScanPath { get; set; }
        bool IsOperational { get; }
        bool RequiresAuthentication { get; }
        /// <summary>
        /// Credentials is separate and settable, so the credentials in use may differ from these
        /// defaults.
        /// </summary>
        Credentials DefaultCredentials { get; }
        Credentials Credentials { get; set; }
        /// <summary>
        /// Raised when a certificate needs a trust decision; see CertificateArgs.IsTrusted.
        /// </summary>
        event EventHandler<CertificateArgs> CertificateValidating;
    }
}

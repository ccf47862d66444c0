namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;
  using System.Security.Cryptography.X509Certificates;

  /// <summary>
  /// An interface for communication channels.
  /// </summary>
  public interface IChannel
  {
    /// <summary>
    /// Gets the communication adapter.
    /// </summary>
    /// <value>The communication adapter.</value>
    ICommunicationAdapter CommunicationAdapter { get; }
    /// <summary>
    /// Gets the ID of the channel.
    /// </summary>
    /// <value>The ID of the channel.</value>
    string Id { get; }
    /// <summary>
    /// Gets the name of the channel.
    /// </summary>
    /// <value>The name of the channel.</value>
    string Name { get; }
    /// <summary>
    /// Gets a value indicating whether this instance is open.
    /// </summary>
    /// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
    bool IsOpen { get; }
    /// <summary>
    /// Gets or sets the additional information for the scan process.
    /// </summary>
    string ScanPath { get; set; }
    /// <summary>
    /// Gets a value indicating whether this instance is operational.
    /// </summary>
    /// <value><c>true</c> if this instance is operational; otherwise, <c>false</c>.</value>
    bool IsOperational { get; }
    /// <summary>
    /// Gets a value indicating whether a request of requires authentication is to be raised. In case of true, this channel performs authentication.
    /// </summary>
    /// <value>
    ///   <c>true</c> if require authentication; otherwise, <c>false</c>.
    /// </value>
    bool RequiresAuthentication { get; }
    /// <summary>
    /// Gets or sets the user identity.
    /// </summary>
    /// <value>
    /// The user identity or <c>null</c>, if unknown.
    /// </value>
    UserIdentity UserIdentity { get; set; }
    Credentials DefaultCredentials { get; }

    /// <summary>
    /// Event is called for any validation check.
    /// </summary>
    event EventHandler<CertificateArgs> CertificateValidating;
  }
}

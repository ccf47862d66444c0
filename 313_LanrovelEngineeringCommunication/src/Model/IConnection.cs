namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System.Collections.Generic;

  /// <summary>
  /// An interface for connection objects (e.g. representing drives or devices).
  /// </summary>
  public interface IConnection
  {
    /// <summary>
    /// Gets the channel that is owning this connection.
    /// </summary>
    IChannel Channel { get; }
    /// <summary>
    /// Gets the ID of the connection.
    /// </summary>
    string Id { get; }
    /// <summary>
    /// Gets a value indicating whether this instance is open.
    /// </summary>
    /// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
    bool IsOpen { get; }

    /// <summary>
    /// Gets the properties which the connection offers.
    /// </summary>
    IDictionary<string, object> Properties { get; }

    /// <summary>
    /// Gets or sets the user identity.
    /// </summary>
    /// <value>
    /// The user identity or <c>null</c>, if unknown.
    /// </value>
    UserIdentity UserIdentity { get; set; }

    Credentials Credentials { get; set; }

    /// <summary>
    /// Gets a value indicating whether the credentials shall be stored.
    /// </summary>
    bool StoreCredentials { get; }

    /// <summary>
    /// Writes the credentials to the provider infrastructure (e.g. Windows Credentials).
    /// </summary>
    /// <exception cref="System.InvalidOperationException">Writing the user credentials is not enabled.</exception>
    void WriteCredentials();
  }
}

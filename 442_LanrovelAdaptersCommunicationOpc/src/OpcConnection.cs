using System.Collections.Generic;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Opc
{
  /// <summary>
  /// Connection to one access path on an OPC channel. Equality, hashing and the == operator all
  /// depend only on AccessPath, so two instances with the same path count as the same connection.
  /// </summary>
  public class OpcConnection : IConnection
  {
    private readonly OpcChannel channel;

    /// <summary>
    /// Initializes a new instance of the <see cref="OpcConnection"/> class.
    /// </summary>
    public OpcConnection(OpcChannel channel)
    {
      this.channel = channel;
    }

    /// <summary>
    /// initializes a new instance of the <see cref="OpcConnection"/> class by initializing the specified access path.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="accessPath">The access path.</param>
    public OpcConnection(OpcChannel channel, string accessPath)
    {
      this.channel = channel;
      AccessPath = accessPath;
    }

    /// <summary>
    /// gets the access path.
    /// </summary>
    public string AccessPath { get; protected set; }

    /// <summary>
    /// gets generic channel.
    /// </summary>
    public OpcChannel OpcChannel { get { return this.channel; } }

    #region IConnection Members

    /// <summary>
    /// gets generic channel.
    /// </summary>
    public IChannel Channel { get { return channel; } }

    /// <summary>
    /// Gets the identifier IConnection.
    /// </summary>
    /// <value>The id.</value>
    public string Id
    {
      // The access path is the identifier, so the id is null when the single-argument constructor
      // was used.
      get { return this.AccessPath; }
    }

    /// <summary>
    /// gets a value indicating whether this instance is open.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is open; otherwise, <c>false</c>.
    /// </value>
    public bool IsOpen { get; private set; }

    /// <summary>
    /// Gets connection properties
    /// </summary>
    public IDictionary<string, object> Properties
    {
      get
      {
        // A new dictionary is built on every read, so changes to it are not kept. The entries hold
        // null when no UserIdentity is set.
        return new Dictionary<string, object>
               {
                 { "UserName", this.UserIdentity?.Username },
                 { "Password", this.UserIdentity?.Password }
               };
      }
    }

    /// <summary>
    /// Gets or sets user identity for the connection and authentification
    /// </summary>
    public UserIdentity UserIdentity { get; set; }

    public Credentials Credentials { get; set; }

    /// <summary>
    /// Is the Username and Password stored in the encrypted form in the communication adapter of the connection. Very important for authentification
    /// </summary>
    public bool StoreCredentials => channel.Name == "Lanrovel OPC ADS Ethercat Server";


    /// <summary>
    /// Does nothing for channels other than the one named here, which matches the channel for which
    /// StoreCredentials is true.
    /// </summary>
    public void WriteCredentials()
    {
      if (channel.Name == "Lanrovel OPC ADS Ethercat Server")
      {
        AdsEthercatAuthentification.Authenticate(channel, this.Id, this.UserIdentity);
      }
    }

    /// <summary>
    /// Opens this instance. Uses OpcChannel register connection
    /// </summary>
    public void Open()
    {
      // IsOpen is set before the channel is told, so channel code that runs during registration
      // already sees the connection as open.
      this.IsOpen = true;
      this.OpcChannel.RegisterConnection(this);
    }

    /// <summary>
    /// Closes this instance. Uses OpcChannel unregister connection
    /// </summary>
    public void Close()
    {
      // IsOpen is cleared before unregistering, the reverse of Open.
      this.IsOpen = false;
      this.OpcChannel.UnregisterConnection(this);
    }

    #endregion

    #region Base Members (ToString, Equals, GetHashCode)

    public override string ToString()
    {
      if (this.AccessPath == null)
      {
        return "Empty connection";
      }

      return this.AccessPath;
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }

      if (this == obj)
      {
        return true;
      }

      OpcConnection opcConnection = obj as OpcConnection;

      if (opcConnection == null)
      {
        return false;
      }

      // Two connections that both have a null AccessPath compare as equal here.
      return this.AccessPath == opcConnection.AccessPath;
    }

    public override int GetHashCode()
    {
      // Returns 0 for a null path so that it stays consistent with Equals, which treats two null
      // paths as equal.
      if (this.AccessPath == null)
      {
        return 0;
      }

      return this.AccessPath.GetHashCode();
    }

    #endregion

    #region explicit overloaded operators

    public static bool operator ==(OpcConnection opcConnectionA, OpcConnection opcConnectionB)
    {
      if ((object)opcConnectionA == null)
      {
        return (object)opcConnectionB == null;
      }

      if ((object)opcConnectionB == null)
      {
        return false;
      }

      // Compares paths with string.Equals, so two null AccessPath values compare as equal.
      return string.Equals(opcConnectionA.AccessPath, opcConnectionB.AccessPath);
    }

    public static bool operator !=(OpcConnection opcConnectionA, OpcConnection opcConnectionB)
    {
      return !(opcConnectionA == opcConnectionB);
    }

    #endregion
  }
}

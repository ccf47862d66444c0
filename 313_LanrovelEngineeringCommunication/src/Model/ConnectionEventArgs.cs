namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;

  /// <summary>
  /// Базов клас за събитията.
  /// </summary>
  public class ConnectionEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectionEventArgs"/> class.
    /// </summary>
    /// <param name="connection">The connection.</param>
    public ConnectionEventArgs(IConnection connection)
    {
      // The connection is stored as given with no null check, and the private setter keeps it
      // fixed once the args exist.
      this.Connection = connection;
    }

    /// <summary>
    /// Gets the connection.
    /// </summary>
    /// <value>The connection.</value>
    public IConnection Connection { get; private set; }
  }
}

namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;

  /// <summary>
  /// Event for changed connection state.
  /// </summary>
  public class ConnectionStateChangedEventArgs : EventArgs
  {
    /// <summary>
    /// A new instance of the class.
    /// </summary>
    /// <param name="connection">The new connection state.</param>
    public ConnectionStateChangedEventArgs(IConnection connection)
    {
      this.Connection = connection;
    }

    /// <summary>
    /// Gets the connection.
    /// </summary>
    public IConnection Connection { get; }

    /// <summary>
    /// Gets a flag that indicates whether this object is open.
    /// </summary>
    public bool IsOpen
    {
      get
      {
        // Read live from the connection on every access, so it reflects the current state rather
        // than the state when the event was raised. A null connection throws here.
        return this.Connection.IsOpen;
      }
    }
  }
}

namespace Lanrovel.Engineering.ConnectionManager.Contracts.Model
{
    /// <summary>
    /// NotConnected is the default value (0), so an uninitialized ConnectionState reads as not
    /// connected.
    /// </summary>
    public enum ConnectionState
    {
        NotConnected, 
        Ok,
        Error,
        /// <summary>The name the connection manager's callers use for <see cref="NotConnected"/>.</summary>
        Offline = NotConnected,
        /// <summary>The names the connection manager gives the states of a device's connection.</summary>
        Connected = Ok,
        Disconnected = NotConnected,
        Closed = NotConnected,
        Idle = NotConnected,
        /// <summary>The names the motor and drive commissioning implementations use.</summary>
        Online = Ok,
        Unknown = 3,
        /// <summary>The safety editor's name for a device that is online against the local database.</summary>
        OnlineInLocalDatabase = 4850,
        NotDefined = Unknown,
        /// <summary>The names the device parameter pages use: a connection being set up, the
        /// connected and the unconnected device, and a simulated device.</summary>
        Connecting = 4,
        ConnectedOnline = Ok,
        ConnectedOffline = NotConnected,
        SimulationMode = 5,
        /// <summary>The names the i900 motion and quick stop pages use.</summary>
        OnLine = Ok,
        OpenOnline = Ok,
        ConnectOnline = Connecting,
        OffLine = NotConnected,
        OpenOffline = NotConnected,
        Faulted = Error,
        CommunicationError = Error,
        OnlineCommunicationError = Error,
        OnlineReadError = Error,
        /// <summary>The i900 and i750 diagnosis pages' state of a device that is connected but whose firmware does not fit the project.</summary>
        Incompatible = 6200,
        /// <summary>The i900 add-in's name (009) for a connected device.</summary>
        Active = Ok,
        /// <summary>The i900 system bus grid's (351) name for a connected device.</summary>
        NetworkDevice = Ok
    }
}

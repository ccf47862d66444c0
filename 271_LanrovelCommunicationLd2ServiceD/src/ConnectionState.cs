namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    /// <summary>
    /// Undefined is the default value before any connect.
    /// </summary>
    public enum ConnectionState
    {
        Undefined,
        Connected,
        Disconnected,

        // Names the ADS EtherCAT transport (524) uses for the same states.
        Unknown = Undefined,
        Unconnected = Disconnected,

        Connecting = 5900
    }
}

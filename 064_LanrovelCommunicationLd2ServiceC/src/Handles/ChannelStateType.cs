namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// Values are ordered by readiness, from Undefined through Closed and Operational to Open.
/// </summary>
public enum ChannelStateType
{
    /// <summary>
    /// Undefined state, e.g. the channel object is not initialized.
    /// </summary>
    Undefined         = 0x00,
    
    /// <summary>
    /// The channel is not configured and cannot transfer data.
    /// </summary>
    Closed               = 0x01,
    
    /// <summary>
    /// The channel is configured and operational.
    /// </summary>
    Operational       = 0x02,
    
    /// <summary>
    /// The channel is configured and connected to the device, data transfer is allowed.
    /// </summary>
    Open               = 0x03,
    
    /// <summary>
    /// Final state after disposal; a disposed channel cannot be used again.
    /// </summary>
    Disposed           = 0x04
}

namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// Flags: both bits may be set when state and configuration change together.
/// </summary>
[Flags]
public enum ChannelStateChangeEventType
{
    None = 0x00,

    StateChanged = 0x01,
    
    ConfigurationChanged = 0x02,

    // The names the Ld2 server (515) reads.
    State = StateChanged,
    Config = ConfigurationChanged
}

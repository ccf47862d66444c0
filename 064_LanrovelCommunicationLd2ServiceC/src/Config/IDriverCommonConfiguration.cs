namespace Lanrovel.Communication.Ld2.Service.Contracts.Config;

/// <summary>
/// Settings every driver shares: keep-alive and reconnect timing in milliseconds.
/// </summary>
public interface IDriverCommonConfiguration
{
    int KeepAliveCycle { get; set; }

    int KeepAliveTimeout { get; set; }

    int ReconnectLoopTime { get; set; }

    bool UseKeepAlive { get; set; }
}

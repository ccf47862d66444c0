namespace Lanrovel.Communication.Ld2.Service.Contracts.Config;

/// <summary>
/// Holds the service settings read from FilePath; ConfigurationChanged follows each reload.
/// </summary>
public interface IConfigHandling : IDisposable
{
    event EventHandler<ServiceConfigChangedEventArgs> ConfigurationChanged;

    ILd2ServerSettings Config { get; }

    string FilePath { get; }
}

public interface ILd2ServerSettings
{
    IDriverCommonConfiguration[] Drivers { get; }

    bool IsMetricsEnabled { get; }

    string LogDetailsMinLevel { get; }

    int LogDetailsQueueLength { get; }

    string LogMinLevel { get; }

    string LogOutputPath { get; }
}

public class ServiceConfigChangedEventArgs : EventArgs
{
    public ServiceConfigChangedEventArgs(ILd2ServerSettings settings, bool isFirst)
    {
        Settings = settings;
        IsFirst = isFirst;
    }

    /// <summary>
    /// True when the reload arrived before the settings were first read.
    /// </summary>
    public bool IsFirst { get; }

    public ILd2ServerSettings Settings { get; }
}

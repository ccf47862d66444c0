/*
 * Holds the server settings produced by a configuration reader: it reads them on the first access
 * to Config and replaces them whenever the reader reports a change. Both paths apply
 * environment-variable overrides and update the cached instance under one lock. Each change
 * notification is passed on through ConfigurationChanged, with a flag telling whether it arrived
 * before any settings were cached. Dispose unsubscribes from the reader, turns its watching off
 * and disposes it.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using Lanrovel.Common.Tools.Contracts.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;


namespace Lanrovel.Communication.Ld2.Service.Core.Configuration;

public partial class ConfigHandlingServer : IConfigHandling
{
    private readonly object configLock;
    private readonly IConfigurationReader<Ld2ServerSettings> configurationReader;
    private readonly EnvironmentVariableAccess environmentVariableAccess;
    /// <summary>
    /// Null until the first Config read or change notification; read and written only while
    /// configLock is held.
    /// </summary>
    private Ld2ServerSettings configuration;

    public ConfigHandlingServer(IConfigurationReader<Ld2ServerSettings> configurationReader)
            : this(configurationReader, [])
    {
    }

    public event EventHandler<ServiceConfigChangedEventArgs> ConfigurationChanged;

    public ILd2ServerSettings Config
    {
        get
        {
            lock (this.configLock)
            {
                if (this.configuration != null)
                {
                    return this.configuration;
                }
                // The file is read first, then watching is enabled so later edits arrive through
                // OnConfigurationChanged, and overrides are applied to the instance that gets
                // cached and returned.
                this.configuration = configurationReader.Read();
                this.configurationReader.IsWatchEnabled = true;
                this.environmentVariableAccess.OverrideSettings(this.configuration);
                return this.configuration;
            }
        }
    }
    public string FilePath => this.configurationReader.FilePath;
    public void Dispose()
    {
        this.configurationReader.ConfigurationChanged -= this.OnConfigurationChanged;

        this.configurationReader.IsWatchEnabled = false;
        this.configurationReader.Dispose();
    }

    /// <summary>
    /// Yields candidate file locations in order: a Config folder beside the assembly, then two
    /// folders under common application data. If the assembly directory is null the first path
    /// becomes the relative "Config/Ld2.Service.xml".
    /// </summary>
    private static IEnumerable<string> GetConfigSearchPaths()
    {
        const string file = "Ld2.Service.xml";
        var commonFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        var local = Path.GetDirectoryName(typeof(ConfigHandlingServer).Assembly.Location) ?? String.Empty;

        yield return Path.Combine(local, "Config", file);
        yield return Path.Combine(commonFiles, "Lanrovel", "Communication", "Ld2", file);
        yield return Path.Combine(commonFiles, "MelneTra", "Ld2", file);
    }

    private void OnConfigurationChanged(object sender, ConfigChangedEventArguments<Ld2ServerSettings> e)
    {
        bool first;
        lock (this.configLock)
        {
            // True when a change arrives before Config was ever read, so subscribers can tell an
            // initial load from a reload.
            first = this.configuration == null;
            // Overrides go onto the new object before it replaces the cached one, so Config never
            // returns a version without them.
            this.environmentVariableAccess.OverrideSettings(e.Configuration);
            this.configuration = e.Configuration;
        }
        // Raised after the lock is released, so handlers don't run while it is held.
        this.ConfigurationChanged?.Invoke(this, new ServiceConfigChangedEventArgs(e.Configuration, first));
    }
}

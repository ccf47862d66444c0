using System.IO;
using Lanrovel.Logging.Contracts;
using Lanrovel.Logging.Logger;
using log4net.Config;
using log4net.Core;

namespace Lanrovel.Logging.L4Net;

/// <summary>
/// Writes the log rows through log4net (written from its caller, the Ld2 server's LogFactory): the
/// row itself is the message, for the layout to format; log4net is configured from log4net.config
/// in the folder the ConfigPath setting names, where there is one.
/// </summary>
public class L4NLogger : LoggerBase
{
    public const string ConfigFileName = "log4net.config";

    private readonly L4NLoggerSettings settings = new L4NLoggerSettings();
    private log4net.ILog log;

    protected override bool IsAsyncSupported => true;

    public override ILoggerSettings Settings => settings;

    protected override void RunWrite (LogRow row, IMetaInfoTable metaInfoTable)
    {
        if (log == null)
        {
            var configFile = new FileInfo(Path.Combine(settings.ConfigPath ?? "", ConfigFileName));
            if (configFile.Exists)
                XmlConfigurator.Configure(configFile);
            log = log4net.LogManager.GetLogger(typeof(L4NLogger));
        }

        log.Logger.Log(typeof(L4NLogger), ToLevel(row.Level), row, row.Error);
    }

    private static Level ToLevel (LogLevel level) => level switch
    {
        LogLevel.Verbose => Level.Debug,
        LogLevel.Info => Level.Info,
        LogLevel.Warning => Level.Warn,
        LogLevel.Error => Level.Error,
        _ => Level.Off
    };

    private class L4NLoggerSettings : ILoggerSettings
    {
        public string ConfigPath { get; private set; }

        public string[] RequiredKeys => new[] { "ConfigPath" };

        public void Set (string key, object value)
        {
            if (key == "ConfigPath")
                ConfigPath = value?.ToString();
        }
    }
}

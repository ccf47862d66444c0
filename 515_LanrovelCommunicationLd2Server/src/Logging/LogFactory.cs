/*
 * Builds the logging objects from the service provider. CreateLogger makes an asynchronous
 * log4net-based logger: it reads its config from a folder beside the assembly, and LogLayout
 * stores the output file path in log4net global properties. CreateLog wraps whatever ILogger the
 * provider returns and writes a first information row with the config file path.
 */
using System;
using System.IO;
using Lanrovel.Common.Tools.Contracts.Configuration;
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using Lanrovel.Logging;
using Lanrovel.Logging.Contracts;
using Lanrovel.Logging.L4Net;
using Microsoft.Extensions.DependencyInjection;

namespace Lanrovel.Communication.Ld2.Server.Logging
{
  public class LogFactory
  {
    private const string LogFileName = "_Log_Ld2.txt";

    public ILog CreateLog(IServiceProvider context)
    {
      var log = new Log(context.GetService<ILogger>());
      var cfg = context.GetService<IConfigHandling>();

      // In post-init phase of Log4net we don't want code info anymore (skipping one whole level in the call stack):
      log.IsSourceDataEnabled = false;
      log.IsCodeInfoEnabled   = false;

      log.Create().Level(LogLevel.Information)
              .Set("ConfigFilePath", cfg.FilePath)
              .Write();
      return log;
    }

    public ILogger CreateLogger(IServiceProvider context)
    {
      var logger = new L4NLogger();

      // If the assembly directory is null, the empty base makes this the relative path "Config".
      var configPath = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location) ?? "", "Config");
      logger.Settings.Set("ConfigPath", configPath);

      var pathExtender = context.GetService<ISystemFolderPathExtender>();
      var configHandling = context.GetService<IConfigHandling>();
      var outputFolder = pathExtender.ExtendSystemFolder(configHandling.Config.LogOutputPath);

      // Stores the output folder joined with "_Log_Ld2.txt" in log4net global properties under
      // "FullPath".
      LogLayout.InjectOutputFilePath(Path.Combine(outputFolder, LogFileName));

      // Keeps any existing async options and creates new ones only when none are set.
      logger.AsyncOptions ??= new QueueOptions();
      logger.AsyncOptions.EnableAsync = true;

      return logger;
    }
  }
}

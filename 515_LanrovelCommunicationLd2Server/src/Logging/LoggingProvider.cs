/*
 * A logger provider that gives every category a new LoggerWrapper over one shared log, so each
 * logger keeps its own scope list.
 */
using Microsoft.Extensions.Logging;

namespace Lanrovel.Communication.Ld2.Server.Logging
{
  using Log = Lanrovel.Logging.Contracts.ILog;

  public class LoggingProvider : ILoggerProvider
  {
    private readonly Log log;

    public LoggingProvider(Log log)
    {
      this.log = log;
    }

    public ILogger CreateLogger(string categoryName) =>
        new LoggerWrapper(log, categoryName);

    public void Dispose()
    {
    }
  }
}

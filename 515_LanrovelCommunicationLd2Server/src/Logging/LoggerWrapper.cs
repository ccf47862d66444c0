/*
 * Adapts Microsoft.Extensions.Logging's ILogger to the program's own ILog. Each Log call builds
 * one row and then writes it. The row holds the mapped level, or the exception when one is given,
 * then the category, the state of every open scope, the event id and name, and the state's text.
 * BeginScope adds a LoggerScope to a list, and the scope's Dispose removes it again through
 * OnClose. The list is locked on every access, so a scope opened on one thread shows up in rows
 * logged from any thread through this wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace Lanrovel.Communication.Ld2.Server.Logging
{
  using Log = Lanrovel.Logging.Contracts.ILog;
  using LogLevel = Lanrovel.Logging.Contracts.LogLevel;

  public class LoggerWrapper : ILogger
  {
    private readonly string category;
    private readonly Log    log;
    private readonly List<LoggerScope> scopes;

    public LoggerWrapper(Log log, string category)
    {
      this.log      = log;
      this.category = category;

      scopes = new List<LoggerScope>();
    }

    public IDisposable BeginScope<TState>(TState state)
    {
      lock (scopes)
      {
        var scope = new LoggerScope(OnClose, state);
        scopes.Add(scope);

        return scope;
      }
    }

    /// <summary>
    /// The requested level is ignored; only the wrapped log's own switch decides.
    /// </summary>
    public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel) =>
        log.IsEnabled;

    public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel,
                            EventId eventId, TState state, Exception exception,
                            Func<TState, Exception, string> formatter)
    {
      var row = log.Create();

      // With an exception present, logLevel is not applied to the row.
      if (exception != null)
        row.Error(exception);
      else
        row.Level(Convert(logLevel));

      row.Text($"Category '{category}'.");

      lock (scopes)
      {
        if (scopes.Any())
        {
          row.Text("Scope: <");
          // States appear in the order the scopes were opened, because Add appends and Remove
          // keeps the order.
          scopes.Select(s => s.State.ToString()).ToList()
                .ForEach(s => row.Text(s));
          row.Text(">.");
        }
      }

      row.Text($"Event {eventId.Id} '{eventId.Name}'.")
         .Text(state?.ToString())
         .Write();
    }

    private LogLevel Convert(Microsoft.Extensions.Logging.LogLevel lvl)
    {
      // Trace and Debug both become Verbose, Error and Critical both become Error, and values
      // outside the enum throw.
      return lvl switch
      {
          Microsoft.Extensions.Logging.LogLevel.Trace or
          Microsoft.Extensions.Logging.LogLevel.Debug       => LogLevel.Verbose,
          Microsoft.Extensions.Logging.LogLevel.Information => LogLevel.Information,
          Microsoft.Extensions.Logging.LogLevel.Warning     => LogLevel.Warning,
          Microsoft.Extensions.Logging.LogLevel.Error or
          Microsoft.Extensions.Logging.LogLevel.Critical    => LogLevel.Error,
          Microsoft.Extensions.Logging.LogLevel.None        => LogLevel.None,
          _ => throw new ArgumentOutOfRangeException(nameof(lvl), lvl, null)
      };
    }

    private void OnClose(LoggerScope scope)
    {
      lock (scopes)
      {
        // Matches by reference, so disposing a scope a second time finds nothing and leaves the
        // list unchanged.
        scopes.Remove(scope);
      }
    }
  }
}

/*
 * Fans rows out to several inner loggers. An optional select function maps each row to the indices
 * of the loggers that receive it. Without a function, or when it returns null, every logger gets
 * the row. Details flushing and disposal reach all inner loggers regardless of selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging.Logger;

public class MultiLogger : ILogger
{
    private readonly int[] allIndices;
    private readonly ILogger[] loggers;
    private readonly Func<LogRow, int[]> selectFunction;
    private readonly EmptyLoggerSettings settings;

    public MultiLogger (params ILogger[] loggers) : this(null, loggers)
    {
    }

    public MultiLogger (Func<LogRow, int[]> selectFunction, params ILogger[] loggers)
    {
        this.loggers = loggers;
        settings = new EmptyLoggerSettings();
        this.selectFunction = selectFunction;
        allIndices = Enumerable.Range(0, loggers.Length).ToArray();
    }

    /// <summary>
    /// Subscribing here subscribes the handler on each inner logger.
    /// </summary>
    public event EventHandler<OverflowEventArgs> Overflow
    {
        add
        {
            foreach (var l in loggers)
                l.Overflow += value;
        }
        remove
        {
            foreach (var l in loggers)
                l.Overflow -= value;
        }
    }

    public QueueOptions AsyncOptions { get; set; }

    public int DetailsQueueLength
    {
        // Reports the first inner logger's length, or 0 when there are no loggers. The setter
        // writes to all of them.
        get => loggers.Select(l => l.DetailsQueueLength).FirstOrDefault();
        set
        {
            foreach (var l in loggers)
                l.DetailsQueueLength = value;
        }
    }

    public int QueueLength => loggers.Sum(e => e.QueueLength);

    public ILoggerSettings Settings => settings;

    public void AddToDetailedStorage (LogRow row, IMetaInfoTable metaInfoTable)
    {
        foreach (var logger in GetLoggers(row))
            logger.AddToDetailedStorage(row, metaInfoTable);
    }

    public void Dispose ()
    {
        foreach (var l in loggers)
            l.Dispose();
    }

    public void Write (LogRow row, IMetaInfoTable metaInfoTable)
    {
        foreach (var logger in GetLoggers(row))
            logger.Write(row, metaInfoTable);
    }

    public void WriteAllDetails ()
    {
        foreach (var l in loggers)
            l.WriteAllDetails();
    }

    private IEnumerable<ILogger> GetLoggers (LogRow row)
    {
        var selection = selectFunction?.Invoke(row) ?? allIndices;

        // Indices not below the logger count are skipped, and duplicate indices write twice.
        // Example: with three loggers, the selection {2, 0, 7} writes to logger 2 and then logger
        // 0.
        foreach (var sel in selection)
            if (loggers.Length > sel)
                yield return loggers[sel];
    }
}

/*
 * Fluent builder around one LogRow, created by Log per call and finished by Write. Each setter
 * returns this, or the Log's shared mute expression when a filter, level or condition rejects the
 * row, after which the rest of the chain does nothing. Write checks level and filters again,
 * stamps duration and thread, and hands the row to the logger's details queue or its normal
 * output.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging;

public class LogExpression : ILogExpression
{
    public LogExpression (int id, CodeInfo ci, ILog log, ILogger logger, IMetaInfoTable metaInfoTable)
    {
        row = new LogRow();
        this.log = log;
        this.logger = logger;
        this.metaInfoTable = metaInfoTable;

        row.TracingInfo = ci ?? CodeInfo.Empty;
        row.TracingId = id;
    }

    public bool IsMute => false;

    public ILogExpression Category (int category)
    {
        // Zero skips the filter here and leaves the row's value unchanged. Write still runs the
        // filter on the row's value.
        if (category == 0) return this;
        if (log.CategoryFilter?.Invoke(category) == false) return log.MuteExpression;

        row.Category = category;
        return this;
    }

    public ILogExpression Content (int content)
    {
        if (content == 0) return this;
        if (log.ContentFilter?.Invoke(content) == false) return log.MuteExpression;

        row.Content = content;
        return this;
    }

    public ILogExpression DeferredLevel (LogLevel level)
    {
        // Unlike Level, this sets the level without muting the row or marking it a detail. For
        // non-detail rows, Write's MinLevel check decides later.
        row.Level = level;
        return this;
    }

    public ILogExpression Duration (TimeSpan span)
    {
        row.Duration = span;
        return this;
    }

    public ILogExpression Duration (Func<TimeSpan> span)
    {
        // A null delegate stores zero. A span started by StartSpan overwrites either Duration
        // value in Write.
        row.Duration = span?.Invoke() ?? TimeSpan.Zero;
        return this;
    }

    public ILogExpression Error (Exception e)
    {
        if (e == null)
            return this;

        // Forces the level to Error and appends each message of the InnerException chain. Example:
        // text "open failed", outer "A", inner "B" gives "open failed A B".
        row.Level = LogLevel.Error;
        row.Error = e;

        var collection = new List<string>();
        for (var ex = e; ex != null; ex = ex.InnerException)
            collection.Add(ex.Message?.Trim());

        var errorText = string.Join(" ", collection);
        row.Text = (row.Text + " " + errorText).Trim();

        return this;
    }

    public ILogExpression FlushAllDetailsWhen (bool condition)
    {
        detailsDumpRequested = condition;

        return this;
    }

    public ILogExpression If (bool condition)
    {
        if (!condition) return log.MuteExpression;

        var le = this;
        return le;
    }

    public ILogExpression If (Func<bool> match)
    {
        if (match == null || !match()) return log.MuteExpression;

        var le = this;
        return le;
    }

    public ILogExpression IsDetail (bool value)
    {
        row.IsDetail = value;
        return this;
    }

    public ILogExpression Key (string k)
    {
        row.Key = k;
        return this;
    }

    /// <summary>
    /// Example: with MinLevel Warning, DetailsQueueMinLevel Info and DetailsQueueSize 20, an Info
    /// row is marked a detail and a row below Info is muted. With DetailsQueueSize 0, both are
    /// muted.
    /// </summary>
    public ILogExpression Level (LogLevel level)
    {
        // less than minlevel?
        if (level < log.MinLevel)
        {
            // less than queue minlevel?
            if (level < log.DetailsQueueMinLevel || log.DetailsQueueSize <= 0)
                return log.MuteExpression;

            // Else: Set as details! Will go to details queue
            row.IsDetail = true;
        }

        row.Level = level;
        return this;
    }

    public ILogExpression Scope (int scope)
    {
        if (scope == 0) return this;
        if (log.ScopeFilter?.Invoke(scope) == false) return log.MuteExpression;

        row.Scope = scope;
        return this;
    }

    public ILogExpression Set (string key, object value)
    {
        row.Properties[key] = value;
        return this;
    }

    public ILogExpression Source (object source)
    {
        if (log.IsSourceDataEnabled)
            row.Source = source;
        return this;
    }

    public ILogExpression StartSpan ()
    {
        ticks = DateTime.UtcNow.Ticks;
        return this;
    }

    public ILogExpression Text (Func<string> msg)
    {
        var text = msg?.Invoke();
        row.Text = (row.Text + " " + text).Trim();
        return this;
    }

    public ILogExpression Text (string msg, params object[] p)
    {
        // Without arguments the message is used as is. With arguments it must be a valid format
        // string, or string.Format throws.
        var text = null == p || p.Length == 0
            ? msg
            : string.Format(msg, p);

        row.Text = (row.Text + " " + text).Trim();
        return this;
    }

    public void Write ()
    {
        if (null == log)
            return;

        // Detail rows skip the level, filter, duration and thread steps. The queue is first
        // resized to the Log's DetailsQueueSize, so a smaller size drops the oldest entries.
        if (row.IsDetail)
        {
            // go to detail storage. no filtering.
            logger.DetailsQueueLength = log.DetailsQueueSize;
            logger.AddToDetailedStorage(row, metaInfoTable);
            return;
        }

        if (row.Level < log.MinLevel)
            return;

        // Filters run in the order row, content, scope, category. The content, scope and category
        // filters get whatever the row holds, even when the chain never set those values.
        if (log.RowFilter?.Invoke(row) == false)
            return;

        if (log.ContentFilter?.Invoke(row.Content) == false)
            return;

        if (log.ScopeFilter?.Invoke(row.Scope) == false)
            return;

        if (log.CategoryFilter?.Invoke(row.Category) == false)
            return;

        // Duration
        if (ticks > 0)
        {
            var ticksOfNow = DateTime.UtcNow.Ticks;
            row.Duration = TimeSpan.FromTicks(ticksOfNow - ticks);
        }

        row.Thread = Thread.CurrentThread.ManagedThreadId;

        logger.Write(row, metaInfoTable);

        if (detailsDumpRequested)
            logger.WriteAllDetails();
    }

    private readonly ILog log;
    private readonly ILogger logger;
    private readonly IMetaInfoTable metaInfoTable;
    private readonly LogRow row;
    private bool detailsDumpRequested;
    private long ticks;
}

/*
 * Front end that turns a call site into a LogExpression for fluent building and passes finished
 * rows to the wrapped ILogger. Filters and level settings are stored here and read by each
 * expression as it is built and written. Each call site (method, file, line) gets a numeric id.
 * The first time a site is seen, a row announcing its id is written, if not muted, before the
 * caller's row is built, because the announcement runs inside the id lookup.
 */
using System;
using System.Runtime.CompilerServices;
using Lanrovel.Logging.Contracts;
using Lanrovel.Logging.Hierarchy;

namespace Lanrovel.Logging;

public class Log : ILog
{
    private readonly ILogger logger;
    private readonly IMetaInfoTable metaInfoTable;
    private readonly LogRowIdStorage rowIdStorage;

    /// <summary>
    /// Loglevel to write the CodeInfo-Line. Default: Info
    /// </summary>
    public LogLevel CodeInfoLogLevel { get; set; } = LogLevel.Info;

    public bool IsEnabled { get; set; } = true;

    public Log (ILogger logger)
    {
        this.logger = logger;
        metaInfoTable = new MetaInfoTable();
        rowIdStorage = new LogRowIdStorage(OnCodeInfoAdded);
    }

    public Predicate<int> CategoryFilter { get; set; }
    public Predicate<int> ContentFilter { get; set; }
    public LogLevel DetailsQueueMinLevel { get; set; }
    public int DetailsQueueSize { get; set; }

    public bool IsCodeInfoEnabled
    {
        get => rowIdStorage.Enabled;
        set => rowIdStorage.Enabled = value;
    }

    public bool IsSourceDataEnabled { get; set; }

    public LogLevel MinLevel { get; set; }

    public ILogExpression MuteExpression => Mute;

    public Predicate<LogRow> RowFilter { get; set; }
    public Predicate<int> ScopeFilter { get; set; }

    public ILogExpression Create ([CallerMemberName] string method = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
    {
        return CreateExpression(method, file, line);
    }

    public void Dispose ()
    {
        // The Log owns the logger, so disposing the Log disposes it.
        logger.Dispose();
    }

    public IMetaLogInfo RegisterSource (object source)
    {
        // A null source, or source data being disabled, yields a mute info.
        return IsSourceDataEnabled && source != null
            ? new MetaLogInfo(source, metaInfoTable)
            : new MetaLogInfoMute();
    }

    public void Write (LogLevel lvl, string text, int category = 0, int scope = 0, int content = 0,
        object source = null, string method = "", string file = "",
        int line = 0)
    {
        // Here method, file and line are plain optional parameters, not caller-info ones, so the
        // id reflects only what the caller passes.
        var row = CreateExpression(method, file, line);
        row.Level(lvl).Category(category).Scope(scope).Content(content).Text(text).Source(source).Write();
    }

    private ILogExpression CreateExpression (string method, string file, int line)
    {
        if (!IsEnabled) return Mute;
        // With code info off, the row carries id 0 and the empty CodeInfo, and no lookup happens.
        if (!rowIdStorage.Enabled) return new LogExpression(0, CodeInfo.Empty, this, logger, metaInfoTable);

        var ci = new CodeInfo(method, file, line);
        return new LogExpression(rowIdStorage.GetId(ci), ci, this, logger, metaInfoTable);
    }

    private void OnCodeInfoAdded (CodeInfo ci, int nr)
    {
        // Built with id 0 and the empty CodeInfo, so writing the announcement does not itself go
        // through id lookup. Its Level call can still mute it when CodeInfoLogLevel is below
        // MinLevel.
        var le = new LogExpression(0, CodeInfo.Empty, this, logger, metaInfoTable);
        le.Level(CodeInfoLogLevel)
            .Text(TextData.Log_MessageAssignedCodeId, nr, ci)
            .Set("_SOURCE_CODE_FILE", ci.CodeFile)
            .Set("_SOURCE_CODE_ID", nr)
            .Set("_SOURCE_CODE_LINE", ci.LineNumber)
            .Set("_SOURCE_CODE_METHOD", ci.MethodName)
            .Write();
    }

    // Statics
    private static readonly ILogExpression Mute = new LogExpressionMute();
}

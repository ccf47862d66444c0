/*
 * ILog that records nothing: Create returns a shared mute expression, RegisterSource returns a
 * shared mute info, and Write and Dispose do nothing. Its properties only store values, and none
 * of them changes what the methods do. Unlike Log, IsEnabled defaults to false here.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using Lanrovel.Logging.Contracts;
using Lanrovel.Logging.Hierarchy;

namespace Lanrovel.Logging;

public class NoLog : ILog
{
    /// <summary>
    /// Loglevel to write the CodeInfo-Line. Default: Info
    /// </summary>
    public LogLevel CodeInfoLogLevel { get; set; } = LogLevel.Info;

    public Predicate<int> CategoryFilter { get; set; }
    public Predicate<int> ContentFilter { get; set; }
    public LogLevel DetailsQueueMinLevel { get; set; }
    public int DetailsQueueSize { get; set; }
    public bool IsCodeInfoEnabled { get; set; }
    public bool IsEnabled { get; set; }
    public bool IsSourceDataEnabled { get; set; }
    public LogLevel MinLevel { get; set; }
    public ILogExpression MuteExpression => Mute;
    public Predicate<LogRow> RowFilter { get; set; }
    public Predicate<int> ScopeFilter { get; set; }

    /// <summary>
    /// There are no caller-info attributes here, and the arguments are ignored.
    /// </summary>
    public ILogExpression Create (string method = "", string file = "", int line = 0)
    {
        return Mute;
    }

    public void Dispose ()
    {
    }

    public IMetaLogInfo RegisterSource (object source)
    {
        return MetaMute;
    }

    public void Write (LogLevel lvl, string text, int category = 0, int scope = 0, int content = 0,
        object source = null, string method = "", string file = "", int line = 0)
    {
    }

    // Statics
    private static readonly IMetaLogInfo MetaMute = new MetaLogInfoMute();
    /// <summary>
    /// LogExpressionMute holds no state, so one instance serves every NoLog and every chain.
    /// </summary>
    private static readonly ILogExpression Mute = new LogExpressionMute();
}

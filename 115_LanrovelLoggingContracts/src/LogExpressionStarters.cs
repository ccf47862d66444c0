using System.Runtime.CompilerServices;

namespace Lanrovel.Logging.Contracts
{
    /// <summary>
    /// Starts a log expression of a level for a source, as the Ld2 server (515) writes its rows:
    /// log.Info(this).Text(...).Write().
    /// </summary>
    public static class LogExpressionStarters
    {
        public static ILogExpression Info(this ILog log, object source, [CallerMemberName] string method = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => log.Create(method, file, line).Level(LogLevel.Info).Source(source);

        public static ILogExpression Warning(this ILog log, object source, [CallerMemberName] string method = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => log.Create(method, file, line).Level(LogLevel.Warning).Source(source);
    }
}

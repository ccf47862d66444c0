/*
 * Three severities a LogEntry can carry, from Info up to Error.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    internal enum LogEntryType
    {
        Info,
        Warning,
        Error,
    }
}

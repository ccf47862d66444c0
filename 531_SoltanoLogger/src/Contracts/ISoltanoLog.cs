/*
 * Declares the logging contract used by the drivers and protocols. ISoltanoLog is the writing
 * side: level-gated accessors return a logger to call or null, and one method per level takes up
 * to thirteen loose values plus caller information. ISoltanoLogSvc is the service side, which
 * maintains the header list of a log file. Callers in this code pass their LogCat mask as one of
 * the loose values, which places the line in its categories.
 */
using System.Runtime.CompilerServices;

namespace Soltano.Logger.Contracts
{
    /// <summary>
    /// Writing side of the log. The R* loggers are null while their level is off, so callers
    /// write Log.RStd?.Std(...).
    /// </summary>
    public interface ISoltanoLog
    {
        bool OnReleased { get; }
        bool StdReleased { get; }
        bool NeopReleased { get; }

        /// <summary>
        /// Calls in this code gate the On, Error, Abort and Catch writes through ROn, Neop writes
        /// through RNeop and Std writes through RStd. The `?.` skips both the call and the building
        /// of its arguments when the level is off.
        /// </summary>
        ISoltanoLog ROn { get; }
        ISoltanoLog RStd { get; }
        ISoltanoLog RNeop { get; }
        ISoltanoLog RDbg { get; }
        ISoltanoLog RSync { get; }
        ISoltanoLog RData { get; }

        /// <summary>
        /// The thirteen object slots take text, values, error codes and the LogCat mask in any
        /// order. The last three parameters are filled by the compiler with the calling member,
        /// file and line, so callers leave them out. A fourteenth string argument would bind to
        /// method instead.
        /// </summary>
        void On(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0);

        void Std(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0);

        void Neop(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0);

        void Dbg(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0);

        void Abort(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0);

        void Error(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0);

        /// <summary>
        /// Used with the caught exception, or its ToString(), among the values, as in the
        /// configuration and network catch blocks.
        /// </summary>
        void Catch(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0);

        void Warn(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0);

        /// <summary>
        /// Records one step of a lock or event: the step, a name for the lock, and the object
        /// involved. The fourth value, by its name, carries a timeout, a result or an access count
        /// depending on the step. Step offers short aliases for waiting, holding and releasing.
        /// </summary>
        void Sync(SyncSteps syncStep, string name, object syncObj,
            object timeoutOrResultOrAccCnt = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0);
    }

    /// <summary>
    /// Service side of the log: the header lists written at the top of each log file.
    /// </summary>
    public interface ISoltanoLogSvc
    {
        /// <summary>
        /// The driver base calls this with "add", the component name and the logger version string
        /// to list a binary in the header.
        /// </summary>
        void LogHeaderBinaryList(string cmd, string component, string binaryDescription = "");
    }
}

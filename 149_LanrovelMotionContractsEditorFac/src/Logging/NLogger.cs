/*
 * Implements ILogger as a subclass of NLog's Logger. Each overload converts the level, builds a
 * LogEventInfo under this logger's Name and logs it, passing typeof(NLogger) as the wrapper type.
 * GetInstance asks NLog's LogManager for a logger created as an NLogger.
 */
using System;
using System.Reflection;

using NLog;

namespace Lanrovel.Motion.Contracts.EditorFacade.Logging {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public class NLogger : Logger, ILogger {
        public void Log(LogLevel level, IFormatProvider formatProvider, object value)
            => base.Log(typeof(NLogger), LogEventInfo.Create(Convert(level), Name, formatProvider, value));

        /// <summary>
        /// Like the other overloads, this passes the wrapper type so call-site data skips this
        /// class.
        /// </summary>
        public void Log(LogLevel level, object value)
            => base.Log(typeof(NLogger), LogEventInfo.Create(Convert(level), Name, (IFormatProvider)null, value));

        public void Log(LogLevel level, IFormatProvider formatProvider, string message)
            => base.Log(typeof(NLogger), LogEventInfo.Create(Convert(level), Name, formatProvider, (object)message));

        public void Log(LogLevel level, string message)
            => base.Log(typeof(NLogger), LogEventInfo.Create(Convert(level), Name, (IFormatProvider)null, (object)message));

        public void Log(LogLevel level, IFormatProvider formatProvider, string message, params object[] args)
            => base.Log(typeof(NLogger), LogEventInfo.Create(Convert(level), Name, formatProvider, message, args));

        public void Log(LogLevel level, string message, params object[] args)
            => base.Log(typeof(NLogger), LogEventInfo.Create(Convert(level), Name, (IFormatProvider)null, message, args));

        public void LogException(LogLevel level, string message, Exception exception)
            => base.Log(typeof(NLogger), LogEventInfo.Create(Convert(level), Name, message, exception));

        private static NLog.LogLevel Convert(LogLevel level) {
            // Maps by ordinal, so Warn (3) becomes NLog's Warn. FromOrdinal rejects values outside
            // 0 to 6, so an arbitrary int cast to LogLevel fails here.
            return NLog.LogLevel.FromOrdinal((int)level);
        }

        public static NLogger GetInstance() {
            // The cast holds because the logger type passed to LogManager is NLogger itself.
            return (NLogger)LogManager.GetCurrentClassLogger(typeof(NLogger));
        }
    }
}

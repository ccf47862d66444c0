using System;

using LogLevel = Lanrovel.Motion.Contracts.EditorFacade.Logging.LogLevel;

namespace Lanrovel.Motion.Implementations.View.HelperClasses
{
    /// <summary>
    /// Adapts the editor's ILogger onto NLog by deriving from NLog.Logger. Every overload routes
    /// through the base Log method under this logger's Name.
    /// </summary>
    internal class NLogger : NLog.Logger, Lanrovel.Motion.Contracts.EditorFacade.Logging.ILogger
    {
        #region Methods
        #region Public methods
        #region Interface
        /// <summary>
        /// Logs a message to the configured devices.
        /// </summary>
        /// <param name="level">The LogLevel of the message.</param>
        /// <param name="formatProvider">The International Culture to be used for formatting.</param>
        /// <param name="value">The value.</param>
        public void Log(LogLevel level, IFormatProvider formatProvider, object value)
        {
            // Passing typeof(NLogger) as the wrapper type lets NLog skip this adapter's stack
            // frames, so call-site layouts report the editor code that called Log.
            base.Log(typeof(NLogger), NLog.LogEventInfo.Create(Convert(level), Name, formatProvider, value));
        }

        /// <summary>
        /// Logs a message to the configured devices.
        /// </summary>
        /// <param name="level">The LogLevel of the message.</param>
        /// <param name="value">The value.</param>
        public void Log(LogLevel level, object value)
        {
            base.Log(typeof(NLogger), NLog.LogEventInfo.Create(Convert(level), Name, null, value));
        }

        /// <summary>
        /// Logs a message to the configured devices.
        /// </summary>
        /// <param name="level">The LogLevel of the message.</param>
        /// <param name="formatProvider">The International Culture to be used for formatting.</param>
        /// <param name="message">The message.</param>
        public void Log(LogLevel level, IFormatProvider formatProvider, string message)
        {
            base.Log(typeof(NLogger), NLog.LogEventInfo.Create(Convert(level), Name, formatProvider, message));
        }

        /// <summary>
        /// Logs a message to the configured devices.
        /// </summary>
        /// <param name="level">The LogLevel of the message.</param>
        /// <param name="message">The message.</param>
        public void Log(LogLevel level, string message)
        {
            // A null format provider leaves the formatting culture to NLog's default.
            base.Log(typeof(NLogger), NLog.LogEventInfo.Create(Convert(level), Name, null, message));
        }

        /// <summary>
        /// Logs a message to the configured devices.
        /// </summary>
        /// <param name="level">The LogLevel of the message.</param>
        /// <param name="formatProvider">The International Culture to be used for formatting.</param>
        /// <param name="message">The message.</param>
        /// <param name="args">Parameters that are to be included in the message.</param>
        public void Log(LogLevel level, IFormatProvider formatProvider, string message, params object[] args)
        {
            base.Log(typeof(NLogger), NLog.LogEventInfo.Create(Convert(level), Name, formatProvider, message, args));
        }

        /// <summary>
        /// Logs a message to the configured devices.
        /// </summary>
        /// <param name="level">The LogLevel of the message.</param>
        /// <param name="message">The message.</param>
        /// <param name="args">Parameters that are to be included in the message.</param>
        public void Log(LogLevel level, string message, params object[] args)
        {
            // The message is a format string over args. For example, "{0} of {1}" with 2 and 5
            // gives "2 of 5".
            base.Log(typeof(NLogger), NLog.LogEventInfo.Create(Convert(level), Name, null, message, args));
        }

        /// <summary>
        /// Logs a message to the configured devices.
        /// </summary>
        /// <param name="level">The LogLevel of the message.</param>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception to be logged.</param>
        public void LogException(LogLevel level, string message, Exception exception)
        {
            // The exception is attached to the event rather than formatted into the message text,
            // so exception layouts can render it.
            base.Log(typeof(NLogger), NLog.LogEventInfo.Create(Convert(level), Name, message, exception));
        }
        #endregion
        #endregion
        #region Private methods
        /// <summary>
        /// Maps by number only. Each editor LogLevel value must equal the NLog ordinal of the same
        /// level, from Trace 0 up to Off 6. Any other number makes FromOrdinal throw.
        /// </summary>
        private static NLog.LogLevel Convert(LogLevel level)
        {
            return NLog.LogLevel.FromOrdinal((int)level);
        }
        #endregion
        #endregion
    }
}

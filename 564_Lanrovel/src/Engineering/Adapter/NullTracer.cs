namespace Lanrovel.Engineering.Adapter
{
    using System;

    /// <summary>   
    /// Implements an empty tracer, which does nothing
    /// </summary>
    internal class NullTracer : ILogger
    {
        /// <summary>
        /// Gets a value indicating whether debug tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if trace message has to be written; otherwise <c>false</c>.</returns>
        public bool IsDebugEnabled
        {
            // Every level reports disabled, so callers that check first skip building the message
            // text.
            get
            {
                bool isEnabled = false;
                return isEnabled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether information tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if trace message has to be written; otherwise <c>false</c>.</returns>
        public bool IsInfoEnabled
        {
            get
            {
                bool isEnabled = false;
                return isEnabled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether warning tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if trace message has to be written; otherwise <c>false</c>.</returns>
        public bool IsWarnEnabled
        {
            get
            {
                bool isEnabled = false;
                return isEnabled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether error tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if trace message has to be written; otherwise <c>false</c>.</returns>
        public bool IsErrorEnabled
        {
            get
            {
                bool isEnabled = false;
                return isEnabled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether fatal tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if trace message has to be written; otherwise <c>false</c>.</returns>
        public bool IsFatalEnabled
        {
            get
            {
                bool isEnabled = false;
                return isEnabled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether tracing with a specific switch is enabled.
        /// </summary>
        /// <param name="switchName">Name of the switch which should be checked.</param>
        /// <returns>
        /// Set <c>true</c> if trace message has to be written; otherwise <c>false</c>.
        /// </returns>
        public bool IsSwitchEnabled(string switchName)
        {
            // Every switch reports disabled, whatever name is passed, including null.
            bool isEnabled = false;
            return isEnabled;
        }

        /// <summary>
        /// Traces the specified message on debug level.
        /// </summary>
        /// <param name="message">The message which should be traced.</param>
        public void Debug(string message)
        {
        }

        /// <summary>
        /// Traces the specified message on info level.
        /// </summary>
        /// <param name="message">The message which should be traced.</param>
        public void Info(string message)
        {
        }

        /// <summary>
        /// Traces the specified message on warn level.
        /// </summary>
        /// <param name="message">The message which should be traced.</param>
        public void Warn(string message)
        {
        }

        /// <summary>
        /// Traces the specified message on error level.
        /// </summary>
        /// <param name="message">The message which should be traced.</param>
        public void Error(string message)
        {
        }

        /// <summary>
        /// Traces the specified message on fatal level.
        /// </summary>
        /// <param name="message">The message which should be traced.</param>
        public void Fatal(string message)
        {
        }

        /// <summary>
        /// Traces the specified message with arguments on debug level.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void Debug(string format, params object[] args)
        {
        }

        /// <summary>
        /// Traces the specified message with arguments on info level.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void Info(string format, params object[] args)
        {
        }

        /// <summary>
        /// Traces the specified message with arguments on warn level.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void Warn(string format, params object[] args)
        {
        }

        /// <summary>
        /// Traces the specified message with arguments on error level.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void Error(string format, params object[] args)
        {
        }

        /// <summary>
        /// Traces the specified message with arguments on fatal level.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void Fatal(string format, params object[] args)
        {
        }

        /// <summary>
        /// Traces the stack of an exception.
        /// </summary>
        /// <param name="instance">An exception</param>
        [CLSCompliant(false)]
        public void Exception(System.Exception instance)
        {
        }

        /// <summary>
        /// Traces an exception with a specific message.
        /// </summary>
        /// <param name="message">A message describing the context of the exception. Will be traced.</param>
        /// <param name="instance">The exception to trace.</param>
        [CLSCompliant(false)]
        public void Exception(string message, System.Exception instance)
        {
        }

        /// <summary>
        /// Enter methods the specified args.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void EnterMethod(params object[] args)
        {
        }

        /// <summary>
        /// Leave method. Trace valid return values automatically if not specified.
        /// </summary>
        /// <param name="returnValues">The return values.</param>
        public void LeaveMethod(params object[] returnValues)
        {
        }

        /// <summary>
        /// Enterservices the specified args.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void EnterService(params object[] args)
        {
        }

        /// <summary>
        /// Leaveservices the specified return values.
        /// </summary>
        /// <param name="returnValues">The return values.</param>
        public void LeaveService(params object[] returnValues)
        {
        }

        /// <summary>
        /// Writes the specified message with arguments into the trace if the switch was enabled or ignores it.
        /// </summary>
        /// <param name="switchName">Name of the switch.</param>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void WriteIf(string switchName, string format, params object[] args)
        {
        }
    }
}

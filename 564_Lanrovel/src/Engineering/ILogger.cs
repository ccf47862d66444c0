using System;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Specifies the tracing of a component.
    /// </summary>
    internal interface ILogger
    {
        /// <summary>
        /// Gets a value indicating whether debug output is enabled.
        /// </summary>
        bool IsDebugEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether info output is enabled.
        /// </summary>
        bool IsInfoEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether warning output is enabled.
        /// </summary>
        bool IsWarnEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether error output is enabled.
        /// </summary>
        bool IsErrorEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether fatal output is enabled.
        /// </summary>
        bool IsFatalEnabled { get; }

        /// <summary>
        /// Determines whether the specified switch is enabled.
        /// </summary>
        /// <param name="switchName">Name of the switch.</param>
        bool IsSwitchEnabled(string switchName);

        /// <summary>
        /// Writes a debug message.
        /// </summary>
        /// <param name="message">The message.</param>
        void Debug(string message);

        /// <summary>
        /// Writes an info message.
        /// </summary>
        /// <param name="message">The message.</param>
        void Info(string message);

        /// <summary>
        /// Writes a warning message.
        /// </summary>
        /// <param name="message">The message.</param>
        void Warn(string message);

        /// <summary>
        /// Writes an error message.
        /// </summary>
        /// <param name="message">The message.</param>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
        void Error(string message);

        /// <summary>
        /// Writes a fatal message.
        /// </summary>
        /// <param name="message">The message.</param>
        void Fatal(string message);

        /// <summary>
        /// Writes a formatted debug message.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        void Debug(string format, params object[] args);

        /// <summary>
        /// Writes a formatted info message.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        void Info(string format, params object[] args);

        /// <summary>
        /// Writes a formatted warning message.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        void Warn(string format, params object[] args);

        /// <summary>
        /// Writes a formatted error message.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
        void Error(string format, params object[] args);

        /// <summary>
        /// Writes a formatted fatal message.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        void Fatal(string format, params object[] args);

        /// <summary>
        /// Writes the specified exception.
        /// </summary>
        /// <param name="instance">The exception.</param>
        void Exception(Exception instance);

        /// <summary>
        /// Writes the specified exception with a message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="instance">The exception.</param>
        void Exception(string message, Exception instance);

        /// <summary>
        /// Traces the entry of a method.
        /// </summary>
        /// <param name="args">The arguments.</param>
        void EnterMethod(params object[] args);

        /// <summary>
        /// Traces the exit of a method.
        /// </summary>
        /// <param name="returnValues">The return values.</param>
        void LeaveMethod(params object[] returnValues);

        /// <summary>
        /// Traces the entry of a service.
        /// </summary>
        /// <param name="args">The arguments.</param>
        void EnterService(params object[] args);

        /// <summary>
        /// Traces the exit of a service.
        /// </summary>
        /// <param name="returnValues">The return values.</param>
        void LeaveService(params object[] returnValues);

        /// <summary>
        /// Writes a formatted message if the specified switch is enabled.
        /// </summary>
        /// <param name="switchName">Name of the switch.</param>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        void WriteIf(string switchName, string format, params object[] args);
    }
}

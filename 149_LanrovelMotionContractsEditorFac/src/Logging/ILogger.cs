/*
 * Logging abstraction with overloads per level for a value, a plain message or a format string
 * with arguments, each with or without an IFormatProvider, plus LogException. NLogger implements
 * it on NLog.
 */
using System;
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade.Logging {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface ILogger {
        void Log(LogLevel level, IFormatProvider formatProvider, object value);

        void Log(LogLevel level, object value);

        void Log(LogLevel level, IFormatProvider formatProvider, string message);

        void Log(LogLevel level, string message);

        void Log(LogLevel level, IFormatProvider formatProvider, string message, params object[] args);

        void Log(LogLevel level, string message, params object[] args);

        void LogException(LogLevel level, string message, Exception exception);
    }
}

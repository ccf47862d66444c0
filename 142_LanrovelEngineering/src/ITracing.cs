using System;

namespace Lanrovel.Engineering
{
  /// <summary>
  /// Trace interface.
  /// </summary>
  public interface ITracing
  {
    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether 'debug' logging is enabled.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If tracing is disabled then evaluation and creation of log messages will be skipped
    /// which improves performance.
    /// </para>
    /// </remarks>
    bool IsDebugEnabled { get; }

    /// <summary>
    /// Gets or sets a value indicating whether 'info' logging is enabled.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If tracing is disabled then evaluation and creation of log messages will be skipped
    /// which improves performance.
    /// </para>
    /// </remarks>
    bool IsInfoEnabled { get; }

    /// <summary>
    /// Gets or sets a value indicating whether 'warning' logging is enabled.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If tracing is disabled then evaluation and creation of log messages will be skipped
    /// which improves performance.
    /// </para>
    /// </remarks>
    bool IsWarnEnabled { get; }

    /// <summary>
    /// Gets or sets a value indicating whether 'error' logging is enabled.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If tracing is disabled then evaluation and creation of log messages will be skipped
    /// which improves performance.
    /// </para>
    /// </remarks>
    bool IsErrorEnabled { get; }

    /// <summary>
    /// Gets or sets a value indicating whether 'fatal' logging is enabled.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If tracing is disabled then evaluation and creation of log messages will be skipped
    /// which improves performance.
    /// </para>
    /// </remarks>
    bool IsFatalEnabled { get; }

    #endregion

    #region Methods

    /// <summary>
    /// Gets or sets a value indicating whether the switch is enabled or disabled
    /// </summary>
    bool IsSwitchEnabled(string switchName);

    #endregion

    #region Write Methods

    void Debug(string message);

    void Info(string message);

    void Warn(string message);

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    void Error(string message);

    void Fatal(string message);

    void Debug(string format, params object[] args);

    void Info(string format, params object[] args);

    void Warn(string format, params object[] args);

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    void Error(string format, params object[] args);

    void Fatal(string format, params object[] args);

    /// <summary>
    /// Exception overloads are not tied to a level flag in either implementation shown here.
    /// </summary>
    void Exception(Exception instance);

    void Exception(string message, Exception instance);

    /// <summary>
    /// Implementations find the traced method from the call stack, so this has to be called
    /// directly from inside that method.
    /// </summary>
    void EnterMethod(params object[] args);

    void LeaveMethod(params object[] returnValues);

    void EnterService(params object[] args);

    void LeaveService(params object[] returnValues);

    /// <summary>
    /// Writes only when the named switch is enabled.
    /// </summary>
    void WriteIf(string switchName, string format, params object[] args);

    #endregion
  }
}

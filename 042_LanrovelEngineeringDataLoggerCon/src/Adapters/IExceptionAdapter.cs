namespace Lanrovel.Engineering.DataLogger.Contracts.Adapters
{
    using System;
    using Lanrovel.Engineering.DataLogger.Contracts.Session;

    /// <summary>
    /// IExceptionAdapter.
    /// </summary>
    public interface IExceptionAdapter : IAdapter
    {
        /// <summary>
        /// Show the Datalogger error.
        /// </summary>
        /// <param name="text">text</param>
        void ShowDataLoggerError(string text);

        /// <summary>
        /// Show the Datalogger error.
        /// </summary>
        /// <param name="text">text</param>
        /// <param name="exception">exception</param>
        void ShowDataLoggerError(string text, Exception exception);

        /// <summary>
        /// Shows the datalogger error.
        /// </summary>
        /// <param name="text">text</param>
        /// <param name="list">list</param>
        void ShowDataLoggerError(string text, params object[] list);

        /// <summary>
        /// Shows the datalogger error.
        /// </summary>
        /// <param name="text">text</param>
        /// <param name="exception">exception</param>
        /// <param name="list">list</param>
        void ShowDataLoggerError(string text, Exception exception, params object[] list);
    }
}

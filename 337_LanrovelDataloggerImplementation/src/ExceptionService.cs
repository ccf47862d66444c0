using System;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Services;

namespace Lanrovel.Datalogger.Implementation.Services
{
    /// <summary>
    /// ExceptionService
    /// </summary>
    public class ExceptionService : SystemService, IExceptionService
    {
        #region Public Functions
        /// <summary>
        /// This function will display the ReleaseException
        /// </summary>
        /// <param name="text">text value</param>
        public void ShowDataLoggerError(string text)
        {
            // All overloads forward to the exception adapter unchanged, so how the error is
            // displayed is decided only by the adapter.
            Session.GetAdapter<IExceptionAdapter>().ShowDataLoggerError(text);
        }

        /// <summary>
        /// This function will display the ReleaseException
        /// </summary>
        /// <param name="text">text value</param>
        /// <param name="exception">exception with stack trace</param>
        public void ShowDataLoggerError(string text, Exception exception)
        {
            Session.GetAdapter<IExceptionAdapter>().ShowDataLoggerError(text, exception);
        }

        /// <summary>
        /// This function will display the ReleaseException
        /// </summary>
        /// <param name="text">text value</param>
        /// <param name="list">list of object</param>
        public void ShowDataLoggerError(string text, params object[] list)
        {
            // The list is passed on as the array, not expanded into separate arguments.
            Session.GetAdapter<IExceptionAdapter>().ShowDataLoggerError(text, list);
        }

        /// <summary>
        /// This function will display the ReleaseException
        /// </summary>
        /// <param name="text">text value</param>
        /// <param name="exception">exception with stacktrace</param>
        /// <param name="list">list of object</param>
        public void ShowDataLoggerError(string text, Exception exception, params object[] list)
        {
            // With both an exception and a list, the exception is given before the params array,
            // so the overloads do not clash.
            Session.GetAdapter<IExceptionAdapter>().ShowDataLoggerError(text, exception, list);
        }
        #endregion Public Functions
    }
}

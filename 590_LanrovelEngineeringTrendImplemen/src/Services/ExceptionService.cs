/*
 * Shows data logger error messages by passing each call, with its text, exception and format
 * arguments, unchanged to the IExceptionAdapter taken from the session at call time.
 */
using System;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Services;

namespace Lanrovel.Engineering.Trend.Implementation.Services
{
    public class ExceptionService : SystemService, IExceptionService
    {
        public void ShowDataLoggerError(string text)
        {
            Session.GetAdapter<IExceptionAdapter>().ShowDataLoggerError(text);
        }

        public void ShowDataLoggerError(string text, Exception exception)
        {
            Session.GetAdapter<IExceptionAdapter>().ShowDataLoggerError(text, exception);
        }

        /// <summary>
        /// A caller passing one Exception as the second argument gets the Exception overload, not
        /// this params one.
        /// </summary>
        public void ShowDataLoggerError(string text, params object[] list)
        {
            Session.GetAdapter<IExceptionAdapter>().ShowDataLoggerError(text, list);
        }

        public void ShowDataLoggerError(string text, Exception exception, params object[] list)
        {
            Session.GetAdapter<IExceptionAdapter>().ShowDataLoggerError(text, exception, list);
        }
    }
}

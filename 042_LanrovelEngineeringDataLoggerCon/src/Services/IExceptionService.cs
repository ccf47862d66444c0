/*
 * Shows data logger errors through four overloads that combine text with an optional exception and
 * optional params arguments.
 */
using System;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Services
{
    public interface IExceptionService : ISystemService
    {
        void ShowDataLoggerError(string text);
        void ShowDataLoggerError(string text, Exception exception);
        /// <summary>
        /// A call with text and a single Exception binds to the Exception overload, because it fits
        /// without expanding params.
        /// </summary>
        void ShowDataLoggerError(string text, params object[] list);
        void ShowDataLoggerError(string text, Exception exception, params object[] list);
    }
}

/*
 * Shows data logger errors as modal message boxes titled with Strings.Error. The overloads that
 * take an exception append a space and its Message to the text, and no overload uses the params
 * list.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
namespace Lanrovel.Datalogger.Implementations.Adapters
{
    internal class ExceptionAdapter : Adapter, IExceptionAdapter
    {
        #region IExceptionAdapter

        public void ShowDataLoggerError(string text, Exception exc, params object[] list)
        {
            // exc must not be null, because its Message is read directly.
            MessageBox.Show(text + " " + exc.Message, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowDataLoggerError(string text, params object[] list)
        {
            MessageBox.Show(text, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowDataLoggerError(string text, Exception exc)
        {
            MessageBox.Show(text + " " + exc.Message, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowDataLoggerError(string text)
        {
            MessageBox.Show(text, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion
    }
}

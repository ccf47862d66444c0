/*
 * Shows datalogger errors to the user as modal message boxes with an error icon, an OK button and
 * the Strings.Error caption. The overloads that take an exception append a space and exc.Message
 * to the text, so exc must be non-null.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Datalogger.Implementations.Adapters;

namespace Lanrovel.Engineering.Trend.Implementations.Adapters
{
  public class ExceptionAdapter : Adapter, IExceptionAdapter
  {
    #region Methods
    public void ShowDataLoggerError(string text, Exception exc, params object[] list)
    {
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

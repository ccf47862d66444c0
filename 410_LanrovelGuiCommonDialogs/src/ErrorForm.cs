// Written for the build: the error message of the device pages (the 9400 logbook window, 006), declared by no part.
using System;
using System.Windows.Forms;

namespace Lanrovel.Gui.Common.Dialogs
{
    /// <summary>Tells the user that an operation failed: the text, and below it the error where one is given.</summary>
    public static class ErrorForm
    {
        public static void Show(IWin32Window owner, string text, object error)
        {
            string message = error == null ? text : text + Environment.NewLine + Environment.NewLine + error;
            MessageBox.Show(owner, message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

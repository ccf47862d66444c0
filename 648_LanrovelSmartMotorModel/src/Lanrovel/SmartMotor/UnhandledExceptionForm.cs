/*
 * A plain modal dialog: the caller fills it through Initialize before showing it, and its only
 * button closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.SmartMotor.Properties;

namespace Lanrovel.SmartMotor
{
    /// <summary>
    /// Shows an exception the program did not handle and the file its details were written to.
    /// </summary>
    public class UnhandledExceptionForm : Form
    {
        private readonly TextBox details = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

        public UnhandledExceptionForm()
        {
            Text = Resources.LanrovelSmartMotor;
            Size = new Size(600, 400);
            // Because the button carries DialogResult.OK, clicking it closes a modal dialog
            // without a click handler; AcceptButton lets Enter do the same.
            Button close = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(details);
            Controls.Add(close);
            AcceptButton = close;
        }

        public void Initialize(Exception exception, string filename)
        {
            // Only the exception's type and message are shown, not its stack trace or inner
            // exceptions; the file name follows after a blank line.
            details.Text = exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + Environment.NewLine + filename;
        }
    }
}

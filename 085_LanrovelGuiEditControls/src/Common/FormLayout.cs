using System.Windows.Forms;

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// The layout the dialogs share.
    /// </summary>
    public static class FormLayout
    {
        /// <summary>
        /// Makes the form a fixed dialog centred on its parent with OK and Cancel at its bottom
        /// right, and returns the OK button. OK only is the accept button: what it does is the
        /// form's Click handler; Cancel closes the dialog.
        /// </summary>
        public static Button InitializeOkCancelDialog(Form form)
        {
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;

            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            var buttonOk = new Button { Text = "OK", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            buttonCancel.Location = new System.Drawing.Point(form.ClientSize.Width - buttonCancel.Width - 12, form.ClientSize.Height - buttonCancel.Height - 12);
            buttonOk.Location = new System.Drawing.Point(buttonCancel.Left - buttonOk.Width - 6, buttonCancel.Top);
            form.Controls.Add(buttonOk);
            form.Controls.Add(buttonCancel);
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;
            return buttonOk;
        }

        /// <summary>
        /// Makes the form a window of the program (the 9400 logbook window, 006): sizable, centred on its parent and
        /// without a taskbar entry.
        /// </summary>
        public static void InitializeCommonWindow(Form form)
        {
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.FormBorderStyle = FormBorderStyle.Sizable;
        }

        /// <summary>
        /// Makes the form a dialog centred on its parent, without minimise and maximise boxes and
        /// taskbar entry; fixed unless <paramref name="sizable"/>.
        /// </summary>
        public static void InitializeCommonDialog(Form form, bool sizable)
        {
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.FormBorderStyle = sizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
        }

        /// <summary>
        /// Makes the form a common dialog (see <see cref="InitializeCommonDialog"/>) with one Close button
        /// at its bottom right that closes it, and returns the button.
        /// </summary>
        public static Button InitializeCloseDialog(Form form, bool sizable = false)
        {
            InitializeCommonDialog(form, sizable);
            var buttonClose = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            buttonClose.Location = new System.Drawing.Point(form.ClientSize.Width - buttonClose.Width - 12, form.ClientSize.Height - buttonClose.Height - 12);
            form.Controls.Add(buttonClose);
            form.CancelButton = buttonClose;
            return buttonClose;
        }
    }
}

using System.Windows.Forms;
using Lanrovel.Datalogger.Core;

namespace Lanrovel.Engineering.Trend.Dialogs
{
    /// <summary>
    /// Asks whether the active data set goes to the clipboard as text or as a picture; the choice
    /// of the last dialog closed with OK is kept for the caller.
    /// </summary>
    public class CopyToClipboardDialog : Form
    {
        private readonly RadioButton textOption = new RadioButton { Text = Strings.ClipboardText, Checked = true, Dock = DockStyle.Top };
        private readonly RadioButton graphicOption = new RadioButton { Text = Strings.ClipboardGraphic, Dock = DockStyle.Top };

        public CopyToClipboardDialog()
        {
            this.Text = Strings.ClipboardCurveData;
            this.ClientSize = new System.Drawing.Size(260, 110);
            this.StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = Strings.ButtonTextOk, DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = Strings.ButtonTextCancel, DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            this.Controls.Add(this.graphicOption);
            this.Controls.Add(this.textOption);
            this.Controls.Add(buttons);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
        }

        public static bool IsTextSelected { get; private set; }

        public static bool IsGraphicSelected { get; private set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                IsTextSelected = this.textOption.Checked;
                IsGraphicSelected = this.graphicOption.Checked;
            }

            base.OnFormClosing(e);
        }
    }
}

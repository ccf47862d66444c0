using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// Tells the user why an action cannot be done: the message set with <see cref="SetMessage"/>
    /// beside an error symbol, closed with OK.
    /// </summary>
    public class AbortMessageForm : Form
    {
        private readonly Label messageLabel = new Label { Dock = DockStyle.Fill, Padding = new Padding(8) };

        public AbortMessageForm()
        {
            FormLayout.InitializeCommonDialog(this, false);
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var icon = new PictureBox { Image = SystemIcons.Error.ToBitmap(), SizeMode = PictureBoxSizeMode.CenterImage, Dock = DockStyle.Left, Width = 48 };
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(icon);
            this.Controls.Add(okButton);
            this.AcceptButton = okButton;
            this.CancelButton = okButton;
            this.ClientSize = new Size(420, 160);
        }

        public void SetMessage(string message)
        {
            this.messageLabel.Text = message;
        }
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// Warns that the selected motor is not supported in the device's current control mode and
    /// asks whether to use it anyway: Yes keeps the motor, No goes back to the selection.
    /// </summary>
    public class WarningUnsupportedMotorForm : Form
    {
        public WarningUnsupportedMotorForm()
        {
            FormLayout.InitializeCommonDialog(this, false);
            var message = new Label
            {
                Text = "The selected motor is not supported in the current control mode. Use it anyway?",
                Dock = DockStyle.Fill,
                Padding = new Padding(8)
            };
            var icon = new PictureBox { Image = SystemIcons.Warning.ToBitmap(), SizeMode = PictureBoxSizeMode.CenterImage, Dock = DockStyle.Left, Width = 48 };
            var yesButton = new Button { Text = "Yes", DialogResult = DialogResult.Yes, Dock = DockStyle.Right };
            var noButton = new Button { Text = "No", DialogResult = DialogResult.No, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(yesButton);
            buttons.Controls.Add(noButton);
            this.Controls.Add(message);
            this.Controls.Add(icon);
            this.Controls.Add(buttons);
            this.AcceptButton = yesButton;
            this.CancelButton = noButton;
            this.ClientSize = new Size(420, 140);
        }
    }
}

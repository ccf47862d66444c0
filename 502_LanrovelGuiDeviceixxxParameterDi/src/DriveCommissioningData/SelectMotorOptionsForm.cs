using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.DriveCommissioningData.Gui
{
    /// <summary>
    /// Asks how the motor of a device whose drive commissioning data could be imported is to be
    /// set: OK goes on with the motor selection, Cancel stops it. Importing a drive commissioning
    /// data file is in no part.
    /// </summary>
    public class SelectMotorOptionsForm : Form
    {
        public SelectMotorOptionsForm()
        {
            var message = new Label { Text = "Select the motor from the motor catalog.", Dock = DockStyle.Fill, Padding = new Padding(8) };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(okButton);
            buttons.Controls.Add(cancelButton);
            this.Controls.Add(message);
            this.Controls.Add(buttons);
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(360, 120);
        }

        /// <summary>The ways on from the choice: stop, or go on with the motor selection.</summary>
        public enum Options
        {
            cancel,
            drivecommissioningdata
        }
    }
}

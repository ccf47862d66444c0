/*
 * Builds a two-PIN dialog in code. Every edit in either box re-runs Validate, which parses both
 * entries with the shared PinEntry rule and requires them to differ. Validate then publishes the
 * outcome in Pin1, Pin2 and the OK button's Enabled state. A caller that gets DialogResult.OK
 * reads the pair stored by the last check, which is the check that enabled OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.GuiToolbox
{
    /// <summary>
    /// Asks for both write access PINs of a device at once. OK is enabled only while both are
    /// numbers from 1 to 32767 and differ from each other; they are then in <see cref="Pin1"/>
    /// and <see cref="Pin2"/>.
    /// </summary>
    public class Pin1And2DefinitionForm : Form
    {
        private readonly TextBox pin1Box = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Top };
        private readonly TextBox pin2Box = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Top };
        private readonly Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Enabled = false };

        public Pin1And2DefinitionForm()
        {
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(this.okButton);
            buttons.Controls.Add(cancelButton);
            this.Controls.Add(buttons);
            this.Controls.Add(this.pin2Box);
            this.Controls.Add(new Label { Text = "PIN 2", Dock = DockStyle.Top, AutoSize = true });
            this.Controls.Add(this.pin1Box);
            this.Controls.Add(new Label { Text = "PIN 1", Dock = DockStyle.Top, AutoSize = true });
            // Enter goes to OK and Esc to Cancel.
            this.AcceptButton = this.okButton;
            this.CancelButton = cancelButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(260, 120);
            this.pin1Box.TextChanged += (sender, e) => this.Validate();
            this.pin2Box.TextChanged += (sender, e) => this.Validate();
        }

        public short Pin1 { get; private set; }

        public short Pin2 { get; private set; }

        /// <summary>
        /// Hides Form.Validate with the PIN check. The non-short-circuit &amp; runs both TryParse
        /// calls, so pin2 is assigned before the comparison. Example: "12" and "12" both parse but
        /// are equal, so OK stays off and both pins read 0; "12" and "13" enable OK.
        /// </summary>
        private new void Validate()
        {
            short pin1;
            short pin2;
            bool valid = PinEntry.TryParse(this.pin1Box.Text, out pin1) & PinEntry.TryParse(this.pin2Box.Text, out pin2) && pin1 != pin2;
            this.Pin1 = valid ? pin1 : (short)0;
            this.Pin2 = valid ? pin2 : (short)0;
            this.okButton.Enabled = valid;
        }
    }
}

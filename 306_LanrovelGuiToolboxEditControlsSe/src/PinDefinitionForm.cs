/*
 * Builds a single-PIN dialog in code and holds the number rule that both PIN dialogs share.
 * Initialize records which PIN is asked for and labels the entry box. Each edit of either box
 * re-runs Validate, which sets Pin and enables OK only when the first entry passes
 * PinEntry.TryParse and the second entry repeats it exactly.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Lanrovel.GuiToolbox
{
    /// <summary>
    /// Asks for one write access PIN of a device, typed twice. OK is enabled only while both
    /// entries are the same number from 1 to 32767 (0 stands for "no PIN" on the device); the
    /// number is then in <see cref="Pin"/>.
    /// </summary>
    public class PinDefinitionForm : Form
    {
        private readonly TextBox pinBox = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Top };
        private readonly TextBox repeatBox = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Top };
        private readonly Label pinLabel = new Label { Dock = DockStyle.Top, AutoSize = true };
        private readonly Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Enabled = false };

        public enum PinSelection
        {
            Pin1,
            Pin2
        }

        public PinDefinitionForm()
        {
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(this.okButton);
            buttons.Controls.Add(cancelButton);
            this.Controls.Add(buttons);
            this.Controls.Add(this.repeatBox);
            this.Controls.Add(this.pinBox);
            this.Controls.Add(this.pinLabel);
            this.AcceptButton = this.okButton;
            this.CancelButton = cancelButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(260, 100);
            this.pinBox.TextChanged += (sender, e) => this.Validate();
            this.repeatBox.TextChanged += (sender, e) => this.Validate();
        }

        public PinSelection Selection { get; private set; }

        public short Pin { get; private set; }

        /// <summary>
        /// Call before showing the form; until then Selection defaults to Pin1 and the label is
        /// empty.
        /// </summary>
        public void Initialize(PinSelection pinSelection)
        {
            this.Selection = pinSelection;
            this.pinLabel.Text = pinSelection == PinSelection.Pin1 ? "PIN 1" : "PIN 2";
        }

        private new void Validate()
        {
            short pin;
            // The texts are compared rather than the numbers, so "042" and "42" count as different
            // even though both parse to 42.
            bool valid = PinEntry.TryParse(this.pinBox.Text, out pin) && this.pinBox.Text == this.repeatBox.Text;
            this.Pin = valid ? pin : (short)0;
            this.okButton.Enabled = valid;
        }
    }

    /// <summary>The number rule both PIN forms share.</summary>
    internal static class PinEntry
    {
        internal static bool TryParse(string text, out short pin)
        {
            // NumberStyles.None accepts only digits, with no sign, spaces or separators. Parsing
            // into a short caps the value at 32767, so "40000" fails, and the pin > 0 test rejects
            // "0" and "000".
            return short.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out pin) && pin > 0;
        }
    }
}

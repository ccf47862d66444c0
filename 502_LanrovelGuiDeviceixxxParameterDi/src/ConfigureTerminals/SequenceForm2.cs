using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals
{
    /// <summary>
    /// Written for the build: the assistant that configures the device's IO terminals, opened from
    /// the overview page. Its sequence and step framework is in no part, so the form is a plain
    /// dialog for the device it is initialized with, closed with Close.
    /// </summary>
    public class SequenceForm2 : Form
    {
        public SequenceForm2()
        {
            var closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            this.Controls.Add(closeButton);
            this.CancelButton = closeButton;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(640, 480);
        }

        public IDevice Device { get; private set; }

        public void Initialize(IDevice device)
        {
            this.Device = device;
        }
    }
}

using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Iodd;
using Lanrovel.Model.Device;

namespace Engineering.IoLink.Gui.Parametrization
{
    /// <summary>
    /// Written for the build: the dialog in which the IO-Link device at one terminal is
    /// parametrized. No part holds its parameter editor, so it is a plain dialog for the terminal
    /// it is initialized with, closed with OK.
    /// </summary>
    public class IolParametrizationForm : Form
    {
        public IolParametrizationForm()
        {
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            this.Controls.Add(okButton);
            this.AcceptButton = okButton;
            this.CancelButton = okButton;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(480, 320);
        }

        public IDevice Device { get; private set; }

        public int TerminalNumber { get; private set; }

        public UserRole UserRole { get; private set; }

        /// <summary>Whether the parameters may only be shown, not changed.</summary>
        public bool ViewOnly { get; private set; }

        public void Initialize(IDevice device, int terminalNumber, UserRole userRole, bool viewOnly)
        {
            this.Device = device;
            this.TerminalNumber = terminalNumber;
            this.UserRole = userRole;
            this.ViewOnly = viewOnly;
            this.Text = string.Format(CultureInfo.InvariantCulture, "IO-Link X3.{0}", terminalNumber);
        }
    }
}

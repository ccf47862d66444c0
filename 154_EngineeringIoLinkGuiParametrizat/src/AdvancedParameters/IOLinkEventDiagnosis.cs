using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Model.Device;

namespace Engineering.IoLink.Gui.AdvancedParameters
{
    /// <summary>
    /// Written for the build: the dialog with the events of the IO-Link device at one terminal,
    /// read from the device's diagnosis parameter of that terminal. No part holds its event list,
    /// so it is a plain dialog for the terminal and parameter index it is opened for.
    /// </summary>
    public class IOLinkEventDiagnosis : Form
    {
        public IOLinkEventDiagnosis(IDevice device, string diagnosisIndex, int terminalNumber)
        {
            this.Device = device;
            this.DiagnosisIndex = diagnosisIndex;
            this.TerminalNumber = terminalNumber;
            this.Text = string.Format(CultureInfo.InvariantCulture, "IO-Link X3.{0} ({1})", terminalNumber, diagnosisIndex);
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            this.Controls.Add(okButton);
            this.AcceptButton = okButton;
            this.CancelButton = okButton;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(480, 320);
        }

        public IDevice Device { get; }

        public string DiagnosisIndex { get; }

        public int TerminalNumber { get; }
    }
}

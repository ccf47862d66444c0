using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup
{
    /// <summary>
    /// Written for the build: the wizard that identifies the motor parameters by a calibration
    /// run of the device. No part holds its steps or the parameters it needs, so Initialize finds
    /// none missing and the wizard is a plain dialog for the calibration it was prepared for,
    /// closed with OK.
    /// </summary>
    internal class IdentifyMotorParameterWizardForm : Form
    {
        internal IdentifyMotorParameterWizardForm()
        {
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            this.Controls.Add(okButton);
            this.AcceptButton = okButton;
            this.CancelButton = okButton;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(480, 320);
        }

        internal IDevice Device { get; private set; }

        internal int Offset { get; private set; }

        internal CalibrationType CalibrationType { get; private set; }

        /// <summary>Whether the motor is an asynchronous one.</summary>
        internal bool IsAsm { get; private set; }

        /// <summary>Prepares the wizard and returns the names of the parameters it needs and did not find.</summary>
        internal IList<string> Initialize(IDevice device, int offset, CalibrationType calibrationType, bool isAsm)
        {
            this.Device = device;
            this.Offset = offset;
            this.CalibrationType = calibrationType;
            this.IsAsm = isAsm;
            this.Text = calibrationType.ToString();
            return new List<string>();
        }
    }
}

// Written for the build: the help dialogs of the motor selection (SelectMotorFromIndexForm), declared by no part. They
// are plain dialogs: the thermal sensor help shows its title; the monitoring help shows the device's current monitoring
// functions, which the selection reads and hands in.
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Gui.Common;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    public class ThermalSensorHelpForm : Form
    {
        public ThermalSensorHelpForm()
        {
            this.Text = "Thermal sensor";
            this.ClientSize = new Size(480, 320);
            FormLayout.InitializeCommonDialog(this, true);
        }
    }

    public class MotorMonitoringHelpForm : Form
    {
        private readonly Label labelMonitoringFunctions = new Label { Dock = DockStyle.Fill, Padding = new Padding(12) };

        public MotorMonitoringHelpForm()
        {
            this.Text = "Motor monitoring";
            this.ClientSize = new Size(480, 320);
            this.Controls.Add(this.labelMonitoringFunctions);
            FormLayout.InitializeCommonDialog(this, true);
        }

        /// <summary>Shows the monitoring functions the device has now.</summary>
        public void Initialize(string currentDeviceMonitoringFunctions)
        {
            this.labelMonitoringFunctions.Text = currentDeviceMonitoringFunctions;
        }
    }
}

// The help the motor wizard opens beside its thermal sensor choice; no part held this form.
namespace Lanrovel.Gui.MotorAndEncoder
{
    using System.Windows.Forms;

    /// <summary>
    /// Explains how the inverter evaluates the motor's thermal sensor.
    /// </summary>
    internal class ThermalSensorHelpForm : Form
    {
        internal ThermalSensorHelpForm()
        {
            HelpTextForm.Initialize(this, Resource.StepTextThermalSensor, Resource.ThermalSensorHelpText);
        }
    }
}

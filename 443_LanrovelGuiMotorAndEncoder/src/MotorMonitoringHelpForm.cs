// The help the motor wizard opens beside its I2xt monitoring choice; no part held this form.
namespace Lanrovel.Gui.MotorAndEncoder
{
    using System.Windows.Forms;

    /// <summary>
    /// Explains the motor's I2xt monitoring.
    /// </summary>
    internal class MotorMonitoringHelpForm : Form
    {
        internal MotorMonitoringHelpForm()
        {
            HelpTextForm.Initialize(this, Resource.StepTextThermalSensor, Resource.MotorMonitoringHelpText);
        }
    }

    /// <summary>
    /// The layout both help forms share: a read-only text and a Close button.
    /// </summary>
    internal static class HelpTextForm
    {
        internal static void Initialize(Form form, string title, string text)
        {
            Lanrovel.Gui.Common.FormLayout.InitializeCommonDialog(form, false);
            form.Text = title;
            form.ClientSize = new System.Drawing.Size(400, 180);
            var close = new Button { Text = "Close", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var box = new TextBox { Multiline = true, ReadOnly = true, Text = text, Dock = DockStyle.Fill };
            form.Controls.Add(box);
            form.Controls.Add(close);
            form.AcceptButton = close;
            form.CancelButton = close;
        }
    }
}

using System.Drawing;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.Properties;

namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.CommunicationConfig
{
    /// <summary>
    /// Shown once the gateway's COM port list was written (in no part; written from its callers in
    /// <see cref="UsbDeviceComPortConfig"/>): the gateway reads its ports when it starts, so the user
    /// restarts it from its tray icon.
    /// </summary>
    internal class ComPortConfigDialog : Form
    {
        public ComPortConfigDialog()
        {
            Text = ResourceGateway.CommandName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 130);
            var icon = new PictureBox { Image = Resources.ico_gatewaysystray_exe0001, Location = new Point(12, 12), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom };
            var text = new Label
            {
                Text = "The COM port configuration of the gateway has changed.\nRestart the gateway with its icon in the notification area so that it uses the new COM ports.",
                Location = new Point(56, 12),
                Size = new Size(352, 70)
            };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(333, 95) };
            AcceptButton = ok;
            Controls.AddRange(new Control[] { icon, text, ok });
        }
    }

    /// <summary>
    /// Asked when no iSeries COM port is found while the gateway still has COM ports configured (in
    /// no part; written from its caller): Yes deletes the configured ports, Retry looks again, Cancel
    /// leaves the configuration as it is.
    /// </summary>
    internal class ComPortConfigNoPortsFoundDialog : Form
    {
        public ComPortConfigNoPortsFoundDialog()
        {
            Text = ResourceGateway.CommandName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 150);
            var text = new Label
            {
                Text = ResourceGateway.NoComPortsFound + "\n\nThe gateway still has COM ports configured: use 'Yes' to delete them.",
                Location = new Point(12, 12),
                Size = new Size(396, 95)
            };
            var yes = new Button { Text = "Yes", DialogResult = DialogResult.Yes, Location = new Point(171, 115) };
            var retry = new Button { Text = "Retry", DialogResult = DialogResult.Retry, Location = new Point(252, 115) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(333, 115) };
            CancelButton = cancel;
            Controls.AddRange(new Control[] { text, yes, retry, cancel });
        }
    }
}

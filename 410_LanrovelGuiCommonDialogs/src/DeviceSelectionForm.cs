using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.CommonDialogs
{
    /// <summary>
    /// Lets the user pick one of the devices offered for a device (declared by no part; written, plain, from the
    /// device add-ins' data import that opens it): OK is enabled once a device is selected, SelectedDevice gives it.
    /// </summary>
    public class DeviceSelectionForm : Form
    {
        private readonly ListBox listDevices = new ListBox { Dock = DockStyle.Fill, DisplayMember = nameof(IDevice.SystemName) };
        private readonly Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
        private readonly Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public DeviceSelectionForm()
        {
            Width = 350;
            Height = 300;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(buttonOk);
            Controls.Add(listDevices);
            Controls.Add(buttons);
            listDevices.SelectedIndexChanged += (sender, args) => buttonOk.Enabled = listDevices.SelectedItem != null;
        }

        /// <summary>Gets the device chosen, or null.</summary>
        public IDevice SelectedDevice => listDevices.SelectedItem as IDevice;

        /// <summary>Offers the devices; the device they are offered for is not among them.</summary>
        public void Initialize(IDevice device, ICollection<IDevice> devices)
        {
            listDevices.Items.Clear();
            listDevices.Items.AddRange(devices.Where(d => !ReferenceEquals(d, device)).Cast<object>().ToArray());
        }
    }
}

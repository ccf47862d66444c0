/*
 * Builds an identification table once, at construction. The station's own row comes first with an
 * empty slot, followed by one row per module returned by the device module manager, each filled
 * from the description manager. AddRow turns every missing piece into an empty cell, so a device
 * or module without a description still gets a row. The list is not refreshed while the form is
 * open.
 */
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.DeviceIdentification
{
    /// <summary>
    /// Lists the identification of the station and of each of its modules: slot, name, product,
    /// type code and version, as their descriptions give them.
    /// </summary>
    public class DeviceIdentificationForm : Form
    {
        private readonly ListView identificationList;

        public DeviceIdentificationForm(IDevice device)
        {
            this.Text = "Device identification";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Width = 640;
            this.Height = 360;
            this.identificationList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            this.identificationList.Columns.Add("Slot", 60);
            this.identificationList.Columns.Add("Name", 160);
            this.identificationList.Columns.Add("Product", 180);
            this.identificationList.Columns.Add("Type code", 120);
            this.identificationList.Columns.Add("Version", 80);
            this.Controls.Add(this.identificationList);

            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            var deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
            // The station row has no slot, so its Slot column stays empty.
            var deviceDescription = descriptionManager.GetDescription(device);
            this.AddRow(string.Empty, device.DisplayName, deviceDescription?.ProductName, deviceDescription?.Identity);
            foreach (var module in deviceModuleManager.GetDeviceModules(device))
            {
                var moduleDescription = descriptionManager.GetDescription(module);
                // Modules appear in the order the manager returns them.
                this.AddRow(deviceModuleManager.GetSlot(module)?.Id, module.DisplayName, moduleDescription?.ProductName, moduleDescription?.Identity);
            }
        }

        /// <summary>
        /// Each null argument, identity or version becomes an empty string; a module whose
        /// description has no version shows its type code and a blank Version cell.
        /// </summary>
        private void AddRow(string slot, string name, string productName, IDescriptionIdentity identity)
        {
            this.identificationList.Items.Add(new ListViewItem(new[]
            {
                slot ?? string.Empty,
                name ?? string.Empty,
                productName ?? string.Empty,
                identity?.EncodedType ?? string.Empty,
                identity?.Version?.ToString() ?? string.Empty
            }));
        }
    }
}

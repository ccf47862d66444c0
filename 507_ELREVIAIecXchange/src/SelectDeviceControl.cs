using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// The device picker of the import dialog's device column: the devices of the repository in a list, the chosen
    /// one taken by the editor when the edit is accepted.
    /// </summary>
    internal class SelectDeviceControl : ComboBox
    {
        private readonly IDeviceDescription[] _devices;

        internal SelectDeviceControl(TreeTableViewNode node, int nColumnIndex, Form owner)
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            _devices = APEnvironment.DeviceRepository.GetAllDevices().Cast<IDeviceDescription>().ToArray();
            Items.AddRange(_devices.Select(d => (object)DeviceSelectionTreeTableViewEditor.GetDisplayString(d.DeviceIdentification)).ToArray());
        }

        /// <summary>The chosen device; null while none is chosen.</summary>
        internal IDeviceIdentification DeviceIdentification => SelectedIndex >= 0 ? _devices[SelectedIndex].DeviceIdentification : null;
    }
}

/*
 * A form that lists the repository's device descriptions that may stand at top level and are not
 * hidden from the catalogue, and exposes the chosen one. The list is filled once in the
 * constructor. Each item wraps its description in an Entry, and the ListBox shows the text of
 * Entry.ToString.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandardProjectWizard
{
    /// <summary>The wizard's choice of the device: the programmable devices of the repository that may stand at the top of a project.</summary>
    internal class DeviceSelectionDialog : Form
    {
        private readonly ListBox _devices = new ListBox { Dock = DockStyle.Fill };

        public DeviceSelectionDialog()
        {
            Text = "Standard Project";
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // Docked controls are laid out from the last added to the first, so the two buttons
            // take the bottom and the list added first fills what remains.
            Controls.Add(_devices);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            IDeviceRepository repository = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();
            foreach (IDeviceDescription description in repository.GetAllDevices().Cast<IDeviceDescription>().Where(d => d.AllowTopLevel && !d.HideInCatalogue))
                _devices.Items.Add(new Entry(description));
            // Preselects the first device so that pressing OK without a click still yields a
            // device; with an empty list SelectedDevice stays null.
            if (_devices.Items.Count > 0)
                _devices.SelectedIndex = 0;
        }

        /// <summary>
        /// Null when no item is selected.
        /// </summary>
        public IDeviceDescription SelectedDevice => (_devices.SelectedItem as Entry)?.Description;

        private class Entry
        {
            public Entry(IDeviceDescription description)
            {
                Description = description;
            }

            public IDeviceDescription Description { get; }

            /// <summary>
            /// Example of the shown text: name, vendor in parentheses, then V followed by the
            /// version.
            /// </summary>
            public override string ToString() => string.Format("{0} ({1}) V{2}", Description.DeviceInfo.Name, Description.DeviceInfo.Vendor, Description.DeviceIdentification.Version);
        }
    }
}

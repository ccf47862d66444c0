// Written for the build: the small dialogs of the terminal configuration assistant's mode selection
// page (no part holds them): choosing a device description (IODD) from those available for the
// device, choosing a device parameter that an IO-Link signal is mapped to or from, and asking
// whether a new process data selection keeps the existing signal configurations.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Iodd.Repository;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls
{
    /// <summary>The base of the dialogs: a list over OK and Cancel.</summary>
    public class AssistantListForm : Form
    {
        protected readonly ListBox listBox = new ListBox { Dock = DockStyle.Fill };

        public AssistantListForm()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            this.Controls.Add(this.listBox);
            this.Controls.Add(buttons);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(480, 360);
        }
    }

    /// <summary>Lists the device descriptions available for the device; the one of the given vendor and device id is preselected.</summary>
    [CLSCompliant(false)]
    public class IoddSelectionForm2 : AssistantListForm
    {
        public IoddLeaflet SelectedLeaflet => (this.listBox.SelectedItem as LeafletItem)?.Leaflet;

        public void Initialize(IDevice device, ITerminalCapabilities terminalCapabilities, uint? vendorId, uint? deviceId)
        {
            var manager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>();
            this.listBox.Items.Clear();
            foreach (IoddLeaflet leaflet in manager?.GetAllAvailableLeaflets(device) ?? new List<IoddLeaflet>())
            {
                int position = this.listBox.Items.Add(new LeafletItem(leaflet));
                if (leaflet.VendorId == vendorId && leaflet.DeviceId == deviceId)
                    this.listBox.SelectedIndex = position;
            }
        }

        private sealed class LeafletItem
        {
            public LeafletItem(IoddLeaflet leaflet)
            {
                this.Leaflet = leaflet;
            }

            public IoddLeaflet Leaflet { get; }

            public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0} {1} (vendor {2}, device {3})",
                this.Leaflet.VendorName, this.Leaflet.GetDeviceName(null), this.Leaflet.VendorId, this.Leaflet.DeviceId);
        }
    }

    /// <summary>Lists the parameters a signal may be mapped to or from.</summary>
    public class SelectParameterForm : AssistantListForm
    {
        public IParameter SelectedParameter => (this.listBox.SelectedItem as ParameterItem)?.Parameter;

        public void Initialize(IDevice device, IEnumerable<IParameter> parameters, string title)
        {
            this.Text = title;
            this.listBox.Items.Clear();
            foreach (IParameter parameter in parameters ?? Enumerable.Empty<IParameter>())
                this.listBox.Items.Add(new ParameterItem(parameter));
        }

        private sealed class ParameterItem
        {
            public ParameterItem(IParameter parameter)
            {
                this.Parameter = parameter;
            }

            public IParameter Parameter { get; }

            public override string ToString() => this.Parameter.FullName ?? this.Parameter.DisplayName;
        }
    }

    /// <summary>Asks whether the signal configurations of the former process data selection are kept.</summary>
    public class PdoSelectionChangedForm : Form
    {
        private readonly CheckBox checkBoxKeep = new CheckBox { Text = "Keep the existing signal configurations", AutoSize = true, Location = new Point(12, 12) };

        public PdoSelectionChangedForm()
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(200, 48) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(285, 48) };
            this.Controls.AddRange(new Control[] { this.checkBoxKeep, ok, cancel });
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(372, 84);
        }

        public bool UseAlreadyExistingSignalConfigurations
        {
            get => this.checkBoxKeep.Checked;
            set => this.checkBoxKeep.Checked = value;
        }
    }
}

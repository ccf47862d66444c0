using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    /// <summary>
    /// The advanced settings of a DeviceNet change-of-state or cyclic connection: whether it is
    /// acknowledged, its acknowledge timeout and its production inhibit time in milliseconds (written
    /// from the connection form that opens it). A cyclic connection has no inhibit time.
    /// </summary>
    public class AdvancedSettingsDialog : Form
    {
        private readonly CheckBox _ckAcknowledged = new CheckBox { Text = "Acknowledged", Dock = DockStyle.Top, Name = "_ckAcknowledged" };
        private readonly NumericUpDown _numTimeout = new NumericUpDown { Maximum = ushort.MaxValue, Dock = DockStyle.Top, Name = "_numTimeout" };
        private readonly NumericUpDown _numInhibitTime = new NumericUpDown { Maximum = ushort.MaxValue, Dock = DockStyle.Top, Name = "_numInhibitTime" };
        private DeviceNetConnection.COSCyclicSettings _settings;

        public AdvancedSettingsDialog()
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.AddRange(new Control[] { _numInhibitTime, new Label { Text = "Inhibit time (ms)", Dock = DockStyle.Top },
                _numTimeout, new Label { Text = "Acknowledge timeout (ms)", Dock = DockStyle.Top }, _ckAcknowledged, cancel, ok });
            AcceptButton = ok;
            CancelButton = cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            _ckAcknowledged.CheckedChanged += (sender, e) => _numTimeout.Enabled = _ckAcknowledged.Checked;
        }

        /// <summary>Shows the settings of a connection of that type and RPI; the inhibit time stays below the RPI.</summary>
        public void SetForm(uint uiRpi, DeviceNetConnection.ConnectionTypes type, DeviceNetConnection.COSCyclicSettings settings)
        {
            _settings = settings;
            _ckAcknowledged.Checked = settings.AcknowledgedConnection;
            _numTimeout.Value = settings.Timeout;
            _numTimeout.Enabled = settings.AcknowledgedConnection;
            _numInhibitTime.Enabled = type == DeviceNetConnection.ConnectionTypes.COS;
            _numInhibitTime.Maximum = Math.Max(0, Math.Min(ushort.MaxValue, (decimal)uiRpi));
            _numInhibitTime.Value = Math.Min(settings.InhibitTime, _numInhibitTime.Maximum);
        }

        /// <summary>The settings as the dialog holds them.</summary>
        public DeviceNetConnection.COSCyclicSettings GetForm()
        {
            _settings.AcknowledgedConnection = _ckAcknowledged.Checked;
            _settings.Timeout = (ushort)_numTimeout.Value;
            _settings.InhibitTime = _numInhibitTime.Enabled ? (ushort)_numInhibitTime.Value : _settings.InhibitTime;
            return _settings;
        }
    }

    /// <summary>The identity of a DeviceNet device as its EDS file gives it (written from the connection form that shows it).</summary>
    public class Info : Form
    {
        private readonly ListView _list = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true, Name = "_list" };

        public Info()
        {
            _list.Columns.Add(string.Empty, 160);
            _list.Columns.Add(string.Empty, 240);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.AddRange(new Control[] { _list, ok });
            AcceptButton = ok;
            StartPosition = FormStartPosition.CenterParent;
        }

        public void SetForm(DeviceNetDevice device)
        {
            _list.Items.Clear();
            CIPEDSFile.DeviceSection section = device?.EDSFile?.Device;
            if (section == null)
                return;
            Add("Vendor", section.VendorName + " (" + section.VendorCode + ")");
            Add("Product", section.ProductName);
            Add("Product type", section.ProductTypeName + " (" + section.ProductType + ")");
            Add("Product code", section.ProductCode.ToString());
            Add("Revision", section.MajorRevision + "." + section.MinorRevision);
        }

        private void Add(string stName, string stValue) => _list.Items.Add(new ListViewItem(new[] { stName, stValue ?? string.Empty }));
    }
}

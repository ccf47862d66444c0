/*
 * Imports a device from a GSDML file. Browse hands the chosen file to LoadFile, which imports it
 * into a fresh template and lists the IDs of its access points. UpdateOk enables OK only when
 * three things hold: a template is loaded, an access point is selected and the id is not blank. On
 * OK, Install has WriteDeviceDescription build the description into a stream and passes that
 * stream to the device repository. LoadFile must succeed before WriteDeviceDescription runs, since
 * both share _template.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.ImportDevice;

namespace _3S.ElreVia.ProfinetIO.ImportDevice
{
    /// <summary>
    /// The import form of the PROFINET device command: a GSDML file, the access point of the device in it, and the id and
    /// version the device description gets; OK builds the description from the device template and installs it in the
    /// device repository.
    /// </summary>
    internal class ImportProfinetDeviceForm : Form
    {
        private readonly TextBox _fileBox = new TextBox { Dock = DockStyle.Fill, ReadOnly = true };
        private readonly ComboBox _dapBox = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox _idBox = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox _versionBox = new TextBox { Dock = DockStyle.Fill, Text = "1.0.0.0" };
        private readonly Button _okButton = new Button { Text = "OK", Enabled = false, AutoSize = true };
        /// <summary>
        /// Holds a template only after a successful import and is null otherwise, which keeps OK
        /// disabled.
        /// </summary>
        private ProfinetDeviceDevdescTemplate _template;

        public ImportProfinetDeviceForm()
        {
            Text = Template.CommandName;
            Width = 520;
            Height = 220;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;

            var browseButton = new Button { Text = "...", AutoSize = true };
            browseButton.Click += (sender, e) => Browse();
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            _okButton.Click += (sender, e) => Install();
            // Only typing in the id box re-checks OK here; LoadFile calls UpdateOk itself after
            // changing the file and access point.
            _idBox.TextChanged += (sender, e) => UpdateOk();

            // The three columns are the label, the field stretched over the remaining width, and
            // an optional extra control; each AddRow call fills one row in that order.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            AddRow(table, "GSDML file:", _fileBox, browseButton);
            AddRow(table, "Access point:", _dapBox, null);
            AddRow(table, "Device id:", _idBox, null);
            AddRow(table, "Version:", _versionBox, null);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(_okButton);
            // The button panel is added last, so it is docked first at the bottom and the Fill
            // table takes only the space above it.
            Controls.Add(table);
            Controls.Add(buttons);
            // Enter clicks OK only while it is enabled; Escape closes the form through the Cancel
            // button's DialogResult.
            AcceptButton = _okButton;
            CancelButton = cancelButton;
        }

        private static void AddRow(TableLayoutPanel table, string stLabel, Control control, Control extra)
        {
            table.Controls.Add(new Label { Text = stLabel, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
            // The blank label fills the third cell so the next row's label starts in the first
            // column.
            table.Controls.Add(extra ?? new Label());
        }

        /// <summary>Reads the chosen GSDML file and lists its access points.</summary>
        private void Browse()
        {
            using (var dialog = new OpenFileDialog { Filter = "GSDML (*.xml)|*.xml" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                LoadFile(dialog.FileName);
            }
        }

        /// <summary>
        /// Each call starts over: it clears the list and creates a new template, so a failed load
        /// leaves no stale access points. The stream is closed before the result is read.
        /// </summary>
        internal bool LoadFile(string stFileName)
        {
            _dapBox.Items.Clear();
            _fileBox.Text = stFileName;
            _template = new ProfinetDeviceDevdescTemplate();
            bool bImported;
            using (Stream stream = File.OpenRead(stFileName))
            {
                bImported = _template.Import(stream, stFileName);
            }
            if (bImported)
            {
                // An item's index in the box is the access point's position in this list;
                // WriteDeviceDescription passes that index to the template.
                foreach (var dap in _template._converter.gsd.ProfileBody.ApplicationProcess.DeviceAccessPointList)
                    _dapBox.Items.Add(dap.ID);
                if (_dapBox.Items.Count > 0)
                    _dapBox.SelectedIndex = 0;
            }
            else
            {
                // Each import message gets its own box, and dropping the template then disables
                // OK.
                foreach (var message in _template.Messages)
                    MessageBox.Show(this, message.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _template = null;
            }
            UpdateOk();
            return bImported;
        }

        private void UpdateOk()
        {
            // For example, with a file loaded and the first access point selected, an id of only
            // spaces still leaves OK disabled because the id is trimmed.
            _okButton.Enabled = _template != null && _dapBox.SelectedIndex >= 0 && _idBox.Text.Trim().Length > 0;
        }

        /// <summary>Builds the description of the chosen access point from the template and installs it.</summary>
        private void Install()
        {
            // An exception from building or installing is shown and leaves the form open with no
            // DialogResult, so the user can change the fields and try again.
            try
            {
                WriteDeviceDescription(out MemoryStream description);
                // The description goes into the repository's first source, and the folder of the
                // GSDML file is passed along with it.
                PELTELOR.ElreVia.ProfinetIO.APEnvironment.DeviceRepository.ImportDevice(description,
                    PELTELOR.ElreVia.ProfinetIO.APEnvironment.DeviceRepository.Sources[0], Path.GetDirectoryName(_fileBox.Text));
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>The device description of the chosen access point with the id and version given in the form.</summary>
        internal void WriteDeviceDescription(out MemoryStream description)
        {
            // The id and version are trimmed and set on the template before it builds, so the
            // description carries them.
            _template.DevdescID = _idBox.Text.Trim();
            _template.DevdescVersion = _versionBox.Text.Trim();
            description = new MemoryStream();
            _template.GetDeviceDescription(_dapBox.SelectedIndex, description);
            // The stream is rewound so the repository reads it from the first byte.
            description.Position = 0;
        }
    }
}

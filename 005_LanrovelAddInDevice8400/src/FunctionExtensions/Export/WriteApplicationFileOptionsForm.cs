using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions.Export
{
    /// <summary>
    /// Asks which options the device application files of the uploaded 8400 drives are written with: the device
    /// password, the loader password and whether the safe parameters stay out (declared by no part; written, plain,
    /// from the device application upload that opens it). The safety choices are offered only when one of the
    /// uploads brought safety data.
    /// </summary>
    public class WriteApplicationFileOptionsForm : Form
    {
        private readonly TextBox textBoxDevicePassword = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Fill };
        private readonly TextBox textBoxLoaderPassword = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Fill };
        private readonly CheckBox checkBoxNoSafeParameters = new CheckBox { Text = "Leave out the safe parameters", AutoSize = true };
        private readonly Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public WriteApplicationFileOptionsForm()
        {
            Text = "Device application file options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            var layout = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoSize = true };
            layout.Controls.Add(new Label { Text = "Device password", AutoSize = true }, 0, 0);
            layout.Controls.Add(textBoxDevicePassword, 1, 0);
            layout.Controls.Add(new Label { Text = "Loader password", AutoSize = true }, 0, 1);
            layout.Controls.Add(textBoxLoaderPassword, 1, 1);
            layout.Controls.Add(checkBoxNoSafeParameters, 1, 2);
            layout.Controls.Add(buttonOk, 0, 3);
            layout.Controls.Add(buttonCancel, 1, 3);
            Controls.Add(layout);
        }

        public void Initialize(IEnumerable<DeviceApplicationUploadTransfer> transfers)
        {
            bool hasSafetyData = transfers.Any(transfer => transfer.SafetyData != null);
            checkBoxNoSafeParameters.Enabled = hasSafetyData;
            textBoxLoaderPassword.Enabled = hasSafetyData;
        }

        /// <summary>
        /// The chosen options; an empty password is none.
        /// </summary>
        public WriteDeviceApplicationFileOptions CreateOptions()
        {
            return new WriteDeviceApplicationFileOptions
            {
                DevicePassword = textBoxDevicePassword.Text.Length == 0 ? null : textBoxDevicePassword.Text,
                LoaderPassword = textBoxLoaderPassword.Enabled && textBoxLoaderPassword.Text.Length > 0 ? textBoxLoaderPassword.Text : null,
                UserParameterSelection = checkBoxNoSafeParameters.Enabled && checkBoxNoSafeParameters.Checked
                    ? WriteDeviceApplicationFileOptions.ParameterSelection.NoSafeParameters
                    : WriteDeviceApplicationFileOptions.ParameterSelection.AllParameters,
            };
        }
    }
}

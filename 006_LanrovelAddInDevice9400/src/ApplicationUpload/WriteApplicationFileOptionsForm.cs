using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Lanrovel.AddIn.Device9400.ApplicationUpload
{
    /// <summary>
    /// Asks which options the device application files of the uploaded 9400 drives are written with (declared by no
    /// part; written, plain, from the device application upload that opens it): whether the communication, motor and
    /// safe parameters stay out, and the loader password. The safety choices are offered only when one of the
    /// uploads read back safety data.
    /// </summary>
    public class WriteApplicationFileOptionsForm : Form
    {
        private readonly CheckBox checkBoxExcludeCommunication = new CheckBox { Text = "Leave out the communication parameters", AutoSize = true };
        private readonly CheckBox checkBoxExcludeMotor = new CheckBox { Text = "Leave out the motor parameters", AutoSize = true };
        private readonly CheckBox checkBoxExcludeSafe = new CheckBox { Text = "Leave out the safe parameters", AutoSize = true };
        private readonly TextBox textBoxLoaderPassword = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Fill };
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
            layout.Controls.Add(checkBoxExcludeCommunication, 1, 0);
            layout.Controls.Add(checkBoxExcludeMotor, 1, 1);
            layout.Controls.Add(checkBoxExcludeSafe, 1, 2);
            layout.Controls.Add(new Label { Text = "Loader password", AutoSize = true }, 0, 3);
            layout.Controls.Add(textBoxLoaderPassword, 1, 3);
            layout.Controls.Add(buttonOk, 0, 4);
            layout.Controls.Add(buttonCancel, 1, 4);
            Controls.Add(layout);
        }

        public void Initialize(IEnumerable<DeviceApplicationUploadTransfer> transfers)
        {
            bool hasSafetyData = transfers.Any(transfer => transfer.HasSafetyData);
            checkBoxExcludeSafe.Enabled = hasSafetyData;
            textBoxLoaderPassword.Enabled = hasSafetyData;
        }

        /// <summary>
        /// The chosen options; an empty password is none.
        /// </summary>
        public WriteDeviceApplicationFileOptions CreateOptions()
        {
            return new WriteDeviceApplicationFileOptions
            {
                ExcludeCommunicationParameters = checkBoxExcludeCommunication.Checked,
                ExcludeMotorParameters = checkBoxExcludeMotor.Checked,
                ExcludeSafeParameters = checkBoxExcludeSafe.Enabled && checkBoxExcludeSafe.Checked,
                LoaderPassword = textBoxLoaderPassword.Enabled && textBoxLoaderPassword.Text.Length > 0 ? textBoxLoaderPassword.Text : null,
            };
        }
    }
}

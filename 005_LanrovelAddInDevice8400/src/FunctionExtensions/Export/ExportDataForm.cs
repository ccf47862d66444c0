using System.Windows.Forms;
using Lanrovel.Engineering.LflManagement.Contracts.Model;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions.Export
{
    /// <summary>
    /// Asks for the passwords a loader file of an 8400 is exported with (declared by no part; written, plain, from the
    /// data export that opens it): the device password and, with safety data, the safety loader, download and edit
    /// passwords. The device and edit passwords start from the stored ones; the loader and download passwords are
    /// stored only as calculated bytes, so their boxes start empty and count as unchanged (keeping the stored bytes)
    /// until the user types in them; an emptied box then clears the password.
    /// </summary>
    public class ExportDataForm : Form
    {
        private readonly CheckBox checkBoxDevicePassword = new CheckBox { Text = "Device password", AutoSize = true };
        private readonly TextBox textBoxDevicePassword = new TextBox { UseSystemPasswordChar = true, Width = 200 };
        private readonly TextBox textBoxLoaderPassword = new TextBox { UseSystemPasswordChar = true, Width = 200 };
        private readonly TextBox textBoxDownloadPassword = new TextBox { UseSystemPasswordChar = true, Width = 200 };
        private readonly CheckBox checkBoxEditPassword = new CheckBox { Text = "Safety edit password", AutoSize = true };
        private readonly TextBox textBoxEditPassword = new TextBox { UseSystemPasswordChar = true, Width = 200 };

        public ExportDataForm(ILoaderPasswords passwords, byte[] downloadPassword, bool hasSafetyData)
        {
            Text = "Export data";
            AutoSize = true;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill };
            layout.Controls.Add(checkBoxDevicePassword, 0, 0);
            layout.Controls.Add(textBoxDevicePassword, 1, 0);
            layout.Controls.Add(new Label { Text = "Safety loader password", AutoSize = true }, 0, 1);
            layout.Controls.Add(textBoxLoaderPassword, 1, 1);
            layout.Controls.Add(new Label { Text = "Safety download password", AutoSize = true }, 0, 2);
            layout.Controls.Add(textBoxDownloadPassword, 1, 2);
            layout.Controls.Add(checkBoxEditPassword, 0, 3);
            layout.Controls.Add(textBoxEditPassword, 1, 3);
            layout.Controls.Add(buttonOk, 0, 4);
            layout.Controls.Add(buttonCancel, 1, 4);
            Controls.Add(layout);

            checkBoxDevicePassword.Checked = !string.IsNullOrEmpty(passwords?.DevicePassword);
            textBoxDevicePassword.Text = passwords?.DevicePassword ?? string.Empty;
            checkBoxEditPassword.Checked = !string.IsNullOrEmpty(passwords?.SafetyEditPassword);
            textBoxEditPassword.Text = passwords?.SafetyEditPassword ?? string.Empty;
            textBoxLoaderPassword.TextChanged += (sender, args) => HasLoaderPasswordInitialValue = false;
            textBoxDownloadPassword.TextChanged += (sender, args) => HasDownloadPasswordInitialValue = false;
            textBoxLoaderPassword.Enabled = textBoxDownloadPassword.Enabled = checkBoxEditPassword.Enabled = textBoxEditPassword.Enabled = hasSafetyData;
        }

        public bool HasDevicePassword => checkBoxDevicePassword.Checked && textBoxDevicePassword.Text.Length > 0;

        public string DevicePassword => textBoxDevicePassword.Text;

        public bool HasLoaderPasswordInitialValue { get; private set; } = true;

        public string LoaderPassword => textBoxLoaderPassword.Text;

        public bool HasDownloadPasswordInitialValue { get; private set; } = true;

        public string DownloadPassword => textBoxDownloadPassword.Text;

        public bool HasEditPassword => checkBoxEditPassword.Checked && textBoxEditPassword.Text.Length > 0;

        public string EditPassword => textBoxEditPassword.Text;
    }
}

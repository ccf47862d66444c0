using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;

namespace AlleTro.Import_Export_MM
{
    /// <summary>
    /// Asks for the name and the version under which the selected machine module is saved as a template file.
    /// Declared by no part: written from SaveMachineModuleCommand, which takes its batch arguments (name, version,
    /// the guid of the selected machine module), the form its ExecuteBatch and the script's save_machine_Module give.
    /// </summary>
    public class SafeMachineModuleDialogue : Form
    {
        private readonly TextBox _tbName = new TextBox();
        private readonly TextBox _tbVersion = new TextBox();
        private readonly Button _okButton = new Button();
        private readonly Guid _machineModuleGuid;

        public SafeMachineModuleDialogue()
        {
            IMetaObjectStub selectedObject = AlleTroHelper.GetSelectedObject();
            _machineModuleGuid = selectedObject == null ? Guid.Empty : selectedObject.ObjectGuid;

            Text = "Save Machine Module";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(300, 110);

            Label nameLabel = new Label { Text = "Name:", Left = 10, Top = 12, Width = 60 };
            _tbName.SetBounds(80, 10, 210, 20);
            _tbName.Text = selectedObject == null ? string.Empty : selectedObject.Name;
            Label versionLabel = new Label { Text = "Version:", Left = 10, Top = 42, Width = 60 };
            _tbVersion.SetBounds(80, 40, 210, 20);

            _okButton.Text = "OK";
            _okButton.DialogResult = DialogResult.OK;
            _okButton.SetBounds(134, 76, 75, 23);
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancelButton.SetBounds(215, 76, 75, 23);

            _tbName.TextChanged += OnTextChanged;
            _tbVersion.TextChanged += OnTextChanged;
            Controls.AddRange(new Control[] { nameLabel, _tbName, versionLabel, _tbVersion, _okButton, cancelButton });
            AcceptButton = _okButton;
            CancelButton = cancelButton;
            OnTextChanged(this, EventArgs.Empty);
        }

        /// <summary>The command's batch arguments: the name, the version and the guid of the machine module.</summary>
        public string[] GetBatchArguments()
        {
            return new string[] { _tbName.Text.Trim(), _tbVersion.Text.Trim(), _machineModuleGuid.ToString() };
        }

        /// <summary>Saving needs a name, a version and a selected machine module.</summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            _okButton.Enabled = _tbName.Text.Trim() != string.Empty && _tbVersion.Text.Trim() != string.Empty && _machineModuleGuid != Guid.Empty;
        }
    }
}

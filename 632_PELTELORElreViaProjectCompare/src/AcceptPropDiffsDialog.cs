using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProjectCompare.Properties;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Lets the user accept the property differences of the selected project differences: the access rights
    /// (with the user groups whose rights differ, listed per project) and the other properties. Only the kinds
    /// that differ can be ticked; <see cref="AcceptState"/> holds the choice after OK.
    /// </summary>
    internal class AcceptPropDiffsDialog : Form
    {
        private readonly CheckBox _accessRightsCheckBox = new CheckBox { Dock = DockStyle.Top, Text = Resources.AccessRightsAccepted };
        private readonly ListBox _accessRightsGroupsList = new ListBox { Dock = DockStyle.Fill };
        private readonly CheckBox _propertiesCheckBox = new CheckBox { Dock = DockStyle.Bottom, Text = Resources.PropertiesAccepted };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };

        public AcceptPropDiffsDialog()
        {
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            _buttons.Controls.Add(cancelButton);
            _buttons.Controls.Add(okButton);
            Controls.Add(_accessRightsGroupsList);
            Controls.Add(_accessRightsCheckBox);
            Controls.Add(_propertiesCheckBox);
            Controls.Add(_buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            Text = Resources.TabTitleProperty;
        }

        /// <summary>
        /// Shows which kinds of property differences there are and which of them are accepted already; the
        /// groups are the user groups whose access rights differ on the left and on the right project.
        /// </summary>
        internal void Initialize(DiffState diffState, AcceptState acceptState, string[] accessDiffLeft, string[] accessDiffRight)
        {
            _accessRightsCheckBox.Enabled = Common.IsAccessRightsDifferent(diffState);
            _accessRightsCheckBox.Checked = Common.IsAccessRightsAccepted(acceptState);
            _propertiesCheckBox.Enabled = Common.IsPropertiesDifferent(diffState);
            _propertiesCheckBox.Checked = Common.IsPropertiesAccepted(acceptState);
            _accessRightsGroupsList.Items.Clear();
            foreach (string stGroup in accessDiffLeft ?? new string[0])
                _accessRightsGroupsList.Items.Add(stGroup);
            foreach (string stGroup in accessDiffRight ?? new string[0])
                if (!_accessRightsGroupsList.Items.Contains(stGroup))
                    _accessRightsGroupsList.Items.Add(stGroup);
        }

        /// <summary>
        /// The access rights and properties accepted in the dialog; the content is never accepted here.
        /// </summary>
        internal AcceptState AcceptState
        {
            get
            {
                var state = Common.SetAccessRightsAccepted(AcceptState.None, _accessRightsCheckBox.Checked);
                return Common.SetPropertiesAccepted(state, _propertiesCheckBox.Checked);
            }
        }
    }
}

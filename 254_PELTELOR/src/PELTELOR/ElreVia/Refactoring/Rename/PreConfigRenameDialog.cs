using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Refactoring.Rename
{
    /// <summary>
    /// Dialog, which appears, when performing a preconfigured rename, e.g. renaming
    /// the symbolic variable of an IO variable: The user may change the name via this
    /// dialog.
    /// </summary>
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_cmd_refactoring_rename.htm")]
    public partial class PreConfigRenameDialog : Form
    {
        /// <summary>
        /// Has to be set by user: checks the new name, before given to dialog.
        /// Returns error message, if name is not valid.
        /// </summary>
        private System.Func<string, string> _nameChecker;
        
        /// <summary>
        /// Creates new dialog.
        /// </summary>
        public PreConfigRenameDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called after dialog is shown: Set the current name and proposed new name to this dialog.
        /// </summary>
        /// <param name="stCurrentName">Current name.</param>
        /// <param name="stNewName">Proposed new name.</param>
        /// <param name="nameChecker">
        /// Delegate, which checks, whether the new name is valid or not.
        /// If null is given, no name-check is performed.
        /// </param>
        public void Initialize(string stCurrentName, string stNewName, System.Func<string, string> nameChecker)
        {
            // The checker is assigned before the text is set, because setting Text raises
            // TextChanged, which runs CheckName. A blank proposal is replaced by the current name
            // and selected, so typing replaces it. The final CheckName covers the case where the
            // text did not change and no event fired.
            _nameChecker = nameChecker;

            _textBoxCurrentName.Text = stCurrentName;
            _textBoxNewName.Text = stNewName;
            if (string.IsNullOrWhiteSpace(stNewName))
            {
                _textBoxNewName.Text = stCurrentName;
                _textBoxNewName.SelectAll();
            }
            CheckName();
        }

        /// <summary>
        /// The (new) name, which should be set for the underlying variable.
        /// </summary>
        public string NewName { get { return _textBoxNewName.Text; } }

        /// <summary>
        /// Called, when new name is manually changed by user. Updates UI.
        /// </summary>
        private void TextBoxNewNameTextChanged(object sender, System.EventArgs e)
        {
            CheckName();
        }

        /// <summary>
        /// Checks the new name and updates UI.
        /// </summary>
        private void CheckName()
        {
            // Checker contract: an empty string means the name is valid. Any other return,
            // including null, disables OK and shows the message. Without a checker every name is
            // accepted.
            string stStatusMessage = string.Empty;
            if (_nameChecker != null)
            {
                stStatusMessage = _nameChecker(_textBoxNewName.Text);
            }
            bool bSuccess = stStatusMessage == string.Empty;
            // The same message drives the label, the tooltip and the error provider. An empty
            // message clears the error icon.
            _buttonOk.Enabled = bSuccess;
            _labelError.Visible = !bSuccess;
            _labelError.Text = stStatusMessage;
            _toolTip.SetToolTip(_textBoxNewName, stStatusMessage);
            _errorProvider.SetError(_textBoxNewName, stStatusMessage);
        }
    }
}

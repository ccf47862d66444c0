/*
 * A wizard page that shows an object name in a read-only text box and offers a check box for
 * adding all remote alarms. The caller fills the name through ObjectNameControl and reads the
 * user's choice from AddAllRemoteAlarms. Validation always accepts the page.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms {
    /// <summary>
    /// Wizard page for adding remote alarms. 
    /// </summary>
    public partial class RemoteAlarmsWizardPage : UserControl, IValidateableControl {

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RemoteAlarmsWizardPage() {
            InitializeComponent();
        }

        #endregion

        protected override void OnLoad(System.EventArgs e) {
            base.OnLoad(e);
            // Every load resets the check box to checked, whatever state it had before.
            _addAllRemoteAlarmsCheckBox.Checked = true;
        }

        #region Properties

        internal Control ObjectNameControl {
            get { return _nameTextBox; }
        }

        internal bool AddAllRemoteAlarms {
            get { return _addAllRemoteAlarmsCheckBox.Checked; }
        }

        #endregion


        #region IValidateableControl Members

        /// <summary>
        /// Always returns true and leaves both ref arguments unchanged, so the page never blocks
        /// the wizard.
        /// </summary>
        public bool Validate(ref string stMessage, ref Control failedControl) {
            return true;
        }

        #endregion
    }
}

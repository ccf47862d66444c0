/*
 * Edits user/password credentials held by a host; Initialize must be called before Reload or any
 * edit, because every read goes through the host. Reload fills the controls from the stored
 * settings while a flag keeps the change handlers quiet. A user edit becomes an undo action that
 * assigns the new value and refreshes its control; if the host gives no modifiable settings, the
 * control is reset to the stored value instead.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourcesEditor.UtilityControls
{
    public partial class CredentialsUserPasswordControl : UserControl, IProviderCredentialsControl
    {
        IProviderCredentialsControlHost _host;
        /// <summary>
        /// True while Reload copies stored values into the controls, so the resulting change events
        /// are not taken as user edits.
        /// </summary>
        bool _reload;

        public CredentialsUserPasswordControl()
        {
            InitializeComponent();
        }

        public void Initialize(IProviderCredentialsControlHost host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            _host = host;
        }

        public void Reload()
        {
            try
            {
                AssureTypes();
                _reload = true;
                RefreshType();
                RefreshUsername();
                RefreshPassword();
            }
            finally
            {
                // Cleared in finally so a failing refresh cannot leave all edits suppressed.
                _reload = false;
            }
        }

        /// <summary>
        /// assures the items are filled in cbType
        /// </summary>
        void AssureTypes()
        {
            // Filled once; the item order must match the enum values, as RefreshType uses the enum
            // as the index.
            if (_cbType.Items.Count == 0)
            {
                _cbType.Items.Add(Strings.LoginUsingCredentials_Text);
                _cbType.Items.Add(Strings.LoginUsingRuntimeCredentials_Text);
            }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// A non-null result from the host means the settings may now be changed.
        /// </summary>
        private bool MakeModifiable()
        {
            return _host.GetSettingsToModify() != null;
        }

        internal IProviderCredentialsUserPassword Credentials
        {
            get
            {
                return _host.GetSettingsToRead() as IProviderCredentialsUserPassword;
            }
        }

        internal void RefreshType()
        {
            _cbType.SelectedIndex = (int)Credentials.CredentialsProvision;
            // Username and password are editable only when the provision is Configured.
            _tbPassword.Enabled = _tbUsername.Enabled = Credentials.CredentialsProvision == CredentialsUserPasswordProvision.Configured;
        }

        internal void RefreshUsername()
        {
            _tbUsername.Text = Credentials.Username;
        }

        internal void RefreshPassword()
        {
            _tbPassword.Text = Credentials.Password;
        }

        private void _cbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            CredentialsUserPasswordProvision newValue = (CredentialsUserPasswordProvision)_cbType.SelectedIndex;
            // Comparing with the stored value stops a refresh by an undo action from being
            // recorded as a new edit, since the text then already equals the stored value.
            if (!_reload && newValue != Credentials.CredentialsProvision)
            {
                if (MakeModifiable())
                {
                    _host.PerformUndoAction(new CredentialsAssignProvisionTypeAction(this, newValue, Credentials.CredentialsProvision));
                }
                else
                {
                    RefreshType();
                }
            }
        }

        private void _tbUsername_TextChanged(object sender, EventArgs e)
        {
            if (!_reload && _tbUsername.Text != Credentials.Username)
            {
                if (MakeModifiable())
                {
                    _host.PerformUndoAction(new CredentialsAssignUsernameAction(this, _tbUsername.Text, Credentials.Username));
                }
                else
                {
                    RefreshUsername();
                }
            }
        }

        private void _tbPassword_TextChanged(object sender, EventArgs e)
        {
            if (!_reload && _tbPassword.Text != Credentials.Password)
            {
                if (MakeModifiable())
                {
                    _host.PerformUndoAction(new CredentialsAssignPasswordAction(this, _tbPassword.Text, Credentials.Password));
                }
                else
                {
                    RefreshPassword();
                }
            }
        }
    }

    #region UndoActions

    /// <summary>
    /// Keeps the old and new value; Undo assigns the old one and Redo the new one, each reading the
    /// current settings through the control and then refreshing it.
    /// </summary>
    internal abstract class AbstractCredentialsUndoAction<T> : IUndoableAction
    {
        protected readonly CredentialsUserPasswordControl _control;

        private readonly T _newValue;
        private readonly T _oldValue;

        protected AbstractCredentialsUndoAction(CredentialsUserPasswordControl control, T newValue, T oldValue)
        {
            _control = control;
            _newValue = newValue;
            _oldValue = oldValue;
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public object Undo()
        {
            Assign(_control.Credentials, _oldValue);
            RefreshControl();
            return null;
        }

        public object Redo()
        {
            Assign(_control.Credentials, _newValue);
            RefreshControl();
            return null;
        }

        /// <summary>
        /// Never merges, so each change event is its own undo step.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        protected abstract void Assign(IProviderCredentialsUserPassword credentials, T value);

        protected abstract void RefreshControl();

    }

    internal class CredentialsAssignProvisionTypeAction : AbstractCredentialsUndoAction<CredentialsUserPasswordProvision>
    {
        internal CredentialsAssignProvisionTypeAction(CredentialsUserPasswordControl control, CredentialsUserPasswordProvision newValue, CredentialsUserPasswordProvision oldValue)
            : base(control, newValue, oldValue)
        {
        }

        protected override void Assign(IProviderCredentialsUserPassword credentials, CredentialsUserPasswordProvision value)
        {
            credentials.CredentialsProvision = value;
        }

        protected override void RefreshControl()
        {
            _control.RefreshType();
        }
    }

    internal class CredentialsAssignUsernameAction : AbstractCredentialsUndoAction<string>
    {
        internal CredentialsAssignUsernameAction(CredentialsUserPasswordControl control, string newValue, string oldValue)
            : base(control, newValue, oldValue)
        {
        }

        protected override void Assign(IProviderCredentialsUserPassword credentials, string value)
        {
            credentials.Username = value;
        }

        protected override void RefreshControl()
        {
            _control.RefreshUsername();
        }
    }

    internal class CredentialsAssignPasswordAction : AbstractCredentialsUndoAction<string>
    {
        internal CredentialsAssignPasswordAction(CredentialsUserPasswordControl control, string newValue, string oldValue)
            : base(control, newValue, oldValue)
        {
        }

        protected override void Assign(IProviderCredentialsUserPassword credentials, string value)
        {
            credentials.Password = value;
        }

        protected override void RefreshControl()
        {
            _control.RefreshPassword();
        }
    }
    #endregion
}

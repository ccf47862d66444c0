/*
 * Offers the reset choices for a Motec device with the same controls and selection rules as
 * ResetOptionsControl8400, but with its own configuration keys and a different constructor order.
 * The constructor first locks the parameter set controls for a password-protected device, then
 * shows the CAN node reset box only for CAN or CAN safety modules, and finally applies stored user
 * values. Check box changes raise ResetOptionChanged with the Start state, and OnLoad raises it
 * once for the initial state. GetResetOptionSelection saves the choices before building the
 * selection, forcing factory loading and saving when the device is protected.
 */
using System;
using System.Windows.Forms;
using Lanrovel.AddIn.Device8400.FunctionExtensions.FactorySettings;

using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Password.Contracts.Services;
using SystemManager = Lanrovel.Engineering.SystemManager;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    /// <summary>
    /// Function extension - display generic reset control.
    /// </summary>
    public partial class ResetOptionsControl8400Motec : UserControl, IResetOptionsControl8400
    {
        /// <summary>
        /// The device passed as context; it is queried for password protection and for its Motec
        /// module.
        /// </summary>
        private IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets the IsProtected.
        /// </summary>
        private bool IsProtected { get; set; }

        /// <summary>
        /// Gets or sets the Configuration.
        /// </summary>
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// The reset option changed event.
        /// </summary>
        public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;

        /// <summary>
        /// Initializes a new instance of the ResetOptionsControl8400Motec class.
        /// </summary>
        public ResetOptionsControl8400Motec(object context)
        {
            // Creates the controls with designer defaults and hooks their handlers, so the
            // assignments below already run them while ResetOptionChanged has no subscriber yet.
            InitializeComponent();

            this.Device = (IDevice)context;
            this.IsProtected = false;

            IPasswordManager passwordManager = SystemManager.GetService<IPasswordManager>();
            // Only a device that supports passwords and is currently protected is locked; nothing
            // else changes for an unprotected device, so the password box stays enabled.
            if (passwordManager != null && passwordManager.HasPasswordFunctionality(this.Device) && passwordManager.IsProtected(this.Device))
            {
                this.checkBoxPasswordReset.Checked = true;
                // Only the Enabled states are fixed here; the check states of the disabled
                // controls are left as designed or stored, and IsProtected makes
                // GetResetOptionSelection load and save factory settings regardless.
                this.IsProtected = true;
                this.checkBoxResetParameterSet.Enabled = false;
                this.radioButtonLoadFactorySetting.Enabled = false;
                this.radioButtonLoadSavedParameterSet.Enabled = false;
                this.checkBoxSaveParameterSet.Enabled = false;
            }

            MotecDeviceModule motecDeviceModule = Utility.GetDeviceModuleForMotec(this.Device);
            // Node reset is offered only for the Can and CanSafety modules; for any other module
            // the box is unchecked and hidden so it can't count toward Start.
            bool canResetNodeAvailable = motecDeviceModule == MotecDeviceModule.Can || motecDeviceModule == MotecDeviceModule.CanSafety;
            if (canResetNodeAvailable)
            {
                checkBoxCanResetNode.Visible = true;
            }
            else
            {
                checkBoxCanResetNode.Checked = false;
                checkBoxCanResetNode.Visible = false;
            }

            this.Configuration = SystemManager.GetService<IConfiguration>();
            if (this.Configuration != null)
            {
                // Stored values are applied after the protection and module checks, so they
                // replace the check states set above, including the password box checked for a
                // protected device. The Enabled states stay, because the reset box starts checked
                // and only a stored false fires its handler, which disables the same controls.
                checkBoxPasswordReset.Checked = this.Configuration.GetValue("ResetDevicePasswordReset8400Motec", false);
                this.checkBoxResetParameterSet.Checked = this.Configuration.GetValue("ResetDeviceResetParameterSet8400Motec", true);
                this.radioButtonLoadSavedParameterSet.Checked = this.Configuration.GetValue("ApplicationLoadDefaultSettings8400Motec", false);
                // Both radio buttons share this control, so checking one clears the other; the
                // factory value comes second and wins when both stored values are true.
                this.radioButtonLoadFactorySetting.Checked = this.Configuration.GetValue("ResetDeviceLoadDefaultSettings8400Motec", true);
                this.checkBoxSaveParameterSet.Checked = this.Configuration.GetValue("ResetDeviceSaveParameterSet8400Motec", true);
                this.checkBoxDeleteLogbook.Checked = this.Configuration.GetValue("ResetDeviceDeleteLogbook8400Motec", false);
                // ANDing with availability keeps the hidden box unchecked on non-CAN modules: a
                // stored true on any other module still gives false.
                this.checkBoxCanResetNode.Checked = canResetNodeAvailable && this.Configuration.GetValue("ResetDeviceCanResetNode8400Motec", true);
                // Both stored values false leave no option checked, so factory settings are
                // selected as the fallback.
                if (this.radioButtonLoadSavedParameterSet.Checked == false && this.radioButtonLoadFactorySetting.Checked == false)
                {
                    this.radioButtonLoadFactorySetting.Checked = true;
                }
            }
        }

        /// <summary>
        /// Keeps the load choice and the save box enabled only while the parameter set reset is
        /// checked. For a protected device the box is disabled, so the handler runs only when a
        /// stored false unchecks it, and that disables them again.
        /// </summary>
        private void checkBoxResetParameterSet_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox resetDeviceStatus = sender as CheckBox;

            if (resetDeviceStatus != null)
            {
                if (resetDeviceStatus.Checked)
                {
                    this.radioButtonLoadSavedParameterSet.Enabled = true;
                    this.radioButtonLoadFactorySetting.Enabled = true;
                    this.checkBoxSaveParameterSet.Enabled = true;
                }
                else
                {
                    this.radioButtonLoadSavedParameterSet.Enabled = false;
                    this.radioButtonLoadFactorySetting.Enabled = false;
                    this.checkBoxSaveParameterSet.Enabled = false;
                }
            }

            this.FireResetOptionChanged();
        }

        /// <summary>
        /// Writes all seven choices at user scope under the Motec keys, including the CAN box,
        /// which is false when hidden; without a configuration service nothing is stored.
        /// </summary>
        private void SaveSettings()
        {
            if (this.Configuration != null)
            {
                this.Configuration.SetValue(StorageOption.User, "ResetDevicePasswordReset8400Motec", this.checkBoxPasswordReset.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceResetParameterSet8400Motec", this.checkBoxResetParameterSet.Checked);
                this.Configuration.SetValue(StorageOption.User, "ApplicationLoadDefaultSettings8400Motec", this.radioButtonLoadSavedParameterSet.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceLoadDefaultSettings8400Motec", this.radioButtonLoadFactorySetting.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceSaveParameterSet8400Motec", this.checkBoxSaveParameterSet.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceDeleteLogbook8400Motec", this.checkBoxDeleteLogbook.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceCanResetNode8400Motec", this.checkBoxCanResetNode.Checked);
            }
        }

        /// <summary>
        /// Gets the reset option selection.
        /// </summary>
        /// <returns> Returns the reset option selection </returns>
        public ResetOptionSelection8400 GetResetOptionSelection()
        {
            // Saving first makes the confirmed choices the defaults for the next Motec reset.
            this.SaveSettings();
            // IsProtected overrides the boxes: a protected device gets LoadFactorySetting and
            // SaveParameterSetAfterLoading true even when stored values left the reset or save box
            // unchecked.
            return new ResetOptionSelection8400
            {
                RemoveProtection = this.checkBoxPasswordReset.Checked,
                LoadSavedParameterSet = this.checkBoxResetParameterSet.Checked && this.radioButtonLoadSavedParameterSet.Checked,
                LoadFactorySetting = (this.checkBoxResetParameterSet.Checked && this.radioButtonLoadFactorySetting.Checked) || this.IsProtected,
                SaveParameterSetAfterLoading = (this.checkBoxResetParameterSet.Checked && this.checkBoxSaveParameterSet.Checked) || this.IsProtected,
                DeleteLogbook = this.checkBoxDeleteLogbook.Checked,
                CanResetNode = this.checkBoxCanResetNode.Checked,
            };
        }

        private void FireResetOptionChanged()
        {
            // Start needs at least one of the four action boxes. The CAN box is unchecked when
            // hidden, so on a non-CAN module with the other three unchecked, Start stays disabled.
            ResetOptionsEventArgs e = new ResetOptionsEventArgs
            {
                EnableStart = (this.checkBoxPasswordReset.Checked || this.checkBoxResetParameterSet.Checked || this.checkBoxDeleteLogbook.Checked || this.checkBoxCanResetNode.Checked) ? true : false,
                EnableClose = true
            };

            this.ResetOptionChanged?.Invoke(null, e);
        }

        private void checkBoxPasswordReset_CheckedChanged(object sender, EventArgs e)
        {
            this.FireResetOptionChanged();
        }

        private void checkBoxDeleteLogbook_CheckedChanged(object sender, EventArgs e)
        {
            this.FireResetOptionChanged();
        }

        private void checkBoxCanResetNode_CheckedChanged(object sender, EventArgs e)
        {
            this.FireResetOptionChanged();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Raised on load so a host that subscribed after construction receives the initial
            // Start state.
            this.FireResetOptionChanged();
        }
    }
}

/*
 * Shows the reset choices for a device as check boxes and two radio buttons, seeds them from
 * stored user configuration, then locks some of them when the device reports password protection.
 * Changes to the action check boxes raise ResetOptionChanged so the host can enable its start
 * button. OnLoad raises it once more, because nobody can subscribe before the constructor returns.
 * GetResetOptionSelection first writes the current choices back to configuration, then folds the
 * controls into a ResetOptionSelection8400, where a protected device always gets factory settings
 * loaded and saved.
 */
using System;
using System.Windows.Forms;
using Lanrovel.AddIn.Device8400.FunctionExtensions.FactorySettings;

using Lanrovel.Model.Device;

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
    public partial class ResetOptionsControl8400 : UserControl, IResetOptionsControl8400
    {
        /// <summary>
        /// Get or set this property to handle the IDevice.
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
        /// Initializes a new instance of the ResetOptionsControl8400 class.
        /// </summary>
        public ResetOptionsControl8400(object context)
        {
            // Must run first: it creates the controls with their designer defaults and hooks the
            // CheckedChanged handlers, so the assignments below already run those handlers while
            // ResetOptionChanged has no subscriber yet.
            InitializeComponent();

            // A context that is not an IDevice makes this cast throw InvalidCastException; a null
            // context is stored as null.
            this.Device = (IDevice)context;
            this.IsProtected = false;

            this.Configuration = SystemManager.GetService<IConfiguration>();
            if (this.Configuration != null)
            {
                // A stored false fires checkBoxResetParameterSet_CheckedChanged, which disables
                // the radio buttons and the save box until the box is checked again.
                this.checkBoxResetParameterSet.Checked = this.Configuration.GetValue("ResetDeviceResetParameterSet8400", true);
                this.radioButtonLoadSavedParameterSet.Checked = this.Configuration.GetValue("ApplicationLoadDefaultSettings8400", false);
                // Both radio buttons sit in this control, so checking one clears the other; the
                // factory value is applied last and wins when both stored values are true.
                this.radioButtonLoadFactorySetting.Checked = this.Configuration.GetValue("ResetDeviceLoadDefaultSettings8400", true);
                this.checkBoxSaveParameterSet.Checked = this.Configuration.GetValue("ResetDeviceSaveParameterSet8400", true);
                this.checkBoxDeleteLogbook.Checked = this.Configuration.GetValue("ResetDeviceDeleteLogbook8400", false);
                this.checkBoxCanResetNode.Checked = this.Configuration.GetValue("ResetDeviceCanResetNode8400", true);
                // Stored values can leave neither option checked, for example both false; falling
                // back to factory settings keeps one of the two selected.
                if (this.radioButtonLoadSavedParameterSet.Checked == false && this.radioButtonLoadFactorySetting.Checked == false)
                {
                    this.radioButtonLoadFactorySetting.Checked = true;
                }
            }

            // Without a password manager, or for a device without password support, the password
            // box keeps its designer state: unchecked and enabled.
            IPasswordManager passwordManager = SystemManager.GetService<IPasswordManager>();
            if (passwordManager != null && passwordManager.HasPasswordFunctionality(this.Device))
            {
                if (passwordManager.IsProtected(this.Device))
                {
                    // A protected device forces a full reset: parameter set reset, factory
                    // settings and saving afterwards are checked and locked, and the saved
                    // parameter set can't be chosen.
                    this.checkBoxPasswordReset.Checked = true;
                    this.IsProtected = true;
                    this.checkBoxResetParameterSet.Enabled = false;
                    // Set after the box is disabled but before its dependents are: if it flips
                    // from false to true, its handler re-enables the radio buttons and the save
                    // box, and the lines below disable them again.
                    this.checkBoxResetParameterSet.Checked = true;
                    this.radioButtonLoadFactorySetting.Enabled = false;
                    this.radioButtonLoadFactorySetting.Checked = true;
                    this.radioButtonLoadSavedParameterSet.Enabled = false;
                    this.checkBoxSaveParameterSet.Enabled = false;
                    this.checkBoxSaveParameterSet.Checked = true;
                }
                else
                {
                    // An unprotected device has no protection to remove, so the password option is
                    // locked off.
                    this.checkBoxPasswordReset.Enabled = false;
                    this.checkBoxPasswordReset.Checked = false;
                }
            }
        }

        private void SaveSettings()
        {
            if (this.Configuration != null)
            {
                this.Configuration.SetValue(StorageOption.User, "ResetDevicePasswordReset8400", this.checkBoxPasswordReset.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceResetParameterSet8400", this.checkBoxResetParameterSet.Checked);
                this.Configuration.SetValue(StorageOption.User, "ApplicationLoadDefaultSettings8400", this.radioButtonLoadSavedParameterSet.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceLoadDefaultSettings8400", this.radioButtonLoadFactorySetting.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceSaveParameterSet8400", this.checkBoxSaveParameterSet.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceDeleteLogbook8400", this.checkBoxDeleteLogbook.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceCanResetNode8400", this.checkBoxCanResetNode.Checked);
            }
        }

        /// <summary>
        /// Gets the reset option selection.
        /// </summary>
        /// <returns> Returns the reset option selection </returns>
        public ResetOptionSelection8400 GetResetOptionSelection()
        {
            // Saving here makes the confirmed choices the defaults the next time this control is
            // built.
            this.SaveSettings();
            // The parameter set options count only while the reset parameter set box is checked,
            // and IsProtected overrides them: a protected device gets LoadFactorySetting and
            // SaveParameterSetAfterLoading true whatever the boxes show, while an unprotected
            // device with that box unchecked gets all three false.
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
            // Start is enabled when at least one of the four action boxes is checked; the radio
            // buttons and the save box only refine the parameter set reset, so they neither count
            // nor raise the event. Close is always enabled.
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

        private void checkBoxResetParameterSet_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox resetDeviceStatus = sender as CheckBox;

            if (resetDeviceStatus != null)
            {
                if (resetDeviceStatus.Checked)
                {
                    // The load choice and the save box stay enabled only while the parameter set
                    // reset is checked, matching the AND with that box in GetResetOptionSelection.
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
            // Raised once on load so a host that subscribed after construction receives the
            // initial Start state; the events raised inside the constructor had no listener.
            this.FireResetOptionChanged();
        }
    }
}

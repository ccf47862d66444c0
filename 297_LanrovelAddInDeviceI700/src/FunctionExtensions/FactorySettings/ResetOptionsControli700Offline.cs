/*
 * Shows the offline reset options for an I700 device: a single parameter-set checkbox gates one
 * load-factory-settings radio button. Each change to that checkbox, and loading the control,
 * raises ResetOptionChanged so the host dialog can enable or disable its start button.
 * ResetOptionSelection turns the current check states into an offline selection that never deletes
 * the logbook.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI700.FunctionExtensions.FactorySettings
{
    public class ResetOptionsControli700Offline : UserControl, IResetOptions
    { 
        #region Fields

        private System.ComponentModel.IContainer components;
        private CheckBox checkBoxResetParameterSet;
        private RadioButton radioButtonLoadFactorySettings;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        private IDevice Device { get; }

        #endregion

        #region IResetOptions Members

        public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// The context is cast to IDevice, so any other non-null type throws InvalidCastException
        /// here. Both boxes start checked. Checking the checkbox here can already raise the change
        /// event, but handlers that subscribe after construction only see the OnLoad call.
        /// </summary>
        public ResetOptionsControli700Offline(object context)
        {
            this.InitializeComponent();
            Device = (IDevice)context;
            checkBoxResetParameterSet.Checked = true;
            radioButtonLoadFactorySettings.Checked = true;
        }

       
        /// <summary>
        /// Builds a new selection on every read. LoadFactorySetting needs both controls checked,
        /// for example checkbox off and radio on gives false. DeleteLogbook is fixed false and the
        /// state is tagged as offline.
        /// </summary>
        public ResetOptionSelectioni700 ResetOptionSelection => new ResetOptionSelectioni700
        {
            LoadFactorySetting = checkBoxResetParameterSet.Checked && radioButtonLoadFactorySettings.Checked,
            DeleteLogbook = false,
            AppliedOnlineState = OnlineState.Offline
        };

        private void checkBoxResetParameterSet_CheckedChanged(object sender, EventArgs e)
        {
            FireResetOptionChanged();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Raised again after loading so that handlers attached after the constructor receive
            // the initial button state.
            FireResetOptionChanged();
        }

        /// <summary>
        /// The radio button is only usable while the checkbox is checked. Start is enabled exactly
        /// when the checkbox is checked, and Close is always enabled.
        /// </summary>
        private void FireResetOptionChanged()
        {
            ResetOptionsEventArgs args;
            if (checkBoxResetParameterSet.Checked)
            {
                radioButtonLoadFactorySettings.Enabled = true;

                args = new ResetOptionsEventArgs
                {
                    EnableClose = true,
                    EnableStart = true
                };
            }
            else
            {
                radioButtonLoadFactorySettings.Enabled = false;

                args = new ResetOptionsEventArgs
                {
                    EnableClose = true,
                    EnableStart = false
                };
            }
            ResetOptionChanged?.Invoke(this, args);
        }

        #endregion

        #region Methods

        #region IDisposable Members

        /// <summary>
        /// The designer container is only disposed on an explicit Dispose call, not during
        /// finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResetOptionsControli700Offline));
            this.checkBoxResetParameterSet = new System.Windows.Forms.CheckBox();
            this.radioButtonLoadFactorySettings = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // checkBoxResetParameterSet
            //
            resources.ApplyResources(this.checkBoxResetParameterSet, "checkBoxResetParameterSet");
            this.checkBoxResetParameterSet.Name = "checkBoxResetParameterSet";
            this.checkBoxResetParameterSet.UseVisualStyleBackColor = true;
            this.checkBoxResetParameterSet.CheckedChanged += new System.EventHandler(this.checkBoxResetParameterSet_CheckedChanged);
            // 
            // radioButtonLoadFactorySettings
            // 
            resources.ApplyResources(this.radioButtonLoadFactorySettings, "radioButtonLoadFactorySettings");
            this.radioButtonLoadFactorySettings.Name = "radioButtonLoadFactorySettings";
            this.radioButtonLoadFactorySettings.TabStop = true;
            this.radioButtonLoadFactorySettings.UseVisualStyleBackColor = true;
            // 
            // ResetOptionsControli700Offline
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButtonLoadFactorySettings);
            this.Controls.Add(this.checkBoxResetParameterSet);
            this.Name = "ResetOptionsControli700Offline";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}

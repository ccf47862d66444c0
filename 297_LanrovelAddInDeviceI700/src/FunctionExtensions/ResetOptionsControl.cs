/*
 * Shows the online reset options for an I700 device: reset parameter set, load factory settings
 * and delete logbook. The control restores its last choices from the user configuration and keeps
 * the options consistent, so resetting the parameter set always includes deleting the logbook. On
 * every change it raises ResetOptionChanged with the start and close states for the host dialog.
 * Reading ResetOptionSelection saves the current choices back to the configuration and returns
 * them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.AddIn.DeviceI700.FunctionExtensions.FactorySettings;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI700.FunctionExtensions
{
    /// <summary>
    /// UserControl for the reset device function extension.
    /// </summary>
    public class ResetOptionsControl : UserControl, IResetOptions
    {
        #region Fields

        private IContainer components;
        private RadioButton radioButtonLoadFactorySetting;
        private CheckBox checkBoxDeleteLogbook;
        private CheckBox checkBoxResetParameterSet;
        private PictureBox pictureBoxDeleteLogbookInfo;
        private ToolTip toolTip;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        private IDevice Device { get; set; }

        /// <summary>
        /// May be null when no configuration service is registered; then nothing is restored or
        /// saved.
        /// </summary>
        private IConfiguration Configuration { get; set; }

        #endregion
        #region Constructor
        /// <summary>
        /// Standard constructor; uses components and serivces.
        /// </summary>
        public ResetOptionsControl(object context)
        {
            this.InitializeComponent();
            Device = (IDevice)context;
            // Each stored option defaults to true, matching the designer state.
            Configuration = SystemManager.GetService<IConfiguration>();
            if (Configuration != null)
            {
                checkBoxResetParameterSet.Checked = Configuration.GetValue("ResetDeviceResetParameterSetI700", true);
                radioButtonLoadFactorySetting.Checked = Configuration.GetValue("ResetDeviceLoadDefaultSettingsI700", true);
                checkBoxDeleteLogbook.Checked = Configuration.GetValue("ResetDeviceDeleteLogbookI700", true);
               // The stored radio value is restored but then forced back to checked, so this
               // option always starts checked.
               if (!radioButtonLoadFactorySetting.Checked)
                {
                    radioButtonLoadFactorySetting.Checked = true;
                }

            }
            // Called directly because restoring values that equal the designer defaults raises no
            // CheckedChanged. This applies the enable rules and the info icon state once.
            checkBoxResetParameterSet_CheckedChanged(checkBoxResetParameterSet, EventArgs.Empty);
            // The info icon sits just to the right of the logbook checkbox. It is only visible
            // while that checkbox is locked.
            pictureBoxDeleteLogbookInfo.Left = this.checkBoxDeleteLogbook.Right;
            pictureBoxDeleteLogbookInfo.Visible = !checkBoxDeleteLogbook.Enabled;
            if (!checkBoxDeleteLogbook.Enabled)
                toolTip.SetToolTip(pictureBoxDeleteLogbookInfo, Strings.HintDeleteLogbook);
        }

        /// <summary>
        /// Writes all three options with user scope under the same keys the constructor reads.
        /// </summary>
        private void SaveSettings()
        {
            if (Configuration != null)
            {
                Configuration.SetValue(StorageOption.User, "ResetDeviceResetParameterSetI700", checkBoxResetParameterSet.Checked);
                Configuration.SetValue(StorageOption.User, "ResetDeviceLoadDefaultSettingsI700", radioButtonLoadFactorySetting.Checked);
                Configuration.SetValue(StorageOption.User, "ResetDeviceDeleteLogbookI700", checkBoxDeleteLogbook.Checked);
            }
        }
        [SuppressMessage(
                    "Microsoft.Maintainability",
                    "CA1502:AvoidExcessiveComplexity",
                    Justification = "Many options lead to complex construct.")]
        public ResetOptionSelectioni700 ResetOptionSelection
        {
            // Every read persists the current choices as a side effect. Because the parameter-set
            // handler forces the logbook checkbox on, a checked parameter set yields
            // LoadFactorySetting true and DeleteLogbook true. Unchecked gives LoadFactorySetting
            // false and the user's logbook choice.
            get
            {
                SaveSettings();
                return new ResetOptionSelectioni700
                {
                    LoadFactorySetting = checkBoxResetParameterSet.Checked && radioButtonLoadFactorySetting.Checked,
                    DeleteLogbook = checkBoxDeleteLogbook.Checked
                };
            }
        }

        #endregion

        #region IResetOptions Members

        public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;

        /// <summary>
        /// Checking the parameter set forces the logbook checkbox on and locks it. Forcing it on
        /// can raise the logbook handler, so ResetOptionChanged may fire twice for one click.
        /// Unchecking unlocks the logbook checkbox but leaves it checked.
        /// </summary>
        private void checkBoxResetParameterSet_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxResetParameterSet.Checked)
            {
                radioButtonLoadFactorySetting.Enabled = true;
                checkBoxDeleteLogbook.Checked = true;
                checkBoxDeleteLogbook.Enabled = false;
            }
            else
            {
                radioButtonLoadFactorySetting.Enabled = false;
                checkBoxDeleteLogbook.Enabled = true;
            }
            RaiseResetOptionChangedEvent();
            // The info icon with its hint explains why the logbook option is locked.
            pictureBoxDeleteLogbookInfo.Visible = !checkBoxDeleteLogbook.Enabled;
            if (!checkBoxDeleteLogbook.Enabled)
                toolTip.SetToolTip(pictureBoxDeleteLogbookInfo, Strings.HintDeleteLogbook);
        }

        private void RaiseResetOptionChangedEvent()
        {
            ResetOptionsEventArgs args;
            // Start is disabled only when nothing would be done. For example, parameter set off
            // and logbook off gives EnableStart false, while either one on gives true. Close is
            // always enabled.
            if (!checkBoxResetParameterSet.Checked && !checkBoxDeleteLogbook.Checked)
            {
                args = new ResetOptionsEventArgs()
                {
                    EnableClose = true,
                    EnableStart = false
                };
            }
            else
            {
                args = new ResetOptionsEventArgs()
                {
                    EnableClose = true,
                    EnableStart = true
                };
            }
            ResetOptionChanged?.Invoke(this, args);
        }

        private void checkBoxDeleteLogbook_CheckedChanged(object sender, EventArgs e)
        {
            RaiseResetOptionChangedEvent();
        }

        /// <summary>
        /// Raised again on load so that handlers subscribed after construction get the initial
        /// state.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RaiseResetOptionChangedEvent();
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// The container owns the tooltip, so disposing it also releases the tooltip.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResetOptionsControl));
            this.radioButtonLoadFactorySetting = new System.Windows.Forms.RadioButton();
            this.checkBoxDeleteLogbook = new System.Windows.Forms.CheckBox();
            this.checkBoxResetParameterSet = new System.Windows.Forms.CheckBox();
            this.pictureBoxDeleteLogbookInfo = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeleteLogbookInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // radioButtonLoadFactorySetting
            // 
            resources.ApplyResources(this.radioButtonLoadFactorySetting, "radioButtonLoadFactorySetting");
            this.radioButtonLoadFactorySetting.Checked = true;
            this.radioButtonLoadFactorySetting.Name = "radioButtonLoadFactorySetting";
            this.radioButtonLoadFactorySetting.TabStop = true;
            this.radioButtonLoadFactorySetting.UseVisualStyleBackColor = true;
            // 
            // checkBoxDeleteLogbook
            // 
            resources.ApplyResources(this.checkBoxDeleteLogbook, "checkBoxDeleteLogbook");
            this.checkBoxDeleteLogbook.Checked = true;
            this.checkBoxDeleteLogbook.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDeleteLogbook.Name = "checkBoxDeleteLogbook";
            this.checkBoxDeleteLogbook.UseVisualStyleBackColor = true;
            this.checkBoxDeleteLogbook.CheckedChanged += new System.EventHandler(this.checkBoxDeleteLogbook_CheckedChanged);
            // 
            // checkBoxResetParameterSet
            // 
            this.checkBoxResetParameterSet.Checked = true;
            this.checkBoxResetParameterSet.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxResetParameterSet, "checkBoxResetParameterSet");
            this.checkBoxResetParameterSet.Name = "checkBoxResetParameterSet";
            this.checkBoxResetParameterSet.UseVisualStyleBackColor = true;
            this.checkBoxResetParameterSet.CheckedChanged += new System.EventHandler(this.checkBoxResetParameterSet_CheckedChanged);
            // 
            // pictureBoxDeleteLogbookInfo
            // 
            this.pictureBoxDeleteLogbookInfo.Image = global::Lanrovel.AddIn.DeviceI700.Properties.Resources.info;
            resources.ApplyResources(this.pictureBoxDeleteLogbookInfo, "pictureBoxDeleteLogbookInfo");
            this.pictureBoxDeleteLogbookInfo.Name = "pictureBoxDeleteLogbookInfo";
            this.pictureBoxDeleteLogbookInfo.TabStop = false;
            // 
            // ResetOptionsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.pictureBoxDeleteLogbookInfo);
            this.Controls.Add(this.radioButtonLoadFactorySetting);
            this.Controls.Add(this.checkBoxDeleteLogbook);
            this.Controls.Add(this.checkBoxResetParameterSet);
            this.Name = "ResetOptionsControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeleteLogbookInfo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

/*
 * Hosts the reset options for one device as a Windows Forms user control. The constructor fills
 * the boxes from user configuration and falls back to the designer defaults when no configuration
 * service exists. The handler on the reset box turns the parameter set choices on or off. Reading
 * ResetOptionSelection stores every choice back under the same keys and returns flags in which the
 * parameter set options count only while the reset box is checked.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Devicei400.FunctionExtensions.FactorySettings
{
    public partial class ResetOptionsControli400 : UserControl
    {
        private IDevice Device { get; set; }
        private IConfiguration Configuration { get; set; }

        public ResetOptionsControli400(object context)
        {
            InitializeComponent();

            // A context that is not an IDevice throws here, so the control cannot be built for
            // other objects.
            Device = (IDevice)context;
            Configuration = Lanrovel.Engineering.SystemManager.GetService<IConfiguration>();

            if (Configuration != null)
            {
                // The designer checks this box before wiring its handler, so the handler runs only
                // when the stored value is false, and it then disables the dependent options.
                this.checkBoxResetParameterSet.Checked = Configuration.GetValue("ResetDeviceResetParameterSetI400", true);
                // Checking a radio button unchecks its siblings, so stored values normally leave
                // exactly one of the three selected.
                this.radioButtonLoadSavedParameterSet.Checked = Configuration.GetValue("ResetDeviceLoadSavedParameterSetI400", false);
                this.radioButtonLoadOemParameterSet.Checked = Configuration.GetValue("ResetDeviceLoadOemParameterSetI400", false);
                this.radioButtonLoadFactorySetting.Checked = Configuration.GetValue("ResetDeviceLoadDefaultSettingsI400", true);
                this.checkBoxSaveParameterSet.Checked = Configuration.GetValue("ResetDeviceSaveParameterSetI400", true);
                this.checkBoxDeleteLogbook.Checked = Configuration.GetValue("ResetDeviceDeleteLogbookI400", false);
                this.checkBoxDeletePLCApplication.Checked = Configuration.GetValue("ResetDeviceDeletePLCApplicationI400", false);
                this.checkBoxEnable.Checked = Configuration.GetValue("ResetDeviceEnableI400", true);

                // Setting a radio button to false never selects another one, so if all three
                // stored values are false, the factory setting is chosen again.
                if (!this.radioButtonLoadSavedParameterSet.Checked && !this.radioButtonLoadOemParameterSet.Checked && !this.radioButtonLoadFactorySetting.Checked)
                {
                    this.radioButtonLoadFactorySetting.Checked = true;
                }
            }

            // The option to delete the control application is offered only when the device has
            // parameter 0x2022/0x31; otherwise the box is cleared as well.
            if (Lanrovel.Engineering.SystemManager.GetService<IParameterManager>()?.GetParameter(Device, new IndexId(0x2022, 0x31)) == null)
            {
                // Clearing the box as well makes SaveSettings store false, so the option stays off
                // for this device.
                checkBoxDeletePLCApplication.Enabled = false;
                checkBoxDeletePLCApplication.Checked = false;
            }
        }

        /// <summary>
        /// Wired only to the reset box. It changes only whether the options can be used, not
        /// whether they are checked; the property getter masks them instead.
        /// </summary>
        private void checkBoxDefaultSettings_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                if (checkBox.Checked)
                {
                    radioButtonLoadSavedParameterSet.Enabled = true;
                    radioButtonLoadOemParameterSet.Enabled = true;
                    radioButtonLoadFactorySetting.Enabled = true;
                    checkBoxSaveParameterSet.Enabled = true;
                }
                else
                {
                    radioButtonLoadSavedParameterSet.Enabled = false;
                    radioButtonLoadOemParameterSet.Enabled = false;
                    radioButtonLoadFactorySetting.Enabled = false;
                    checkBoxSaveParameterSet.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Writes all eight choices to user storage under the keys the constructor reads, so the
        /// next control starts with these values.
        /// </summary>
        private void SaveSettings()
        {
            if (this.Configuration != null)
            {
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceResetParameterSetI400", this.checkBoxResetParameterSet.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceLoadSavedParameterSetI400", this.radioButtonLoadSavedParameterSet.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceLoadOemParameterSetI400", this.radioButtonLoadOemParameterSet.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceLoadDefaultSettingsI400", this.radioButtonLoadFactorySetting.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceSaveParameterSetI400", this.checkBoxSaveParameterSet.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceDeleteLogbookI400", this.checkBoxDeleteLogbook.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceDeletePLCApplicationI400", this.checkBoxDeletePLCApplication.Checked);
                this.Configuration.SetValue(StorageOption.User, "ResetDeviceEnableI400", this.checkBoxEnable.Checked);
            }
        }

        public ResetOptionSelectioni400 ResetOptionSelection
        {
            get
            {
                // Each read of this property also saves the settings, so reading it has a side
                // effect.
                this.SaveSettings();
                // For example, with the reset box unchecked and the saved set selected,
                // LoadSavedParameterSet is false, while DeleteLogbook, DeletePLCApplication and
                // Enable pass through unchanged.
                return new ResetOptionSelectioni400()
                {
                    LoadSavedParameterSet = checkBoxResetParameterSet.Checked && radioButtonLoadSavedParameterSet.Checked,
                    LoadOemParameterSet = checkBoxResetParameterSet.Checked && radioButtonLoadOemParameterSet.Checked,
                    LoadFactorySetting = checkBoxResetParameterSet.Checked && radioButtonLoadFactorySetting.Checked,
                    SaveParameterSetAfterLoading = checkBoxResetParameterSet.Checked && checkBoxSaveParameterSet.Checked,
                    DeleteLogbook = checkBoxDeleteLogbook.Checked,
                    DeletePLCApplication = checkBoxDeletePLCApplication.Checked,
                    Enable = checkBoxEnable.Checked
                };
            }
        }
    }
}

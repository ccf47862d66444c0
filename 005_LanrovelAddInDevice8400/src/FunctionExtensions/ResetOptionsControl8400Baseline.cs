/*
 * A Windows Forms user control that lets the user pick device reset options. The constructor seeds
 * its check boxes and radio buttons from user configuration. Check-change handlers enable or
 * disable the dependent controls and raise ResetOptionChanged so a host can enable or disable its
 * Start button. GetResetOptionSelection writes the current state back to configuration and then
 * packs it into a selection object. In that object the two load choices and the save-after-loading
 * choice count only when the reset-parameter-set box is checked.
 */
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using SystemManager = Lanrovel.Engineering.SystemManager;
using Lanrovel.Model.Device;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions;

/// <summary>
/// user control for reset options
/// </summary>
public class ResetOptionsControl8400Baseline : UserControl
{
    /// <summary>
    /// the devices
    /// </summary>
    private IDevice Device { get; set; }

    /// <summary>
    /// the configuration
    /// </summary>
    private IConfiguration Configuration { get; set; }

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="context">selected node, context</param>
    public ResetOptionsControl8400Baseline(object context)
    {
        InitializeComponent();

        // A context that is not an IDevice throws InvalidCastException here. A null context passes
        // through as null.
        Device = (IDevice)context;
        // If no configuration service is returned, the designer defaults stay in place: all four
        // check boxes checked and the factory-setting radio button selected.
        Configuration = SystemManager.GetService<IConfiguration>();

        if (Configuration != null)
        {
            //load default settings
            checkBoxResetParameterSet.Checked = Configuration.GetValue("ResetDeviceResetParameterSet8400Base", true);
            // Both radio buttons sit in the same parent, so checking one clears the other. If both
            // stored values are true, the factory-setting line runs last and wins. If both are
            // false, none is selected, which the check below repairs.
            radioButtonLoadSavedParameterSet.Checked = Configuration.GetValue("ApplicationLoadDefaultSettings8400Base", false);
            radioButtonLoadFactorySetting.Checked = Configuration.GetValue("ResetDeviceLoadDefaultSettings8400Base", true);
            // Changing a box away from its designer value raises its CheckedChanged handler here.
            // If the reset-parameter-set box loads as false, its handler disables the dependent
            // controls. The event it raises has no subscriber yet.
            checkBoxSaveParameterSet.Checked = Configuration.GetValue("ResetDeviceSaveParameterSet8400Base", true);
            checkBoxDeleteLogbook.Checked = Configuration.GetValue("ResetDeviceDeleteLogbook8400Base", false);
            checkBoxCanResetNode.Checked = Configuration.GetValue("ResetDeviceCanResetNode8400Base", true);

            //validate radio button status
            if (!radioButtonLoadSavedParameterSet.Checked && !radioButtonLoadFactorySetting.Checked)
                radioButtonLoadFactorySetting.Checked = true;
        }
    }

    /// <summary>
    /// default settings check box check changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void checkBoxDefaultSettings_CheckedChanged( object sender, EventArgs e )
    {
        // Only checkBoxResetParameterSet is wired to this handler.
        if ( sender is CheckBox control )
        {
            if ( control.Checked )
            {
                // The dependent controls keep their Checked values while disabled.
                // GetResetOptionSelection ignores those values when the parent box is unchecked.
                radioButtonLoadSavedParameterSet.Enabled = true;
                radioButtonLoadFactorySetting.Enabled = true;
                checkBoxSaveParameterSet.Enabled = true;
            }
            else
            {
                radioButtonLoadSavedParameterSet.Enabled = false;
                radioButtonLoadFactorySetting.Enabled = false;
                checkBoxSaveParameterSet.Enabled = false;
            }
        }
        // Raised even if the sender is not a CheckBox, so the host always re-evaluates its
        // buttons.
        FireResetOptionChanged();
    }

    /// <summary>
    /// store reset device selections for gui of services of next time
    /// </summary>
    private void SaveSettings()
    {
        //get the settings of the settings.[User/Machine].xml-file
        if ( Configuration != null )
        {
            //Save Data
            //load default settings
            Configuration.SetValue(StorageOption.User, "ResetDeviceResetParameterSet8400Base", checkBoxResetParameterSet.Checked);
            // Both radio states are stored. The constructor's restore order and fallback then
            // decide which one ends up selected.
            Configuration.SetValue(StorageOption.User, "ApplicationLoadDefaultSettings8400Base", radioButtonLoadSavedParameterSet.Checked);
            Configuration.SetValue(StorageOption.User, "ResetDeviceLoadDefaultSettings8400Base", radioButtonLoadFactorySetting.Checked);
            Configuration.SetValue(StorageOption.User, "ResetDeviceSaveParameterSet8400Base", checkBoxSaveParameterSet.Checked);
            Configuration.SetValue(StorageOption.User, "ResetDeviceDeleteLogbook8400Base", checkBoxDeleteLogbook.Checked);
            Configuration.SetValue(StorageOption.User, "ResetDeviceCanResetNode8400Base", checkBoxCanResetNode.Checked);
        }
    }

    /// <summary>
    /// return the reset option selections
    /// </summary>
    /// <returns>reset option selections</returns>
    public ResetOptionSelection8400Baseline GetResetOptionSelection()
    {
        // Each call persists the current choices as the user defaults for the next time the
        // control is built.
        SaveSettings();
        // With reset-parameter-set unchecked, factory setting selected and save checked, this
        // yields LoadFactorySetting false and SaveParameterSetAfterLoading false. DeleteLogbook
        // and CanResetNode are copied unmasked.
        return new ResetOptionSelection8400Baseline
        {
            LoadSavedParameterSet = (checkBoxResetParameterSet.Checked && radioButtonLoadSavedParameterSet.Checked),
            LoadFactorySetting = (checkBoxResetParameterSet.Checked && radioButtonLoadFactorySetting.Checked),
            SaveParameterSetAfterLoading = (checkBoxResetParameterSet.Checked && checkBoxSaveParameterSet.Checked),
            DeleteLogbook = checkBoxDeleteLogbook.Checked,
            CanResetNode = checkBoxCanResetNode.Checked
        };
    }

    /// <summary>
    /// check box delete logbook changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void checkBoxDeleteLogbook_CheckedChanged( object sender, EventArgs e )
    {
        FireResetOptionChanged();
    }

    private void checkBoxCanResetNode_CheckedChanged( object sender, EventArgs e )
    {
        FireResetOptionChanged();
    }

    /// <summary>
    /// fire the event for reset option changes, to enable or disable the buttons OK and Start
    /// </summary>
    private void FireResetOptionChanged()
    {
        ResetOptionsEventArgs eventArgs = new();
        // Start is enabled when at least one of the three top-level boxes is checked. With all
        // three unchecked, EnableStart is false. The sub-options do not affect it.
        if ( checkBoxResetParameterSet.Checked || checkBoxDeleteLogbook.Checked || checkBoxCanResetNode.Checked )
            eventArgs.EnableStart = true;
        else
            eventArgs.EnableStart = false;
        // Close stays enabled in every case.
        eventArgs.EnableClose = true;

        // The sender passed is null, not this control, so handlers cannot tell which control
        // raised the event from sender.
        ResetOptionChanged?.Invoke( null, eventArgs );
    }

    /// <summary>
    /// user control is loaded
    /// </summary>
    protected override void OnLoad( EventArgs e )
    {
        base.OnLoad( e );
        // Raising once after load lets a host that subscribed after construction set its buttons
        // to match the restored settings.
        FireResetOptionChanged();
    }

    /// <summary>
    /// the changed event to enable and disable buttons in the frame application
    /// </summary>
    public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
        if ( disposing && ( components != null ) )
        {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResetOptionsControl8400Baseline));
        radioButtonLoadFactorySetting = new RadioButton();
        radioButtonLoadSavedParameterSet = new RadioButton();
        checkBoxCanResetNode = new CheckBox();
        checkBoxDeleteLogbook = new CheckBox();
        checkBoxSaveParameterSet = new CheckBox();
        checkBoxResetParameterSet = new CheckBox();
        SuspendLayout();
        //
        // radioButtonLoadFactorySetting
        //
        resources.ApplyResources(radioButtonLoadFactorySetting, "radioButtonLoadFactorySetting");
        radioButtonLoadFactorySetting.Checked = true;
        radioButtonLoadFactorySetting.Name = "radioButtonLoadFactorySetting";
        radioButtonLoadFactorySetting.TabStop = true;
        radioButtonLoadFactorySetting.UseVisualStyleBackColor = true;
        //
        // radioButtonLoadSavedParameterSet
        //
        resources.ApplyResources(radioButtonLoadSavedParameterSet, "radioButtonLoadSavedParameterSet");
        radioButtonLoadSavedParameterSet.Name = "radioButtonLoadSavedParameterSet";
        radioButtonLoadSavedParameterSet.TabStop = true;
        radioButtonLoadSavedParameterSet.UseVisualStyleBackColor = true;
        //
        // checkBoxCanResetNode
        //
        checkBoxCanResetNode.Checked = true;
        checkBoxCanResetNode.CheckState = CheckState.Checked;
        resources.ApplyResources(checkBoxCanResetNode, "checkBoxCanResetNode");
        checkBoxCanResetNode.Name = "checkBoxCanResetNode";
        checkBoxCanResetNode.UseVisualStyleBackColor = true;
        checkBoxCanResetNode.CheckedChanged += checkBoxCanResetNode_CheckedChanged;
        //
        // checkBoxDeleteLogbook
        //
        checkBoxDeleteLogbook.Checked = true;
        checkBoxDeleteLogbook.CheckState = CheckState.Checked;
        resources.ApplyResources(checkBoxDeleteLogbook, "checkBoxDeleteLogbook");
        checkBoxDeleteLogbook.Name = "checkBoxDeleteLogbook";
        checkBoxDeleteLogbook.UseVisualStyleBackColor = true;
        checkBoxDeleteLogbook.CheckedChanged += checkBoxDeleteLogbook_CheckedChanged;
        //
        // checkBoxSaveParameterSet
        //
        checkBoxSaveParameterSet.Checked = true;
        checkBoxSaveParameterSet.CheckState = CheckState.Checked;
        resources.ApplyResources(checkBoxSaveParameterSet, "checkBoxSaveParameterSet");
        checkBoxSaveParameterSet.Name = "checkBoxSaveParameterSet";
        checkBoxSaveParameterSet.UseVisualStyleBackColor = true;
        //
        // checkBoxResetParameterSet
        //
        checkBoxResetParameterSet.Checked = true;
        checkBoxResetParameterSet.CheckState = CheckState.Checked;
        resources.ApplyResources(checkBoxResetParameterSet, "checkBoxResetParameterSet");
        checkBoxResetParameterSet.Name = "checkBoxResetParameterSet";
        checkBoxResetParameterSet.UseVisualStyleBackColor = true;
        checkBoxResetParameterSet.CheckedChanged += checkBoxDefaultSettings_CheckedChanged;
        //
        // ResetOptionsControl8400Baseline
        //
        AutoScaleMode = AutoScaleMode.Inherit;
        Controls.Add(radioButtonLoadFactorySetting);
        Controls.Add(radioButtonLoadSavedParameterSet);
        Controls.Add(checkBoxCanResetNode);
        Controls.Add(checkBoxDeleteLogbook);
        Controls.Add(checkBoxSaveParameterSet);
        Controls.Add(checkBoxResetParameterSet);
        Name = "ResetOptionsControl8400Baseline";
        resources.ApplyResources(this, "$this");
        ResumeLayout(false);
        PerformLayout();
    }
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// The two radio buttons are the only ones in this control, so together they form one exclusive
    /// group.
    /// </summary>
    private RadioButton radioButtonLoadFactorySetting;
    private RadioButton radioButtonLoadSavedParameterSet;
    private CheckBox checkBoxCanResetNode;
    private CheckBox checkBoxDeleteLogbook;
    private CheckBox checkBoxSaveParameterSet;
    /// <summary>
    /// This box gates the two radio buttons and the save box, both in the UI and in the returned
    /// selection.
    /// </summary>
    private CheckBox checkBoxResetParameterSet;
}

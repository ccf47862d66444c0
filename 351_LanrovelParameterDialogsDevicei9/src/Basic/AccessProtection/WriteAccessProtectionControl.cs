using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.GuiToolbox;
using Lanrovel.Model.ProjectManager;

using System;
using System.Globalization;
using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.AccessProtection
{
  /// <summary>
  /// Write access protection dialog
  /// </summary>
  public partial class WriteAccessProtectionControl : ParameterDialogBase
  {
    #region members
    private bool isViewOnlyMode;
    private RadioButton lastCheckedRadiobutton;
    private bool ignorePin1Event;
    private bool ignorePin2Event;
    private bool ignoreEvent;
    private int lastSelection;
    private short pin1;
    private short pin2;
    #endregion

    #region properties

    /// <summary>
    /// Gets ParameterManager service
    /// </summary>
    IIndexParameterManager ParameterManager { get; }

    /// <summary>
    /// Gets Communication service
    /// </summary>
    ICommunication Communication { get; }

    /// <summary>
    /// Gets ConnectionManager service
    /// </summary>
    IConnectionManager ConnectionManager { get; }

    /// <summary>
    /// Gets WriteAccessProtectionManager service
    /// </summary>
    IWriteAccessProtectionManager WriteAccessProtectionManager { get; }
    #endregion

    #region ctor
    public WriteAccessProtectionControl()
    {
      this.InitializeComponent();
      this.pictureBoxLoginLogout.Image = global::Lanrovel.Common.Resources.Icons_32x32.ic_login_logout_32x32;
      this.MapLabelsToRadioButtons();

      // In the designer or before system start-up the services stay null; OnShow and
      // SelectRadioButton check for that.
      if (!Engineering.SystemManager.IsInitialized)
      {
        return;
      }
      this.ParameterManager = Engineering.SystemManager.GetService<IIndexParameterManager>();
      this.Communication = Engineering.SystemManager.GetService<ICommunication>();
      this.ConnectionManager = Engineering.SystemManager.GetService<IConnectionManager>();
      this.WriteAccessProtectionManager = Engineering.SystemManager.GetService<IWriteAccessProtectionManager>();
    }
    #endregion

    #region overridden methods
    public override void Initialize(Model.Device.IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
    {
      base.Initialize(device, description, container);

      var applicationController = Engineering.SystemManager.GetService<IApplicationController>();
      // A missing application controller counts as not view-only.
      this.isViewOnlyMode = applicationController?.IsSwitchSet(ApplicationSwitches.ParameterSetViewOnly) ?? false;

      var connection = this.ConnectionManager.GetConnection(base.Device);

      // With a connection the buttons stay as set, and OnShow enables them from the live
      // protection state. Without one the dialog is forced view-only and the buttons are disabled.
      if (connection != null)
      {
        return;
      }

      // no connectiin, set the view only mode
      this.isViewOnlyMode = true;
      this.EnableDisableRadioButtons(WriteProtectionState.Unknown);
    }

    /// <summary>
    /// Executed when dialog is shown
    /// </summary>
    public override void OnShow()
    {
      base.OnShow();

      this.SelectRadioButton();

      if (this.WriteAccessProtectionManager == null)
      {
        return;
      }

      // Subscribed on show and removed on hide and in Dispose, so a hidden dialog does not react
      // to state changes.
      this.WriteAccessProtectionManager.WriteAccessProtectionStateChanged += this.WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
      this.EnableDisableRadioButtons(this.WriteAccessProtectionManager.GetWriteAccessProtectionState(base.Device));
    }

    /// <summary>
    /// Executed when dialog is hidden
    /// </summary>
    public override void OnHide()
    {
      base.OnHide();

      if (this.WriteAccessProtectionManager == null)
      {
        return;
      }

      this.WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= this.WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
    }

    private void WriteAccessProtectionManager_WriteAccessProtectionStateChanged(object sender, global::Lanrovel.Model.Device.DeviceEventArgs e)
    {
      // The event can carry any device; only a change of this dialog's device is applied.
      if (e?.Device != base.Device)
      {
        return;
      }

      this.EnableDisableRadioButtons(this.WriteAccessProtectionManager.GetWriteAccessProtectionState(e.Device));
    }
    #endregion

    #region private methods
    /// <summary>
    /// Eventhandler when a radio button has changed to checked or unchecked state
    /// </summary>
    /// <param name="sender">The sender of the event (RadioButton)</param>
    /// <param name="e">The event arguments</param>
    private void radioButton_CheckedChanged(object sender, EventArgs e)
    {
      var radioButton = sender as RadioButton;
      if (radioButton == null)
      {
        return;
      }

      // In a radio group the previously checked button raises CheckedChanged with Checked false
      // before the new one raises it with true, so the button being left is remembered for a
      // cancelled PIN dialog.
      if (!radioButton.Checked)
      {
        // While a programmatic check is in progress, the button being left must not overwrite
        // lastCheckedRadiobutton.
        if (this.ignoreEvent)
        {
          return;
        }

        this.lastCheckedRadiobutton = radioButton;
        return;
      }

      // Reached when the code itself checked a button through CheckRadioButton or a cancelled PIN
      // dialog; the flag is cleared here, so it covers only one checked transition.
      if (this.ignoreEvent)
      {
        this.ignoreEvent = false;
        return;
      }

      // Tag strings "0".."3" set in the designer double as the selection index here, in
      // lastSelection and in CheckLastSelectedRadioButton; changing a Tag breaks all three.
      var selection = global::System.Convert.ToInt16(radioButton.Tag, CultureInfo.InvariantCulture);

      switch (selection)
      {
        case 0: // Full write access
          // Full access writes both pins as 0 without logging off.
          this.WritePins(0, 0, selection);
          break;

        case 1: // Favorites only
          {
            var pinDialog = new PinDefinitionForm();
            pinDialog.Initialize(PinDefinitionForm.PinSelection.Pin1);
            var result = pinDialog.ShowDialog(this);
            if (result == DialogResult.OK)
            {
              this.WritePinsAndLogout(pinDialog.Pin, 0, selection);
              return;
            }

            // Cancelling the PIN dialog re-checks the previous button; the flag stops that check
            // from opening another dialog or writing pins.
            this.ignoreEvent = true;
            this.lastCheckedRadiobutton.Checked = true;
          }

          break;

        case 2: // No
          {
            var pinDialog = new PinDefinitionForm();
            pinDialog.Initialize(PinDefinitionForm.PinSelection.Pin2);
            var result = pinDialog.ShowDialog(this);
            if (result == DialogResult.OK)
            {
              this.WritePinsAndLogout(0, pinDialog.Pin, selection);
              return;
            }

            this.ignoreEvent = true;
            this.lastCheckedRadiobutton.Checked = true;
          }

          break;

        case 3: // No favorites only
          {
            var pinDialog = new Pin1And2DefinitionForm();
            var result = pinDialog.ShowDialog(this);
            if (result == DialogResult.OK)
            {
              this.WritePinsAndLogout(pinDialog.Pin1, pinDialog.Pin2, selection);
              return;
            }

            this.ignoreEvent = true;
            this.lastCheckedRadiobutton.Checked = true;
          }

          break;
      }
    }

    /// <summary>
    /// Writes the Pins into the device and executes Logout
    /// </summary>
    /// <param name="fPin1">The value for Pin 1</param>
    /// <param name="fPin2">The value for Pin 2</param>
    /// <param name="selection">The selection in the radio button group</param>
    private void WritePinsAndLogout(int fPin1, int fPin2, int selection)
    {
      // When a PIN is already set, both pins are first written as 0 and then set to the new
      // values. The two ignore flags swallow the next notification from each parameter component
      // so the radio buttons are not re-selected while that zero value is reported.
      if (this.lastSelection != 0)
      {
        this.ignorePin1Event = true;
        this.ignorePin2Event = true;
        // first write both pins to 0
        this.WritePins(0, 0, selection);
      }

      // Logoff follows the pin write in both the online and offline path, and also when the online
      // write reported an error.
      this.WritePins(fPin1, fPin2, selection);
      this.LogOff();
    }

    /// <summary>
    /// Executes the Logout
    /// </summary>
    public void LogOff()
    {
      // Logoff is a write of 0 to index 0x203F subindex 0; it goes through ParameterManager
      // whether or not a connection exists.
      var writeAccessProtectionControlLogoutParameter = this.ParameterManager.GetIndexParameter(this.Device, 0x203F, 0); // log off
      var writeAccessPasswordPasswordParameter = this.ParameterManager.CreateParameterValue(writeAccessProtectionControlLogoutParameter, null, (short)0); // log off
      this.ParameterManager.Write(writeAccessPasswordPasswordParameter);
    }

    /// <summary>
    /// Writes the Pins into the device
    /// </summary>
    /// <param name="fPin1">The value for Pin 1</param>
    /// <param name="fPin2">The value for Pin 2</param>
    /// <param name="selectedRadioButtonIndex">The index of the selected radio button</param>
    private void WritePins(int fPin1, int fPin2, int selectedRadioButtonIndex)
    {
      // Online the pins go straight to the device as Signed8 items at 0x203D and 0x203E; offline
      // they are written into the device model instead.
      var connection = this.ConnectionManager.GetConnection(this.Device);

      if (connection != null)
      {
        var result1 = this.Communication.CreateItemDefinitionByIndex(connection, 0x203D, 0, ItemDataType.Signed8, 0);
        var result2 = this.Communication.Write(connection.Channel, result1.ResultObject, fPin1);

        var result3 = this.Communication.CreateItemDefinitionByIndex(connection, 0x203E, 0, ItemDataType.Signed8, 0);
        var result4 = this.Communication.Write(connection.Channel, result3.ResultObject, fPin2);

        // lastSelection changes only after both online writes succeed; on error the button
        // matching the previous mode is checked again. Offline, lastSelection is left unchanged.
        if (result2.HasError || result4.HasError)
        {
          // revert view - radiobutton checked
          this.CheckLastSelectedRadioButton();
        }
        else
        {
          this.lastSelection = selectedRadioButtonIndex;
        }
      }
      else
      {
        this.WriteOfflinePins(fPin1, fPin2);
      }
    }

    /// <summary>
    /// Writes the Pin values in the device model
    /// </summary>
    /// <param name="fPin1">The value for Pin 1</param>
    /// <param name="fPin2">The value for Pin 2</param>
    private void WriteOfflinePins(int fPin1, int fPin2)
    {
      var parameterValues = new System.Collections.Generic.List<IParameterValue>();

      var parameter = this.ParameterManager.GetIndexParameter(this.Device, 0x203D, 0);
      // The int PIN is converted to whatever type the parameter declares, so it must fit that type
      // or ChangeType throws.
      object tempParameterValue = global::System.Convert.ChangeType(fPin1, parameter.ValueDataType, CultureInfo.InvariantCulture);
      var parameterValue = this.ParameterManager.CreateParameterValue(parameter, null, tempParameterValue);
      parameterValues.Add(parameterValue);

      parameter = this.ParameterManager.GetIndexParameter(this.Device, 0x203E, 0);
      tempParameterValue = global::System.Convert.ChangeType(fPin2, parameter.ValueDataType, CultureInfo.InvariantCulture);
      parameterValue = this.ParameterManager.CreateParameterValue(parameter, null, tempParameterValue);
      parameterValues.Add(parameterValue);

      this.ParameterManager.Write(parameterValues);
    }

    /// <summary>
    /// Takes the current selected write access mode and adapts the radio buttons accordingly. In addition, the radio buttons are enabled/disabled depending on the write access protection state
    /// </summary>
    /// <param name="writeProtectionState">current write protection state</param>
    private void EnableDisableRadioButtons(WriteProtectionState writeProtectionState)
    {
      // The buttons are editable only when the dialog is not view-only and the device reports
      // WriteProtectionState.Inactive; any other state, including Unknown, disables all four.
      var enabled = (!this.isViewOnlyMode) && (writeProtectionState == WriteProtectionState.Inactive);

      this.radioButtonFavoritesOnly.Enabled = enabled;
      this.radioButtonFullWriteAccess.Enabled = enabled;
      this.radioButtonNo.Enabled = enabled;
      this.radioButtonNoFavoritesOnly.Enabled = enabled;
    }

    /// <summary>
    /// Check/Uncheck a radio button depending on the parameter setting
    /// </summary>
    private void SelectRadioButton()
    {
      // Without services (SystemManager not initialized) no button is preselected.
      if (this.ParameterManager == null)
      {
        return;
      }

      // pin1 = 0 and pin2 = 0 means full access, only pin2 set means no access, only pin1 set
      // means favourites only, both set means the combined mode.
      if (this.pin1 == 0)
      {
        // allow full Write access
        if (this.pin2 == 0)
        {
          if (!this.radioButtonFullWriteAccess.Checked)
          {
            // full Write access
            this.CheckRadioButton(this.radioButtonFullWriteAccess);
          }
        }
        else
        {
          if (!this.radioButtonNo.Checked)
          {
            // No access
            this.CheckRadioButton(this.radioButtonNo);
          }
        }
      }
      else
      {
        // allow only freigegebene
        if (this.pin2 == 0)
        {
          if (!this.radioButtonFavoritesOnly.Checked)
          {
            // Favorites only
            this.CheckRadioButton(this.radioButtonFavoritesOnly);
          }
        }
        else
        {
          if (!this.radioButtonNoFavoritesOnly.Checked)
          {
            // No favorites only
            this.CheckRadioButton(this.radioButtonNoFavoritesOnly);
          }
        }
      }
    }

    /// <summary>
    /// Check a radio button and sets the ignore event property
    /// </summary>
    /// <param name="radioButton">The radio button which should be checked</param>
    private void CheckRadioButton(RadioButton radioButton)
    {
      // Prevents the resulting CheckedChanged from treating this as a user choice and opening a
      // PIN dialog.
      this.ignoreEvent = !radioButton.Checked;
      radioButton.Checked = true;
    }

    /// <summary>
    /// Checks the last checked radio button
    /// </summary>
    private void CheckLastSelectedRadioButton()
    {
      // Checking goes through CheckRadioButton, so the restored button does not go through the
      // normal selection path again.
      switch (this.lastSelection)
      {
        case 0 :
          this.CheckRadioButton(this.radioButtonFullWriteAccess);
          break;

        case 1 :
          this.CheckRadioButton(this.radioButtonFavoritesOnly);
          break;

        case 2 :
          this.CheckRadioButton(this.radioButtonNo);
          break;

        case 3 :
          this.CheckRadioButton(this.radioButtonNoFavoritesOnly);
          break;
      }
    }

    /// <summary>
    /// Update radio buttons in case of ParameterSet or WriteAccessProtection has changed
    /// </summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">The event arguments</param>
    private void parameterValueComponent_203D_000_ParameterResultNotified(object sender, ParameterResultEventArgs e)
    {
      if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError)
      {
        return;
      }
      
      // Values are read as signed bytes, matching the Signed8 items written online; values outside
      // -128..127 throw OverflowException.
      this.pin1 = global::System.Convert.ToSByte(e.ParameterResult.ParameterValue.Value);
      // Skips only one notification after WritePinsAndLogout set the flag; later notifications
      // update the buttons again.
      if (this.ignorePin1Event)
      {
        this.ignorePin1Event = false;
      }
      else
      {
        this.SelectRadioButton();
      }
    }

    /// <summary>
    /// Update radio buttons in case of ParameterSet or WriteAccessProtection has changed
    /// </summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">The event arguments</param>
    private void parameterValueComponent_203E_000_ParameterResultNotified(object sender, ParameterResultEventArgs e)
    {
      if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError)
      {
        return;
      }

      this.pin2 = global::System.Convert.ToSByte(e.ParameterResult.ParameterValue.Value);
      if (this.ignorePin2Event)
      {
        this.ignorePin2Event = false;
      }
      else
      {
        this.SelectRadioButton();
      }
    }

    /// <summary>
    /// focus the radio button if the user clicks the label
    /// </summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">The event arguments</param>
    private void label_Click(object sender, EventArgs e)
    {
      var label = sender as Label;
      // View-only mode blocks label clicks; disabled buttons are also skipped, so the label cannot
      // bypass EnableDisableRadioButtons.
      if (this.isViewOnlyMode || label == null)
      {
        return;
      }

      var radioButton = label.Tag as RadioButton;
      if (radioButton != null && radioButton.Enabled)
      {
        radioButton.Checked = true;
      }
    }

    /// <summary>
    /// Map labels and radio buttons
    /// </summary>
    private void MapLabelsToRadioButtons()
    {
      this.labelFullAccess.Tag = this.radioButtonFullWriteAccess;
      this.labelPin1FavoritesOnly.Tag = this.radioButtonFavoritesOnly;
      this.labelPin2NoAccess.Tag = this.radioButtonNo;
      this.labelPin1Pin2.Tag = this.radioButtonNoFavoritesOnly;
    }
    #endregion
    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Dispose unsubscribes too, covering a dialog disposed without OnHide.
      if (disposing && (this.components != null))
      {
        if (this.WriteAccessProtectionManager != null)
        {
          this.WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= this.WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
        }
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion
  }
}

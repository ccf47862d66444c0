using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SafetyOnline.CommandsAndDialogs;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyOnline.Commands;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineCommands
{
  using PELTELOR.ElreVia.SafetyOnline.OnlineApplication;

  #region ClearToFirmwareCommand ************************************************

  /// <summary>
  /// This command resets the device connection device state machine to the initial state, so
  /// that - after the command was processed - the device again is in an unkown state and the
  /// device state is internal unconnected.
  /// </summary>
  [TypeGuid("{14BA8002-66F5-4cdc-8EC7-E7D9E8004B78}")]
  public class ClearToFirmwareCommand : AbstractSafetyOnlineAutoConnectCommand, IStandardCommand, IHasAssociatedOnlineHelpTopic
  {
    #region constructors *******************************************************

    public ClearToFirmwareCommand() : 
      base(new string[] { "safety", "resetToFirmware" })
    {
    }

    #endregion constructors ****************************************************

    #region IStandardCommand members *******************************************

    /// <summary>
    /// The text to be displayed to the user as tool tip.
    /// </summary>
    public string ToolTipText
    {
      get { return Description; }
    }

    /// <summary>
    /// The text to be displayed in the menu entry for this command.
    /// </summary>
    public string Description
    {
      get { return Strings.CmdDescClearToFirmware; }
    }

    /// <summary>
    /// The (usually language dependent) name of the command.
    /// </summary>
    public string Name
    {
      get { return Strings.CmdNameClearToFirmware; }
    }

    #endregion IStandardCommand members ****************************************

    /// <summary>
    /// Is this command available?
    /// </summary>
    public virtual bool Enabled
    {
      get
      {
        // Execute this command only, if the device is in the front window
        return CommHelper.IsSafetyOnlineDeviceInFrontEditor;
      }
    }
    #region AbstractCommand : Batch commands ***********************************

    /// <summary>
    /// The batch string minus the name of this batch and the "safety" prefix.
    /// </summary>
    public override void ExecuteBatch(string[] arguments)
    {
      // The base call handles the batch arguments and the device guid before the device is looked
      // up.
      base.ExecuteBatch(arguments);

      string stName = string.Empty;
      object objOwnerDownload = null;
      Guid gDeviceGuid = Guid.Empty;

      bool error = true;
      bool cancelled = false;
      SafetyOnlineDevice sonldev = null;
      try
      {
        if (Guid.Empty == SafetyOnlineDeviceGuid)
          sonldev = CommHelper.OptDeviceInFrontEditor();
        else
          sonldev = CommHelper.GetSafetyOnlineDevice(SafetyOnlineDeviceGuid);

        if (sonldev != null)
        {
          objOwnerDownload = new object();
          sonldev.SharedConnect(objOwnerDownload);
          if (!sonldev.IsConnected)
          {
            // Set before throwing, so a failed connection produces no feedback message in the
            // finally block.
            cancelled = true; // otherwise abort
            throw new CancelledByUserException();
          }

          stName = sonldev.GetNodeName(false);

          // prompt user whether to proceed the operation
          cancelled = !PELTELOR.ElreVia.SafetyOnline.SK1.SosDialogs.PromptClearToFirmware(sonldev.DeviceObjectGuid, stName);
          if (cancelled)
            throw new CancelledByUserException();

          // before exiting boot app: log out application
          Guid gAppGuid = CommHelper.GetSafetyAppGuidByDeviceGuid(sonldev.DeviceObjectGuid);
          Debug.Assert(true);

          IOnlineApplication11 app = CommHelper.GetSafetyOnlineApp(gAppGuid);
          Debug.Assert(app != null && app is SafetyOnlineApplication);
          // The application is logged out before the device is cleared to firmware.
          if (app.IsLoggedIn)
            ((SafetyOnlineApplication)app).Logout(true, false);

          sonldev.ClearToFirmware();
          // error is cleared right after ClearToFirmware, so a failure while resetting
          // authentication still reports success.
          error = false;
          sonldev.ResetAuthentication();
        }
      }
      catch (Exception ex)
      {
        // Exceptions are swallowed unless this OEM setting exists and is true; then protocol
        // exceptions are rethrown as OnlineManagerException and all others are rethrown.
        string stOemCustomizationPath = "SafetyOnline";
        string stOemCustomizationCommand = "ThrowExceptionOnCommandClearToFw";
        // if OEM customization exists, get its value and throw; otherwise the exception is swallowed
        if (APEnvironment.Engine.OEMCustomization.HasValue(stOemCustomizationPath, stOemCustomizationCommand))
        {
          bool bVal = APEnvironment.Engine.OEMCustomization.GetBoolValue(stOemCustomizationPath, stOemCustomizationCommand);
          if (bVal)
          {
            if (ex is SrtsOnlineException)
              throw new OnlineManagerException(ex.Message);
            else
              throw ex;
          }
        }
      }
      finally
      {
        // If user cancels, avoid the error message
        if (!cancelled && sonldev != null)
          PELTELOR.ElreVia.SafetyOnline.SK1.SosDialogs.FeedbackOnlineOperation(sonldev.DeviceObjectGuid, stName, 4353, error);

        // Disconnect happens only when this call connected, using the same owner key.
        if (objOwnerDownload != null)
          sonldev.SharedDisconnect(objOwnerDownload);

        SafetyOnlineInformationPage p = CommHelper.GetSafetyOnlineInformationPageInFront();
        // The information page in front is reset whatever the outcome.
        if (p != null) p.ResetPageView();
      }
    }

    #region IHasAssociatedOnlineHelpTopic Members

    public string GetOnlineHelpKeyword()
    {
      return null;
    }

    public string GetOnlineHelpUrl()
    {
      return OnlineHelpTopics.CMD_CLEAR_TO_FW;
    }

    #endregion

    #endregion AbstractCommand : Batch commands ********************************
  }
  #endregion ClearToFirmwareCommand ****************************************************
}

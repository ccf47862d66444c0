/*
 * Shows the confirmation prompts of the safety online commands, either as a modal dialog over
 * SosHelper.FrameForm or as a Yes/No message through SosMessageService. On a positive answer a
 * prompt registers a numbered confirmation for the device object with
 * SosOnlineController.AddDialogConfirmation. FeedbackOnlineOperation checks a reply with
 * SosOnlineController.CheckReplyFeedback and then picks the success or failure message. When
 * SrtsTestHelper has a DataManipulationManager whose ModulTestObject is set, the dialogs are
 * created in simulation mode and that object replaces the user's answer.
 */
using System;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;
using System.Security.Cryptography;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
  /// <summary>
  /// Dialog helper class for SafetyOnlineController
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  static public class SosDialogs
  {
    /// <summary>
    /// Returns the disconnect dialog's result to the caller. Only DialogResult.Yes registers
    /// confirmation 4; any other answer registers nothing.
    /// </summary>
    static internal DialogResult PromptApplicationLogout(Guid guidDeviceObject, string stNodeName, IAppInfo appInfo)
    {
      // Node names must be 1 to 79 characters. A 79-character name passes, while an 80-character
      // name throws before any dialog is created.
      if (Guid.Empty == guidDeviceObject
        || null == stNodeName || string.Empty == stNodeName || stNodeName.Length >= 80
        || null == appInfo || string.Empty == appInfo.ValueAppName)
      {
        throw new ArgumentException();
      }
      InternalHelper.DoNothingButRespectCodingRules();

      Boolean isSimulation = false;

      // isSimulation only tells the dialog that a test object is present; the actual override of
      // the answer happens after ShowDialog returns.
      if (null != SrtsTestHelper.DataManipulationManager && null != SrtsTestHelper.DataManipulationManager.ModulTestObject)
      {
        isSimulation = true;
      }
      DialogSafetyDisconnect disconnectDialog = new DialogSafetyDisconnect();


      disconnectDialog.Initialize(stNodeName, appInfo, isSimulation);

      DialogResult result = DialogResult.No;

      // ShowDialog blocks until the dialog closes. Its result is then replaced below when a test
      // object is set.
      result = disconnectDialog.ShowDialog(SosHelper.FrameForm);


      if (null != SrtsTestHelper.DataManipulationManager && null != SrtsTestHelper.DataManipulationManager.ModulTestObject)
      {
        // ModulTestObject must unbox to DialogResult here; an object of an unrelated type makes
        // the cast throw InvalidCastException.
        result = (DialogResult)SrtsTestHelper.DataManipulationManager.ModulTestObject;
      }

      if (result == DialogResult.Yes)
      {
        // Each confirming prompt registers its own number: 4 here and in the restart prompt, 3 for
        // delete, 5 for reset to firmware and 7 for debug-mode authentication.
        SosOnlineController.AddDialogConfirmation(guidDeviceObject, 4);
      }
      else
      {
        InternalHelper.DoNothingButRespectCodingRules();
      }

      return result;
    }


    /// <summary>
    /// Prompt for user authentification
    /// </summary>
    /// <param name="guidDeviceObject">The safety device object this dialog is linked to (for checking feedback if this dialog really was called due to authentification)</param>
    /// <param name="stNodeName">The safety message (log) node</param>
    /// <param name="bWithPassword">Use password?</param>
    /// <param name="bChangeDebugMode"></param>
    /// <param name="abyPasswordHash"></param>
    /// <returns></returns>
    static internal Boolean PromptAuthentification(Guid guidDeviceObject, string stNodeName, Boolean bWithPassword, Boolean bChangeDebugMode, out byte[] abyPasswordHash)
    {
      abyPasswordHash = null;

      // Same node-name rule as the logout prompt, but there is no app info to check.
      if (Guid.Empty == guidDeviceObject
        || null == stNodeName || string.Empty == stNodeName || stNodeName.Length >= 80)
      {
        throw new ArgumentException();
      }
      InternalHelper.DoNothingButRespectCodingRules();

      Boolean isSimulation = false;
      if (null != SrtsTestHelper.DataManipulationManager && null != SrtsTestHelper.DataManipulationManager.ModulTestObject)
      {
        isSimulation = true;
      }

      DialogResult result = DialogResult.Cancel;
      // The dialog receives both flags, so it decides itself whether to ask for a password and
      // whether debug mode is being changed.
      DialogSafetyAuthentification dlgAuth = new DialogSafetyAuthentification(bWithPassword, bChangeDebugMode, stNodeName, isSimulation);

      result = dlgAuth.ShowDialog(SosHelper.FrameForm);

      // The hash is fetched whatever button closed the dialog. The Boolean return value, not a
      // null check on the hash, tells whether the prompt was confirmed.
      abyPasswordHash = dlgAuth.GetPwHash();

      if (null != SrtsTestHelper.DataManipulationManager && null != SrtsTestHelper.DataManipulationManager.ModulTestObject)
      {
        // In test mode ModulTestObject must be a string, and a non-string makes this cast throw.
        string stPw = (string)SrtsTestHelper.DataManipulationManager.ModulTestObject;
        // The marker "<DUMMY>" confirms with the MD5 hash of empty input. Any other non-empty text
        // confirms with the MD5 hash of its Encoding.Default bytes.
        if ("<DUMMY>" == stPw)
        {
          MD5 md5 = MD5.Create();
          abyPasswordHash = md5.ComputeHash(Encoding.Default.GetBytes(string.Empty));
          result = DialogResult.OK;
        }
        else
        {
          if (string.Empty != stPw)
          {
            MD5 md5 = MD5.Create();
            abyPasswordHash = md5.ComputeHash(Encoding.Default.GetBytes(stPw));
            result = DialogResult.OK;
          }
          else
          {
            // An empty test string forces Cancel, so the method returns false even if the dialog
            // itself returned OK.
            result = DialogResult.Cancel;
          }
        }
      }

      if (DialogResult.OK == result)
      {
        // Confirmation 7 is registered only when debug mode is being changed; a plain
        // authentication returns true without registering anything.
        if (bChangeDebugMode)
        {
          SosOnlineController.AddDialogConfirmation(guidDeviceObject, 7);
        }
        else
        {
          InternalHelper.DoNothingButRespectCodingRules();
        }
        return true;
      }
      else
      {
        return false;
      }
    }


    /// <summary>
    /// Ask user if he really wants to delete the boot application
    /// </summary>
    /// <param name="guidDeviceObject"></param>
    /// <param name="stNodeName"></param>
    /// <returns></returns>
    static internal Boolean PromptDeleteBootApplication(Guid guidDeviceObject, string stNodeName)
    {
      if (Guid.Empty == guidDeviceObject
        || null == stNodeName || string.Empty == stNodeName || stNodeName.Length >= 80)
      {
        throw new ArgumentException();
      }
      InternalHelper.DoNothingButRespectCodingRules();

      // bIsDefaultOK false makes SosMessageService use PromptResult.No as the default. Only an
      // explicit Yes counts as a commit.
      bool bCommit = (PromptResult.Yes == SosMessageService.ShowMessage(stNodeName, ResourcesSK1.PromptDeleteBootApp, "OnlineCommands_PromptDeleteBootApp",
                       Severity.Information, PromptChoice.YesNo, false));

      if (true == bCommit)
      {
        SosOnlineController.AddDialogConfirmation(guidDeviceObject, 3);
        return true;
      }
      else
      {
        return false;
      }
    }


    /// <summary>
    /// Ask user if he really wants to restart the boot application (boot application must be available for this to work)
    /// </summary>
    /// <param name="guidDeviceObject"></param>
    /// <param name="stNodeName"></param>
    /// <returns></returns>
    static internal Boolean PromptRestartBootApplication(Guid guidDeviceObject, string stNodeName)
    {
      if (Guid.Empty == guidDeviceObject
        || null == stNodeName || string.Empty == stNodeName || stNodeName.Length >= 80)
      {
        throw new ArgumentException();
      }
      InternalHelper.DoNothingButRespectCodingRules();

      // Same pattern as the delete prompt with another message and key. It registers confirmation
      // 4, the same number the logout prompt uses.
      bool bCommit = (PromptResult.Yes == SosMessageService.ShowMessage(stNodeName, ResourcesSK1.PromptRestartBootApplication, "OnlineCommands_PromptRestartBootApplication",
                       Severity.Information, PromptChoice.YesNo, false));


      if (true == bCommit)
      {
        SosOnlineController.AddDialogConfirmation(guidDeviceObject, 4);
        return true;
      }
      else
      {
        return false;
      }
    }


    /// <summary>
    /// Ask user if he really wants to reset the device to firmware
    /// </summary>
    /// <param name="guidDeviceObject"></param>
    /// <param name="stNodeName"></param>
    static internal Boolean PromptClearToFirmware(Guid guidDeviceObject, string stNodeName)
    {
      if (Guid.Empty == guidDeviceObject
        || null == stNodeName || string.Empty == stNodeName || stNodeName.Length >= 80)
      {
        throw new ArgumentException();
      }
      InternalHelper.DoNothingButRespectCodingRules();

      // Same pattern again; a Yes registers confirmation 5.
      bool bCommit = (PromptResult.Yes == SosMessageService.ShowMessage(stNodeName, ResourcesSK1.PromptResetToFirmware, "OnlineCommands_PromptResetToFirmware",
                       Severity.Information, PromptChoice.YesNo, false));

      if (true == bCommit)
      {
        SosOnlineController.AddDialogConfirmation(guidDeviceObject, 5);
        return true;
      }
      else
      {
        return false;
      }

    }


    /// <summary>
    /// Handles feedback after a prompt result
    /// </summary>
    /// <param name="guidDeviceObject"></param>
    /// <param name="stNodeName"></param>
    /// <param name="usSosServiceCode"></param>
    /// <param name="bError"></param>
    static internal void FeedbackOnlineOperation(Guid guidDeviceObject, string stNodeName, ushort usSosServiceCode, Boolean bError)
    {
      // Unlike the prompts, an empty guid and an empty node name are accepted here. Only a null
      // name or one of 80 or more characters throws.
      if (null == stNodeName || stNodeName.Length >= 80)
      {
        throw new ArgumentException();
      }
      InternalHelper.DoNothingButRespectCodingRules();

      // A false result from CheckReplyFeedback forces the error branch even when the caller passed
      // bError false. A true result leaves the caller's bError unchanged.
      if (false == SosOnlineController.CheckReplyFeedback(guidDeviceObject, usSosServiceCode))
      {
        bError = true;
      }
      else
      {
        InternalHelper.DoNothingButRespectCodingRules();
      }

      // Only these four service codes produce a message. Any other code returns without showing
      // anything. For example, 0x4101 with bError false shows the restart information message.
      switch (usSosServiceCode)
      {
        case 0x4101:
          if (bError)
          {
            SosMessageService.ShowMessage(stNodeName, ResourcesSK1.FeedbackErrRestartBA, "SrtsDialogHelper_FeedbackErrRestartBootApp",
                                         Severity.Warning, PromptChoice.OK, true);
          }
          else
          {
            SosMessageService.ShowMessage(stNodeName, ResourcesSK1.FeedbackRestartBA, "SrtsDialogHelper_FeedbackRestartBootApp",
                                         Severity.Information, PromptChoice.OK, true);
          }
          break;

        case 0x1001:
          if (false == bError)    // Only ok case needed
          {
            SosMessageService.ShowMessage(stNodeName, ResourcesSK1.FeedbackDebugModeLeft, "SrtsDialogHelper_FeedbackDebugModeLeft",
                                         Severity.Information, PromptChoice.OK, true);
          }
          else
          {
            InternalHelper.DoNothingButRespectCodingRules();
          }
          break;

        case 0x4201:
          if (bError)
          {
            SosMessageService.ShowMessage(stNodeName, ResourcesSK1.FeedbackErrDeleteBA, "OnlineCommands_FeedbackErrDeleteBootApp",
                                         Severity.Warning, PromptChoice.OK, true);
          }
          else
          {
            SosMessageService.ShowMessage(stNodeName, ResourcesSK1.FeedbackDeleteBA, "OnlineCommands_FeedbackDeleteBootApp",
                                         Severity.Information, PromptChoice.OK, true);
          }

          break;

        case 0x1101:
          if (bError)
          {
            // This failure is shown with Severity.Error, while the restart and delete failures use
            // Severity.Warning.
            SosMessageService.ShowMessage(stNodeName, ResourcesSK1.FeedbackErrResetToFirmware, "SafetyOnlineException_ClearToFirmwareFailed",
                                         Severity.Error, PromptChoice.OK, true);
          }
          else
          {
            SosMessageService.ShowMessage(stNodeName, ResourcesSK1.FeedbackResetToFirmware, "SafetyOnlineException_ClearToFirmwareOK",
                                         Severity.Information, PromptChoice.OK, true);
          }
          break;
      }

    }
  }
}

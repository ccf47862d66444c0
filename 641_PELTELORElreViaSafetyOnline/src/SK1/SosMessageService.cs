using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
  /// <summary>
  /// This class provides access to the FENVAVEL message architecture. A message service associated with the designated device node will request the node's associated target settings and access those values as needed. Therefore, the choice of device node is crucial for giving meaningful feedback to the developer.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  static public class SosMessageService
  {
    /// <summary>
    /// Shows an error message that the user confirms with OK.
    /// </summary>
    static public void ShowMessage(string stNodeName, string stMessage, string stMessageKey)
    {
      ShowMessage(stNodeName, stMessage, stMessageKey, Severity.Error, PromptChoice.OK, true);
    }

    /// <summary>
    /// See ISafetyOnlineController.ShowMessage
    /// </summary>
    /// <param name="stNodeName"></param>
    /// <param name="stMessage"></param>
    /// <param name="stMessageKey"></param>
    /// <param name="severity"></param>
    /// <param name="choice"></param>
    /// <param name="bIsDefaultOK"></param>
    /// <returns></returns>
    static public PromptResult ShowMessage(string stNodeName, string stMessage, string stMessageKey, Severity severity, PromptChoice choice, Boolean bIsDefaultOK)
    {
      // The node name must be shorter than 80 characters, while an empty node name is accepted
      // here, unlike in SosDialogs.
      if (null == stNodeName || stNodeName.Length >= 80
      || null == stMessage || string.Empty == stMessage
      || null == stMessageKey || string.Empty == stMessageKey)
      {
        throw new ArgumentException();
      }
      InternalHelper.DoNothingButRespectCodingRules();

      // A false flag makes No the default answer, so a YesNo prompt that is not answered
      // explicitly does not confirm anything.
      PromptResult defaultResult;
      if (true == bIsDefaultOK)
      {
        defaultResult = PromptResult.OK;
      }
      else
      {
        defaultResult = PromptResult.No;
      }
      // The false argument selects a message box rather than console output.
      return StaticSafetyMessageService.ShowMessage(stNodeName, stMessage, stMessageKey, severity, false /*not console*/, choice, defaultResult);
    }
  }
}

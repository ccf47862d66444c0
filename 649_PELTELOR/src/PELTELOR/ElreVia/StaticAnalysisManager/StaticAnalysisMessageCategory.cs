/*
 * Supplies the static analysis message category, whose icon and caption switch on the licensed
 * flag, and refreshes that category by re-posting its stored messages.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
 /// <summary>
 /// Category in the message view for static analysis
 /// </summary>
 [TypeGuid("{220493A1-F49B-4416-9A3F-A545DB707CBE}")]
 sealed class StaticAnalysisMessageCategory : IMessageCategory
 {
  /// <summary>
  /// One shared instance, passed to the message storage as the key for this category's messages.
  /// </summary>
  internal static readonly StaticAnalysisMessageCategory Singleton = new StaticAnalysisMessageCategory();

  #region IMessageCategory Members

  public System.Drawing.Icon Icon
  {
   get { return Common.GetIcon(Common.bLicensed ? Common.ICON_STATIC_ANALYSIS : Common.ICON_STATIC_ANALYSIS_LIGHT); }
  }

  public string Text
  {
   get
   {
    if (Common.bLicensed)
     return Strings.StaticAnalysisMessageCategoryText;
    else
     return Strings.StaticAnalysisLightMessageCategoryText;
   }
  }

  #endregion

  /// <summary>
  /// Resets the view of the static analysis message view to all messages
  /// </summary>
  internal static void SelectCategory()
  {
   // Messages are fetched before clearing so they can be re-added in array order; a null or empty
   // result leaves storage untouched.
   IMessage[] msgs = APEnvironment.MessageStorage.GetMessages(StaticAnalysisMessageCategory.Singleton);
   if (msgs != null && msgs.Length > 0)
   {
    APEnvironment.MessageStorage.ClearMessages(StaticAnalysisMessageCategory.Singleton);
    foreach (IMessage msg in msgs)
     APEnvironment.MessageStorage.AddMessage(StaticAnalysisMessageCategory.Singleton, msg);
   }
  }
 }
}

/*
 * Clears the bookmarks of the whole current project after a Yes/No prompt. Because it still runs
 * through the base ExecuteBatch, it needs a focused editor view that holds bookmarks, and it uses
 * that editor only to get the project handle.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Bookmarks.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Bookmarks
{
  [TypeGuid("{F6C56795-BF5E-4973-8291-71BA66597C16}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_clear_bookmark.htm")]
  [AssociatedOnlineHelpTopic("core.Bookmarks.Bookmarks.chm::/Clear_Bookmarks.htm")]
  public class ClearBookmarksGlobalCommand : AbstractBookmarkCommand
  {
    #region [Methods].[Public]
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public override string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
    #endregion

    #region [Methods].[Protected]
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    protected override void DoExecute(IEditorView editorView, IHasBookmarks hasBookmarks)
    {
      // PromptResult.No is passed as the default answer; only a Yes result goes on, and any other
      // result leaves the bookmarks untouched. "Delete_Bookmarks_Prompt" is the key handed to the
      // keyed message service.
      if (APEnvironment.MessageService.Prompt(
        Strings.ClearBookmarksGlobalConfirm, 
        PromptChoice.YesNo, 
        PromptResult.No, 
        "Delete_Bookmarks_Prompt") == PromptResult.Yes)
      {
        Debug.Assert(editorView != null);
      
        // This overload takes only the project handle, unlike the per-object call in
        // ClearBookmarksCommand.
        APEnvironment.BookmarkMgr.ClearBookmarks(editorView.Editor.ProjectHandle);
      }
    }
    #endregion

    #region [AbstractBookmarkCommand Members]
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public override System.Drawing.Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Bookmarks.Resources.ClearBookmarksSmall.ico"); }
    }
    #endregion

    #region [Fields].[Privat].[Static].[ReadOnly]
    /// <summary>
    /// Batch words that select this command: "bookmark clearallglobal".
    /// </summary>
    private static readonly string[] BATCH_COMMAND = { "bookmark", "clearallglobal" };
    #endregion
  }
}

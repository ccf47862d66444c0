/*
 * Removes the bookmarks of the object open in the focused editor, with no confirmation step.
 * Argument checks and the editor lookup come from AbstractBookmarkCommand.ExecuteBatch, and the
 * batch words are "bookmark clearall". It uses the same icon as the global clear command.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Bookmarks.Resources;
using PELTELOR.ElreVia.Core.Views;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Bookmarks
{
  [TypeGuid("{80C4E466-E5CF-47ff-8C13-05966527A04C}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_clear_bookmark.htm")]
  [AssociatedOnlineHelpTopic("core.Bookmarks.Bookmarks.chm::/Clear_Bookmarks.htm")]
  public class ClearBookmarksCommand : AbstractBookmarkCommand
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
      Debug.Assert(editorView != null);
    
      // Both the editor's project handle and its object GUID are passed, whereas the global
      // command passes the project handle alone.
      APEnvironment.BookmarkMgr.ClearBookmarks(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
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
    /// BatchCommand hands out this same static array, so callers must not modify it; a change would
    /// affect every later read.
    /// </summary>
    private static readonly string[] BATCH_COMMAND = { "bookmark", "clearall" };
    #endregion
  }
}

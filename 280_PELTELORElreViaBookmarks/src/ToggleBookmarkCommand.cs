/*
 * Adds or removes a bookmark at the caret in the focused editor. The selection start first goes
 * through the focused element's ModifyPositionForBookmark, so each editor can turn a raw caret
 * position into the position it keeps bookmarks at. The manager then toggles at that position
 * within the editor's project and object.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Bookmarks.Resources;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Bookmarks
{
  [TypeGuid("{487BB961-3672-4ece-AE9D-32AFB6FC5F9A}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_toggle_bookmark.htm")]
  [AssociatedOnlineHelpTopic("core.Bookmarks.Bookmarks.chm::/Toggle_Bookmark.htm")]
  public class ToggleBookmarkCommand : AbstractBookmarkCommand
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
      // Both values come from the base ExecuteBatch, which only calls DoExecute when the focused
      // element is non-null and is also an editor view.
      Debug.Assert(hasBookmarks != null);

      long position;
      int length;
      editorView.GetSelection(out position, out length);

      // The raw selection start is replaced by the adjusted value before it is passed on, so the
      // toggle uses the editor's own position and not the caret offset.
      position = hasBookmarks.ModifyPositionForBookmark(position);

      APEnvironment.BookmarkMgr.ToggleBookmark(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid, position);
    }
    #endregion

    #region [AbstractBookmarkCommand Members]
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public override System.Drawing.Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Bookmarks.Resources.BookmarkSmall.ico"); }
    }
    #endregion

    #region [Fields].[Privat].[Static].[ReadOnly]
    /// <summary>
    /// Batch words that select this command: "bookmark toggle".
    /// </summary>
    private static readonly string[] BATCH_COMMAND = { "bookmark", "toggle" };
    #endregion
  }
}

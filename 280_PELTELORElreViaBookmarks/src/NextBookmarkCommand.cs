/*
 * Moves the caret in the focused editor to the next bookmark after the current selection start
 * and, when the bookmarks view is open, highlights that bookmark there. Argument checks and the
 * editor lookup come from AbstractBookmarkCommand.ExecuteBatch; the batch words are "bookmark
 * next".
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
  [TypeGuid("{407EC07A-080D-498b-9E03-B1E79C7A1034}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_next_bookmark.htm")]
  [AssociatedOnlineHelpTopic("core.Bookmarks.Bookmarks.chm::/Next_Bookmark.htm")]
  public class NextBookmarkCommand : AbstractBookmarkCommand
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

      long position;
      int length;
      // Only the selection start is used as the search origin; the length is read and then
      // ignored.
      editorView.GetSelection(out position, out length);

      // A null result means there is no bookmark to move to, and neither the view nor the caret
      // changes.
      IBookmark bm = APEnvironment.BookmarkMgr.GetNextBookmark(editorView, position, true);

      if (bm != null)
      {
        // Only the first view from this factory is updated, and the cast expects the frame to
        // return a BookmarksView for this GUID.
        IView[] views = APEnvironment.Engine.Frame.GetViews(BookmarksViewFactory.TypeGuid);

        if (views.Length > 0 && views[0] != null)
          ((BookmarksView) views[0]).Select(bm);

        // The view is updated first, then the caret is placed at the bookmark's position with an
        // empty selection.
        editorView.Select(bm.Position, 0);
      }
    }
    #endregion

    #region [AbstractBookmarkCommand Members]
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public override System.Drawing.Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Bookmarks.Resources.NextBookmarkSmall.ico"); }
    }
    #endregion

    #region [Fields].[Privat].[Static].[ReadOnly]
    private static readonly string[] BATCH_COMMAND = { "bookmark", "next" };
    #endregion
  }
}

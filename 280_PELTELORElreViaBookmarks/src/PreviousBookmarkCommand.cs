/*
 * Moves the caret in the focused editor to the previous bookmark before the current selection
 * start and, when the bookmarks view is open, highlights that bookmark there. Argument checks and
 * the editor lookup come from AbstractBookmarkCommand.ExecuteBatch; the batch words are "bookmark
 * previous".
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
  [TypeGuid("{D349BA1C-BD27-4ede-88F2-E0F7BC0A4DEF}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_previous_bookmark.htm")]
  [AssociatedOnlineHelpTopic("core.Bookmarks.Bookmarks.chm::/Previous_Bookmark.htm")]
  public class PreviousBookmarkCommand : AbstractBookmarkCommand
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
      IBookmark bm = APEnvironment.BookmarkMgr.GetPreviousBookmark(editorView, position, true);

      if (bm != null)
      {
        // Only the first view from this factory is updated, and the cast expects the frame to
        // return a BookmarksView for this GUID.
        IView[] views = APEnvironment.Engine.Frame.GetViews(BookmarksViewFactory.TypeGuid);
        if (views.Length > 0 && views[0] != null)
          ((BookmarksView) views[0]).Select(bm);

        // The caret goes to the bookmark's position with an empty selection, after the view has
        // been updated.
        editorView.Select(bm.Position, 0);
      }
    }
    #endregion

    #region [AbstractBookmarkCommand Members]
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public override System.Drawing.Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Bookmarks.Resources.PreviousBookmarkSmall.ico"); }
    }
    #endregion

    #region [Fields].[Privat].[Static].[ReadOnly]
    private static readonly string[] BATCH_COMMAND = { "bookmark", "previous" };
    #endregion
  }
}

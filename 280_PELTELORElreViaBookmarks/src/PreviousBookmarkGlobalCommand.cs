/*
 * Jumps to the previous bookmark across the whole bookmark list rather than within one editor. It
 * overrides ExecuteBatch, so no focused editor is needed. It asks the manager for the previous
 * global bookmark, marks it active, highlights it in the bookmarks view if that view is open, and
 * opens its object through GoToSourcePosition. Enabled depends only on whether any bookmark
 * exists.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Bookmarks.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using System.Linq;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Bookmarks
{
  [TypeGuid("{F08F50F2-4BA5-47C6-90DF-9B7ED495E34A}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_previous_bookmark.htm")]
  [AssociatedOnlineHelpTopic("core.Bookmarks.Bookmarks.chm::/Previous_Bookmark.htm")]
  public class PreviousBookmarkGlobalCommand : AbstractBookmarkCommand
  {
    #region [Methods].[Public]
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public override string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
    #endregion

    #region [AbstractBookmarkCommand Members]
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public override bool Enabled
    {
      // Any() stops at the first element, so checking enablement doesn't walk the whole
      // collection.
      get { return APEnvironment.BookmarkMgr.GetBookmarksFast().Any(); }
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public override void ExecuteBatch(string[] arguments)
    {
      // The argument checks are repeated here because this override replaces the base ExecuteBatch
      // entirely.
      if (arguments == null)
        throw new ArgumentNullException("arguments");
      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

      IBookmark bm = APEnvironment.BookmarkMgr.GetPreviousBookmarkGlobal(true);

      if (bm != null)
      {
        // The bookmark is marked active in the manager before the view and editor are updated.
        APEnvironment.BookmarkMgr.SetActive(bm);
        IView[] views = APEnvironment.Engine.Frame.GetViews(BookmarksViewFactory.TypeGuid);
        if (views.Length > 0 && views[0] != null)
          ((BookmarksView) views[0]).Select(bm);

        // If the object is gone or opening it fails, GoToSourcePosition does nothing, but the
        // active mark and the view selection set above stay changed.
        GoToSourcePosition(bm);
      }
    }

    /// <summary>
    /// Left empty because the overridden ExecuteBatch never calls it; it exists only to satisfy the
    /// abstract member.
    /// </summary>
    protected override void DoExecute(IEditorView editorView, IHasBookmarks hasBookmarks)
    {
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
    /// <summary>
    /// Batch words that select this command: "bookmark previousglobal".
    /// </summary>
    private static readonly string[] BATCH_COMMAND = { "bookmark", "previousglobal" };
    #endregion
  }
}

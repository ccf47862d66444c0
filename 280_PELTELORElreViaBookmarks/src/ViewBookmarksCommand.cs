/*
 * Opens the bookmarks view and makes it the active view. Unlike the bookmark commands, it
 * implements IStandardCommand directly, is always enabled, and reports a view command category
 * given by a fixed GUID instead of BookmarkCommandCategory.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Bookmarks.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Bookmarks
{
  [TypeGuid("{DA81B3D6-010F-447E-B96C-DC8F921D0317}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_bookmarks_view.htm")]
  public class ViewBookmarksCommand : IStandardCommand
  {
    #region [Methods].[Public]
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }
    #endregion

    #region [IStandardCommand Members]
    public string ToolTipText
    {
      get { return Name; }
    }
    public bool IsVisible(bool bContextMenu)
    {
      // Like the bookmark commands, it is hidden from context menus and shown elsewhere.
      return (!bContextMenu);
    }
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }
    public string Description
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ViewBookmarksCommandDescription"); }
    }
    public string Name
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ViewBookmarksCommandName"); }
    }
    public bool Enabled
    {
      get { return true; }
    }
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");
      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
      // When the engine has no frame, BatchInteractiveException is thrown before any view call is
      // made.
      if (APEnvironment.Engine.Frame == null)
        throw new BatchInteractiveException(this.BatchCommand);

      // The view is requested by the factory's TypeGuid with a null second argument. If the result
      // is null, the active view is left unchanged.
      IView view = APEnvironment.Engine.Frame.OpenView(BookmarksViewFactory.TypeGuid, null);
      if (view != null)
        APEnvironment.Engine.Frame.ActiveView = view;
    }
    public void AddedToUI()
    {
    }
    public Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Bookmarks.Resources.BookmarksViewSmall.ico"); }
    }
    public void RemovedFromUI()
    {
    }
    public Guid Category
    {
      get  { return GUID_VIEWCOMMANDCATEGORY; }
    }

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
    #endregion

    #region [Fields].[Private].[Static].[ReadOnly]
    /// <summary>
    /// Category GUID returned by Category; it is written as a literal here instead of being read
    /// from an attribute.
    /// </summary>
    private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
    private static readonly string[] BATCH_COMMAND = { "view", "bookmarks" };
    #endregion
  }
}

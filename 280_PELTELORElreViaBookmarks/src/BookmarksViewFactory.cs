/*
 * Creates the bookmarks view and supplies its name, description and icons. The static TypeGuid is
 * read from this class's attribute and is the key the commands pass to the frame to find or open
 * that view.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Bookmarks.Resources;

namespace PELTELOR.ElreVia.Bookmarks
{
  [TypeGuid("{63A67EB8-B455-48D3-8591-485A7FDFE7DC}")]
  public class BookmarksViewFactory : IViewFactory
  {
    #region [IViewFactory Members]
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }
    public string Description
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BookmarksViewFactoryDescription"); }
    }
    public IView Create()
    {
      // Each call builds a new BookmarksView instance.
      return new BookmarksView();
    }
    public string Name
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BookmarksViewFactoryName"); }
    }
    public Icon SmallIcon
    {
      // The icon comes from an embedded resource addressed by its full manifest name, so moving or
      // renaming the .ico file means changing this string.
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Bookmarks.Resources.BookmarksViewSmall.ico"); }
    }
    public static Guid TypeGuid
    {
      get { return ((TypeGuidAttribute) typeof(BookmarksViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
    }
    #endregion
  }
}

using System;
using System.Resources;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace Bookmarks.Tests
{
   public class BookmarkManagerTests
   {
      /// <summary>
      /// The host's component manager hands out the bookmark manager (356's interface, 280's class); toggling
      /// sets a named bookmark and toggling again clears it.
      /// </summary>
      [Fact]
      public void ToggleSetsAndClears()
      {
         var manager = (IBookmarkManager3)ComponentManager.Singleton.GetSystemInstance<IBookmarkManager>();
         manager.ClearBookmarks();
         Guid objectGuid = Guid.NewGuid();

         IBookmark2 first = (IBookmark2)manager.ToggleBookmark(1, objectGuid, 10);
         manager.SetBookmark(1, objectGuid, 20);
         Assert.Equal("Bookmark_0", first.Name);
         Assert.Equal(2, manager.GetBookmarks(1, objectGuid).Length);

         Assert.Null(manager.ToggleBookmark(1, objectGuid, 20));
         Assert.Single(manager.GetBookmarks(1, objectGuid));
         manager.ClearBookmarks();
      }

      /// <summary>The frame lists the bookmarks view by its factory's name, not by its description.</summary>
      [Fact]
      public void ViewFactoryGivesTheNameResourceAsItsName()
      {
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.Engine");
         var factory = (IViewFactory)ComponentManager.Singleton.CreateInstance(BookmarksViewFactory.TypeGuid);
         var strings = new ResourceManager("PELTELOR.ElreVia.Bookmarks.Strings", typeof(BookmarksViewFactory).Assembly);

         Assert.Equal(strings.GetString("BookmarksViewFactoryName"), factory.Name);
      }
   }
}

/*
 * Defines the command category that AbstractBookmarkCommand reports for every bookmark command,
 * with its display text and description read from the string resources.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Bookmarks.Resources;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Bookmarks
{
  [TypeGuid("{CA50B792-D182-424a-A638-E7DE46CD202C}")]
  public class BookmarkCommandCategory : ICommandCategory
  {
    #region [Properties].[Public].[Static]
    public static Guid TypeGuid
    {
      // Reads the GUID by reflection on every call; index 0 relies on the TypeGuid attribute
      // declared on this class.
      get { return ((TypeGuidAttribute) typeof(BookmarkCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
    }
    #endregion

    #region [ICommandCategory Members]
    public string Description
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BookmarkCommandCategoryDescription"); }
    }
    public string Text
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BookmarkCommandCategoryText"); }
    }
    #endregion
  }
}

/*
 * Helpers shared by the bookmark code: finding the focused UI element that holds bookmarks,
 * turning a bookmark into readable location text, and building a library name from the project's
 * info object. All object lookups go through the object manager exposed by APEnvironment.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using System.Globalization;
using System.Linq;

namespace PELTELOR.ElreVia.Bookmarks
{
  [SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification="ok because it is internal here")]
  internal abstract class Common
  {
    public static IHasBookmarks GetFocusedIHasBookmarks()
    {
      // Returns null when no focused element implements IHasBookmarks; the base command's Enabled
      // depends on that.
      return Utilities.UIHelper.GetFirstFocusedUiElement<IHasBookmarks>();
    }
    public static string GetLocationText(IBookmark bm)
    {
      // The result stays "???" when the object is gone, when reading fails, when the object can't
      // be read, or when the bookmark's Position is -1.
      string location = "???";
      if (APEnvironment.ObjectMgr.ExistsObject(bm.ProjectHandle, bm.ObjectGuid))
      {
        try
        {
          // search in offline objectmanager 
          IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(bm.ProjectHandle, bm.ObjectGuid);
          if (mo != null && bm.Position != -1)
          {
            // get the string from IObject.GetPositionText(...)
            location = mo.Object.GetPositionText(bm.Position);
          }
        }
        catch
        {
          // Any exception, including one thrown by GetPositionText, gives the placeholder instead
          // of reaching the caller.
          location = "???";
        }
      }
      return location;
    }
    public static string GetLibraryName(int projectHandle, bool fullName)
    {
      // Walks every object in the project, loads a meta stub for each and keeps those whose type
      // implements IProjectInfoObject. The query is lazy, so FirstOrDefault stops reading objects
      // after the first match.
      var pio = (from guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle)
                let metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid)
                where typeof(IProjectInfoObject).IsAssignableFrom(metaStub.ObjectType)
                select APEnvironment.ObjectMgr.GetObjectToRead(metaStub.ProjectHandle, metaStub.ObjectGuid).Object)
               .OfType<IProjectInfoObject>()
               .FirstOrDefault();

      if (pio == null)
        return null;
      
      string title = pio.GetValue("Title") as string;
      IVersion version = pio.GetValue("Version") as IVersion;
      string company = pio.GetValue("Company") as string;
      // All three values must be present with the expected types; if any one is missing, the
      // result is null rather than a partial name.
      if (title == null || version == null || company == null)
        return null;

      // With Title "Util" and Company "Vendor", the full form is "Util, " followed by the
      // version's string form and " (Vendor)", formatted with the current culture; otherwise it is
      // just "Util".
      if (fullName)
        return string.Format(CultureInfo.CurrentCulture, "{0}, {1} ({2})", title, version, company);
      else
        return title;
    }
  }
}

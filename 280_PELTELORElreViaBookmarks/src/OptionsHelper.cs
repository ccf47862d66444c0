/*
 * Reads and writes the bookmark list and the active bookmark index in the project option storage,
 * under a fixed sub key of the project root. Every access resolves the key again through
 * APEnvironment, so the values follow whichever project storage is current at that moment.
 */
using PELTELOR.ElreVia.Core.Options;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Bookmarks
{
  [SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification="ok because it is internal here")]
  internal abstract class OptionsHelper
  {
    #region [Properties].[Public].[Static]
    public static Bookmark[] Bookmarks
    {
      // A missing or wrongly typed entry gives an empty array, so this getter doesn't return null;
      // the setter, however, stores whatever it is given.
      get { return OptionKey.HasValue(BOOKMARKS, typeof(Bookmark[])) ? (Bookmark[])OptionKey[BOOKMARKS] : new Bookmark[] { }; }
      set { OptionKey[BOOKMARKS] = value; }
    }
    public static int Active
    {
      // Defaults to 0 when no int value is stored.
      get { return OptionKey.HasValue(ACTIVE_BOOKMARK, typeof(int)) ? (int)OptionKey[ACTIVE_BOOKMARK] : 0; }
      set { OptionKey[ACTIVE_BOOKMARK] = value; }
    }
    #endregion

    #region [Properties].[Private].[Static]
    private static IOptionKey OptionKey
    {
      // CreateSubKey is called on every read and write, so no key object is kept between calls.
      get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY); }
    }
    #endregion

    #region [Fields].[Private].[Static].[ReadOnly]
    private static readonly string BOOKMARKS = "Bookmarks";
    private static readonly string ACTIVE_BOOKMARK = "Active";
    private static readonly string SUB_KEY = "{E958CDB5-7DE4-41af-8650-09D402301787}";
    #endregion
  }
}

/*
 * Persists cross-reference view settings through the option storage under one fixed sub key.
 * Recent symbols, sort direction and sorted column go to the project root, and the filter columns
 * go to the user root. Each access opens the sub key again through CreateSubKey. The readers fall
 * back to a default when nothing of the expected type is stored.
 */
using System;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using System.Linq;

namespace _3S.ElreVia.CrossReferenceView
{
  internal abstract class OptionsHelper
  {
    private readonly static string SUB_KEY = "{55A0344F-A5F8-467C-A80E-2A8A651D7E0D}";
    private readonly static string LAST_SORT_ORDER_ASCENDING = "LastSortOrderAscending";
    private readonly static string LAST_SORTED_COLUMN = "LastSortedColumn";
    private readonly static string FILTER_COLUMNS = "FilterColumns";

    public static string DefaultSavePath
    {
      // The user's Personal (documents) folder.
      get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
    }

    public const int MAX_RECENT_SYMBOLS = 10;

    /// <summary>
    /// Get the recently used symbols from the Options
    /// </summary>
    /// <param name="OptionKeyValue">key</param>
    /// <returns>LRUCache object</returns>
    public static LRUCache<string, string> GetLRUCache(string OptionKeyValue)
    {
      LRUCache<string, string> lru = new LRUCache<string, string>(MAX_RECENT_SYMBOLS);

      try
      {
        if (OptionKey.HasValue(OptionKeyValue, typeof(string[])))
        {
          var symbols = (string[])OptionKey[OptionKeyValue];

          // Takes at most MAX_RECENT_SYMBOLS entries and adds them from the last kept index down
          // to index 0, so index 0 is added last; with 12 stored entries, i runs from 9 to 0 and
          // entries 10 and 11 are dropped.
          for (int i = Math.Min(MAX_RECENT_SYMBOLS, symbols.Count()) - 1; i >= 0; i--)
          {
            lru.Add(symbols[i], symbols[i]);
          }
        }
      }
      catch { }

      // Any exception while reading is swallowed, so the returned cache may be empty or only
      // partly filled.
      return lru;
    }

    /// <summary>
    /// Store the recently used symbols from the LRUCache in the Options
    /// </summary>
    /// <param name="OptionKeyValue">key</param>
    /// <param name="lru">LRUCache object</param>
    public static void UpdateLRUCache(string OptionKeyValue, LRUCache<string, string> lru)
    {
      int iNoOfElements = Math.Min(MAX_RECENT_SYMBOLS, lru.Count);

      string[] sa = new string[iNoOfElements];
      // Writes the keys in the cache's enumeration order and replaces the stored array;
      // GetLRUCache reads it back in reverse.
      for (int i = 0; i < iNoOfElements; i++)
      {
        sa[i] = lru.ElementAt(i).Key;
      }

      OptionKey[OptionKeyValue] = sa;
    }

    /// <summary>
    ///  Last sort order (ascending/descending) used
    /// </summary>
    public static bool LastSortOrderAscending
    {
      get
      {
        // Defaults to ascending when no bool is stored or the read throws.
        bool b = true;

        try
        {
          if (OptionKey.HasValue(LAST_SORT_ORDER_ASCENDING, typeof(bool)))
          {
            b = (bool)OptionKey[LAST_SORT_ORDER_ASCENDING];
          }
        }
        catch
        {
          b = true;
        }

        return b;
      }
      set
      {
        OptionKey[LAST_SORT_ORDER_ASCENDING] = value;
      }
    }

    /// <summary>
    /// Last sorted column index used
    /// </summary>
    public static int LastSortedColumn
    {
      get
      {
        // Defaults to column index 1 when no int is stored or the read throws.
        int iIndex = 1;

        try
        {
          if (OptionKey.HasValue(LAST_SORTED_COLUMN, typeof(int)))
          {
            iIndex = (int)OptionKey[LAST_SORTED_COLUMN];
          }
        }
        catch
        {
          iIndex = 1;
        }

        return iIndex;
      }
      set
      {
        OptionKey[LAST_SORTED_COLUMN] = value;
      }
    }

    internal static ECrossRefTextualFilter GetFilterColumns(ECrossRefTextualFilter eDefault)
    {
      // Stored as uint and cast back to the enum; this reader has no try/catch, so read errors
      // propagate to the caller.
      if (UserOptionKey.HasValue(FILTER_COLUMNS, typeof(uint)))
        return (ECrossRefTextualFilter)(uint)UserOptionKey[FILTER_COLUMNS];

      return eDefault;
    }

    internal static ECrossRefTextualFilter FilterColumns
    { 
      set
      { 
        // Setter only; the value is read back through GetFilterColumns with a default supplied by
        // the caller.
        UserOptionKey[FILTER_COLUMNS] = (uint)value;
      }
    }

    private static IOptionKey UserOptionKey
    {
      get
      {
        // Uses the user root, while OptionKey below uses the project root with the same sub key.
        return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
      }
    }

    private static IOptionKey OptionKey
    {
      get
      {
        return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);
      }
    }
  }
}

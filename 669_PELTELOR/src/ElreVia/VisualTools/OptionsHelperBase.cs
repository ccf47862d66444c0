/*
 * Keeps per-user dialog states and recent-item lists in the option storage, under a subkey of the
 * user root that each subclass names through SubKey. Dialog states are byte arrays written by
 * FileDialogHelper and DialogHelper and fed back to them on load; ProgramBase loads them before
 * showing the main form and saves them after it closes. The file pick list and the recent copy
 * destinations are string arrays rebuilt by AddItemToListOfItems, which puts the newest item
 * first, drops its earlier copy and trims to a limit.
 */
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace PELTELOR.ElreVia.VisualTools
{
  public abstract class OptionsHelperBase
  {
    private const string FILE_DIALOG_STATES = "FileDialogStates";
    private const string DIALOG_STATES = "DialogStates";
    private const string FILE_PICKLIST_ITEMS = "FilePickListItems";
    private const string FILE_PICKLIST_MAXNUMITEMS = "FilePickListMaxItems";
    private const string RECENT_COPY_EXISTING_DESTINATION_FOLDERS = "RecentCopyExistingDestinationFolders";

    public void LoadDialogStates ()
    {
      // Each block runs only when its value exists as a byte array, so a first run or a value of
      // another type leaves the helpers' states untouched.
      if (this.OptionKey.HasValue("FileDialogStates", typeof (byte[])))
      {
        using (MemoryStream stream = new MemoryStream((byte[]) this.OptionKey["FileDialogStates"]))
        {
          FileDialogHelper.LoadStatesFromStream((Stream) stream);
          stream.Close();
        }
      }
      if (!this.OptionKey.HasValue("DialogStates", typeof (byte[])))
        return;
      using (MemoryStream stream = new MemoryStream((byte[]) this.OptionKey["DialogStates"]))
      {
        DialogHelper.LoadStatesFromStream((Stream) stream);
        stream.Close();
      }
    }

    public void SaveDialogStates ()
    {
      // Each helper writes into a fresh stream, and the whole buffer replaces the previous stored
      // value.
      using (MemoryStream memoryStream = new MemoryStream())
      {
        FileDialogHelper.SaveStatesToStream((Stream) memoryStream);
        this.OptionKey["FileDialogStates"] = (object) memoryStream.ToArray();
        memoryStream.Close();
      }
      using (MemoryStream memoryStream = new MemoryStream())
      {
        DialogHelper.SaveStatesToStream((Stream) memoryStream);
        this.OptionKey["DialogStates"] = (object) memoryStream.ToArray();
        memoryStream.Close();
      }
    }

    internal void AddPickListItem (string path)
    {
      Debug.Assert(path != null, "path != null");
      // The whole list is rewritten. With the default limit of 8, adding a path already at
      // position 5 moves it to the front and keeps the count unchanged.
      this.OptionKey["FilePickListItems"] = (object) OptionsHelperBase.AddItemToListOfItems(path, this.PickListItems, this.MaxNumPickListItems).ToArray();
    }

    private int MaxNumPickListItems
    {
      get
      {
        // Falls back to 8 when no int is stored under FilePickListMaxItems.
        return this.OptionKey.HasValue("FilePickListMaxItems", typeof (int)) ? (int) this.OptionKey["FilePickListMaxItems"] : 8;
      }
    }

      /// <summary>Creates a new list of items by adding one item and removing other items if necessary to not exceed the given max count.</summary>
      /// <param name="toAdd">The item to add.</param>
      /// <param name="currentItems">The existing items.</param>
      /// <param name="maxCount">The max count of items in the resulting list.</param>
      /// <returns>The new list of items with the new item inserted at the beginning.</returns>
    protected static List<string> AddItemToListOfItems (
      string toAdd,
      IEnumerable<string> currentItems,
      int maxCount)
    {
      Debug.Assert(toAdd != null, "toAdd != null");
      Debug.Assert(currentItems != null, "currentItems != null");
      // Example: items [a, b, c], maxCount 2, toAdd b. Removing b gives [a, c], inserting gives
      // [b, a, c], and trimming gives [b, a]. A maxCount of 0 trims everything, including the new
      // item.
      List<string> list = new List<string>(currentItems);
      // IndexOf uses ordinal, case-sensitive string equality, so paths that differ only in case
      // stay as separate entries.
      int index = list.IndexOf(toAdd);
      if (index != -1)
        list.RemoveAt(index);
      list.Insert(0, toAdd);
      while (list.Count > maxCount)
        list.RemoveAt(list.Count - 1);
      return list;
    }

    internal IEnumerable<string> PickListItems
    {
      get
      {
        // A missing value, or one not stored as a string array, reads as an empty list.
        return this.OptionKey.HasValue("FilePickListItems", typeof (string[])) ? (IEnumerable<string>) (string[]) this.OptionKey["FilePickListItems"] : (IEnumerable<string>) new string[0];
      }
    }

    internal IEnumerable<string> RecentCopyExistingDestinationFolders
    {
      get
      {
        return this.OptionKey.HasValue("RecentCopyExistingDestinationFolders", typeof (string[])) ? (IEnumerable<string>) (string[]) this.OptionKey["RecentCopyExistingDestinationFolders"] : (IEnumerable<string>) new string[0];
      }
    }

    internal void AddNewCopyExistingDestinationFolder (string folder)
    {
      Debug.Assert(folder != null, "folder != null");
      // Recent destination folders are capped at 100 entries, independent of the pick-list limit.
      this.OptionKey["RecentCopyExistingDestinationFolders"] = (object) OptionsHelperBase.AddItemToListOfItems(folder, this.RecentCopyExistingDestinationFolders, 100).ToArray();
    }

    protected IOptionKey OptionKey
    {
      get
      {
        // Every access goes back to storage through CreateSubKey on the current user root; the key
        // is not cached between reads and writes.
        return SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(this.SubKey);
      }
    }

    protected abstract string SubKey { get; }
  }
}

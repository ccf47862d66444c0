/*
 * Keeps a list of recently used file paths, each flagged as pinned and read-only, and persists it
 * in option storage. The constructor loads the list from the first of four stored layouts it finds
 * and places pinned entries before unpinned ones. Add, Remove and SetPin change the in-memory list
 * and then call Save, which writes every layout back and bumps a version counter. Callers can
 * compare that counter to notice changes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.FileCommands
{
    class PickList
    {
        /// <summary>
        /// One list entry; Path is fixed at construction, while the two flags can change in place.
        /// </summary>
        private class Item
        {
            internal string Path
            {
                get;
                private set;
            }

            internal bool ReadOnly
            {
                get;
                set;
            }

            internal bool Pinned
            {
                get;
                set;
            }

            internal Item(string path, bool readOnly, bool pinned)
            {
                Debug.Assert(path != null);
                this.Path = path;
                this.ReadOnly = readOnly;
                this.Pinned = pinned;
            }
        }

        /// <summary>
        /// Sub-key name used by OldOptionKey, and by OptionKey when the root key is not an
        /// IOptionKey2.
        /// </summary>
        private readonly string _optionSubKey;
        /// <summary>
        /// Sub-key name used by OptionKey only when the root key implements IOptionKey2.
        /// </summary>
        private readonly string _liveOptionSubKey;

        /// <summary>
        /// Order is display order: index 0 is the most recently added path, and the indexes taken
        /// by GetPath, IsPinned, Remove and SetPin refer to this list.
        /// </summary>
        private readonly List<Item> _items;

        /// <summary>
        /// Starts at 0 on each construction and grows by one per Save, so it counts changes made
        /// through this instance only.
        /// </summary>
        private int _version;

        /// <summary>
        /// Add trims the list to this many entries; the constructor does not cap what it loads.
        /// </summary>
        private const int PICK_LIST_LIMIT = 16;

        private const string PICK_LIST_ITEMS             = "PickListItems";              // obsolete
        private const string PICK_LIST_ITEMS_2           = "PickListItems2";
        private const string PICK_LIST_ITEMS_PINNED_2    = "PickListItemsPinned2";
        private const string PICK_LIST_ITEMS_READ_ONLY_2 = "PickListItemReadOnly2";

        internal PickList(string optionSubKey, string liveOptionSubKey)
        {
            this._items = new List<Item>();
            this._optionSubKey = optionSubKey;
            this._liveOptionSubKey = liveOptionSubKey;

            string                     stPath;
            ArrayList                  pathList,
                                       pinnedList;
            bool                       bPinned,
                                       bReadOnly;
            Item                       item;
            ArrayList                  readOnlyList;


            List<Item> pinnedItems = new List<Item>();
            List<Item> unpinnedItems = new List<Item>();

            // Four sources are tried in order and only the first match is read: the three-list
            // layout under OptionKey, the single path list under OptionKey, then the same two
            // under OldOptionKey. When the root key is not an IOptionKey2, both properties name
            // the same sub-key.
            if (this.OptionKey.HasValue(PICK_LIST_ITEMS_2, typeof(ArrayList)) &&
                this.OptionKey.HasValue(PICK_LIST_ITEMS_PINNED_2, typeof(ArrayList)))
            {
                pathList = (ArrayList)this.OptionKey[PICK_LIST_ITEMS_2];
                pinnedList = (ArrayList)this.OptionKey[PICK_LIST_ITEMS_PINNED_2];

                if (this.OptionKey.HasValue(PICK_LIST_ITEMS_READ_ONLY_2, typeof(ArrayList)))
                {
                    readOnlyList = (ArrayList)this.OptionKey[PICK_LIST_ITEMS_READ_ONLY_2];
                }

                else
                {
                    readOnlyList = new ArrayList();
                }

                // The three lists are matched by index. A non-string path is skipped, but its
                // flags are skipped with it, so alignment holds. A flag list that is shorter, or
                // that holds a non-bool at that index, reads as false; for example, paths [a, b,
                // c] with pinned [true] gives a pinned and b, c unpinned.
                for (int i = 0; i < pathList.Count; ++i)
                {
                    stPath = pathList[i] as string;
                    if (stPath != null)
                    {
                        bPinned = i < pinnedList.Count && pinnedList[i] is bool && (bool)pinnedList[i];
                        bReadOnly = i < readOnlyList.Count && readOnlyList[i] is bool && (bool)readOnlyList[i];
                        item = new Item(stPath, bReadOnly, bPinned);
                        if (bPinned)
                        {
                            pinnedItems.Add(item);
                        }

                        else
                        {
                            unpinnedItems.Add(item);
                        }
                    }
                }
            }

            else if (this.OptionKey.HasValue(PICK_LIST_ITEMS, typeof(ArrayList)))
            {
                // The single-list layout has no flags, so every entry comes in unpinned and
                // writable.
                ArrayList pickListItems = (ArrayList)this.OptionKey[PICK_LIST_ITEMS];
                for (int i = 0; i < pickListItems.Count; ++i)
                {
                    stPath = pickListItems[i] as string;
                    if (stPath != null)
                    {
                        item = new Item(stPath, false, false);
                        unpinnedItems.Add(item);
                    }
                }
            }
            else if (this.OldOptionKey.HasValue(PICK_LIST_ITEMS_2, typeof(ArrayList)) &&
                this.OldOptionKey.HasValue(PICK_LIST_ITEMS_PINNED_2, typeof(ArrayList)))
            {
                pathList = (ArrayList)this.OldOptionKey[PICK_LIST_ITEMS_2];
                pinnedList = (ArrayList)this.OldOptionKey[PICK_LIST_ITEMS_PINNED_2];

                if (this.OldOptionKey.HasValue(PICK_LIST_ITEMS_READ_ONLY_2, typeof(ArrayList)))
                {
                    readOnlyList = (ArrayList)this.OldOptionKey[PICK_LIST_ITEMS_READ_ONLY_2];
                }
                else
                {
                    readOnlyList = new ArrayList();
                }

                for (int i = 0; i < pathList.Count; ++i)
                {
                    stPath = pathList[i] as string;
                    if (stPath != null)
                    {
                        bPinned = i < pinnedList.Count && pinnedList[i] is bool && (bool)pinnedList[i];
                        bReadOnly = i < readOnlyList.Count && readOnlyList[i] is bool && (bool)readOnlyList[i];
                        item = new Item(stPath, bReadOnly, bPinned);
                        if (bPinned)
                        {
                            pinnedItems.Add(item);
                        }

                        else
                        {
                            unpinnedItems.Add(item);
                        }
                    }
                }
            }

            else if (this.OldOptionKey.HasValue(PICK_LIST_ITEMS, typeof(ArrayList)))
            {
                ArrayList pickListItems = (ArrayList)this.OldOptionKey[PICK_LIST_ITEMS];

                for (int i = 0; i < pickListItems.Count; ++i)
                {
                    stPath = pickListItems[i] as string;
                    if (stPath != null)
                    {
                        item = new Item(stPath, false, false);
                        unpinnedItems.Add(item);
                    }
                }
            }

            // Pinned entries go first and unpinned after, each group keeping its stored order.
            this._items.AddRange(pinnedItems);
            this._items.AddRange(unpinnedItems);
        }

        internal int Version
        {
            get
            {
                return this._version;
            }
        }

        internal int Count
        {
            get
            {
                return this._items.Count;
            }
        }

        internal string GetPath(int index)
        {
            return this._items[index].Path;
        }

        internal bool IsPinned(int index)
        {
            return this._items[index].Pinned;
        }

        /// <summary>
        /// Moves path to the front, or inserts it there, then trims to PICK_LIST_LIMIT and saves. A
        /// match is case-insensitive and keeps its pinned state, but its read-only flag is
        /// replaced.
        /// </summary>
        internal void Add(string path, bool isReadOnly)
        {
            Item item = null;

            for (int i = this._items.Count - 1; i >= 0; --i)
            {
                if (string.Equals(this._items[i].Path, path, StringComparison.OrdinalIgnoreCase))
                {
                    item = this._items[i];
                    this._items.RemoveAt(i);
                    break;
                }
            }

            if (item == null)
            {
                // A new path always starts unpinned.
                item = new Item(path, isReadOnly, pinned: false);
            }

            item.ReadOnly = isReadOnly;

            this._items.Insert(0, item);

            // The first pass walks from the end and drops only unpinned entries until the count is
            // at most 16. For example, with 17 entries where the last is unpinned, only that last
            // entry goes.
            for (int i = this._items.Count - 1; i >= 0; --i)
            {
                if (this._items.Count <= PickList.PICK_LIST_LIMIT)
                {
                    break;
                }

                if (!this._items[i].Pinned)
                {
                    this._items.RemoveAt(i);
                }
            }

            // The second pass is reached only when pinned entries alone exceed the limit. It then
            // drops entries from the end whatever their pin state.
            for (int i = this._items.Count - 1; i >= 0; --i)
            {
                if (this._items.Count <= PickList.PICK_LIST_LIMIT)
                {
                    break;
                }

                this._items.RemoveAt(i);
            }

            this.Save();
        }

        internal void Remove(int index)
        {
            this._items.RemoveAt(index);

            this.Save();
        }

        /// <summary>
        /// Only the flag changes; the entry keeps its position until the list is loaded again, when
        /// pinned entries move to the front.
        /// </summary>
        internal void SetPin(int index, bool pin)
        {
            this._items[index].Pinned = pin;

            this.Save();
        }

        internal bool IsReadOnly(int index)
        {
            return this._items[index].ReadOnly;
        }

        /// <summary>
        /// Writes the three parallel lists plus a plain path list, so each of the layouts the
        /// constructor reads stays current.
        /// </summary>
        private void Save()
        {
            ArrayList pathArray = new ArrayList();
            ArrayList pinnedArray = new ArrayList();
            ArrayList readOnlyArray = new ArrayList();

            foreach (var item in this._items)
            {
                pathArray.Add(item.Path);
                pinnedArray.Add(item.Pinned);
                readOnlyArray.Add(item.ReadOnly);
            }

            this.OptionKey[PICK_LIST_ITEMS_2] = pathArray;
            this.OptionKey[PICK_LIST_ITEMS_PINNED_2] = pinnedArray;
            this.OptionKey[PICK_LIST_ITEMS_READ_ONLY_2] = readOnlyArray;

            pathArray = new ArrayList();
            foreach (var item in this._items)
            {
                pathArray.Add(item.Path);
            }

            this.OptionKey[PICK_LIST_ITEMS] = pathArray;

            // Bumped on every Add, Remove and SetPin, since each one ends with a call here.
            this._version += 1;
        }

        /// <summary>
        /// Looked up again on each access. Under an IOptionKey2 root it uses the live sub-key
        /// created as transient; otherwise it uses _optionSubKey.
        /// </summary>
        private IOptionKey OptionKey
        {
            get
            {
#pragma warning disable CS0618 // Type or member is obsolete
                if (APEnvironment.OptionStorage.GetRootKey(OptionRoot.InstallationSettingsPerMachine) is IOptionKey2 key2)
                {
                    return key2.CreateSubKey(this._liveOptionSubKey, isTransient: true);
                }

                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.InstallationSettingsPerMachine).CreateSubKey(this._optionSubKey);
#pragma warning restore CS0618 // Type or member is obsolete
            }
        }

        /// <summary>
        /// Always the _optionSubKey sub-key, used only by the constructor as a fallback source.
        /// </summary>
        private IOptionKey OldOptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.InstallationSettingsPerMachine).CreateSubKey(this._optionSubKey);
            }
        }
    }
}

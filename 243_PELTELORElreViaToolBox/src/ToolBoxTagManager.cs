/*
 * Keeps the toolbox tag configuration in three maps keyed by tag text: defaults built from
 * predefined tags, stored entries parsed from saved text, and the managed set that every query and
 * edit works on. Setting TagConfiguration only fills the stored map. MergeTagsAndItems then
 * rebuilds the default and managed maps, applying stored flags and keeping stored user tags, so
 * the text should be set before the merge for it to take effect. Getting TagConfiguration writes
 * the managed map back in the same line format. Dialog saves, selection calls and flag handlers
 * mutate managed entries in place, and these entries may be the same objects as in the default
 * map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ToolBox
{
	public class ToolBoxTagManager
	{
		/// <summary>
		/// Live tag set keyed by tag text; all public queries and edits read or change this map.
		/// </summary>
		Dictionary<String, TagConfigurationEntry> _dictManagedTags = new Dictionary<string, TagConfigurationEntry>();
		/// <summary>
		/// Entries parsed from saved text, whose item lists hold DummyToolBoxTagItem name holders
		/// until a merge resolves them.
		/// </summary>
		Dictionary<String, TagConfigurationEntry> _dictStoredTags = new Dictionary<string, TagConfigurationEntry>();
		/// <summary>
		/// Predefined tags with their real items, all flagged Visible only; cleared and rebuilt on
		/// every merge.
		/// </summary>
		Dictionary<String, TagConfigurationEntry> _dictDefaultTags = new Dictionary<string, TagConfigurationEntry>();

		#region getter/setter
		/// <summary>
		/// Reading serializes the managed map; writing replaces only the stored map and leaves
		/// managed tags unchanged until MergeTagsAndItems runs.
		/// </summary>
		public String TagConfiguration
		{
			get { return WriteTagConfiguration(); }
			set { ReadTagConfiguration(value); }
		}
		#endregion

		#region helper functions
		private void ReadTagConfiguration(String st)
		{
			// The stored map is reset first, so null or empty text leaves no stored tags at all.
			_dictStoredTags = new Dictionary<string, TagConfigurationEntry>();
			if (String.IsNullOrEmpty(st))
			{
				return;
			}
			// Splitting on both CR and LF leaves an empty string between them for CRLF text; those
			// empties are dropped below.
			String[] stLines = st.Split(new Char[]{'\n','\r'});
			List<String> listStLines = new List<string>();
			foreach(String line in stLines)
			{
				if(!String.IsNullOrEmpty(line))
				{
					listStLines.Add(line);
				}
			}
			stLines = listStLines.ToArray<String>();
			// Any header other than V1.1 leaves the stored map empty.
			if (stLines[0].Equals("V1.1")) // V1.1 stores favorite and visible state.
			{
				// At the top of each pass i points at a tag name line, and the flags line must
				// follow it.
				for (int i = 1; i < stLines.Length; i++)
				{
					String stTagName = stLines[i];
					String stFlags = stLines[i + 1];
					if (stFlags.StartsWith("Flags:"))
					{
						// Drops the six-character "Flags:" prefix, leaving the number.
						stFlags = stFlags.Substring(6, stFlags.Length - 6);
					}
					else
					{
						throw new FormatException("Wrong tag configuration format");
					}
					UInt32 uiFlags;
					if (UInt32.TryParse(stFlags, out uiFlags))
					{
						TagConfigurationFlags flags = (TagConfigurationFlags)uiFlags;
						List<IToolBoxItem> itemList = new List<IToolBoxItem>();
						// Counts the consecutive "Item:" lines after the flags line; e.g. name at
						// index 1 and flags at 2 with items at 3 and 4 gives Count 2.
						while(i + 2 + itemList.Count < stLines.Length && stLines[i + 2 + itemList.Count].StartsWith("Item:"))
						{
							DummyToolBoxTagItem item = new DummyToolBoxTagItem(stLines[i + 2 + itemList.Count].Substring(5));
							itemList.Add(item);
						}
						// Moves i to the last item line, or to the flags line when there are no
						// items, so the loop's i++ lands on the next name; with i=1 and two items,
						// i becomes 4, then 5.
						i = i + 1 + itemList.Count;
						IToolBoxTag tag;
						// A Favorite flag yields a FavoriteToolboxTag, whose text comes from
						// Strings rather than from the stored name line.
						if(flags.HasFlag(TagConfigurationFlags.Favorite))
						{
							tag = new FavoriteToolboxTag();
						}
						else
						{
							tag = new UserdefinedToolBoxTag(stTagName, String.Empty);
						}
						TagConfigurationEntry entry = new TagConfigurationEntry(tag, flags, itemList);
						// Keyed by tag.Text; a repeated name makes Dictionary.Add throw
						// ArgumentException.
						_dictStoredTags.Add(tag.Text, entry);
					}
					else
					{
						throw new FormatException("Wrong tag configuration format");
					}
				}
			}
		}

		/// <summary>
		/// Writes the V1.1 layout that ReadTagConfiguration parses: a header, then for each
		/// non-empty key the name, "Flags:" with a number, and one "Item:" line per item name.
		/// </summary>
		private String WriteTagConfiguration()
		{
			LStringBuilder sb = new LStringBuilder();
			sb.AppendLine("V1.1");
			foreach(string key in _dictManagedTags.Keys)
			{
				TagConfigurationEntry entry;
				if(_dictManagedTags.TryGetValue(key, out entry))
				{
					if (!String.IsNullOrEmpty(key))
					{
						sb.AppendLine(key);
						// Flags are cast to uint so the number reads back through UInt32.TryParse.
						sb.AppendLine(String.Format("Flags:{0}", (uint)entry.Flags));
						foreach (IToolBoxItem item in entry.ItemList)
						{
							sb.AppendLine(String.Format("Item:{0}", item.Name));
						}
					}
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Rebuilds the default and managed maps from predefined tags and a Hashtable of item lists
		/// keyed by tag object. A tag found in both default and stored maps keeps its stored tag
		/// object and flags but takes the current items. Stored user-defined tags that are not
		/// predefined are kept, with their item names resolved against the predefined items.
		/// </summary>
		public void MergeTagsAndItems(List<IToolBoxTag> predefinedTags, Hashtable itemsPerTag, bool bIgnoreStoredInfo)
		{
			// With bIgnoreStoredInfo the current managed entries replace the stored map, so the
			// rebuild keeps the settings now in use instead of parsed text.
			if (bIgnoreStoredInfo)
			{
				_dictStoredTags = new Dictionary<string, TagConfigurationEntry>();
				foreach(string key in _dictManagedTags.Keys)
				{
					_dictStoredTags.Add(key, _dictManagedTags[key]);
				}
			}
			_dictManagedTags.Clear();
			_dictDefaultTags.Clear();
			foreach (IToolBoxTag tag in predefinedTags)
			{
				// A tag missing from itemsPerTag, or mapped to something other than a
				// List<IToolBoxItem>, gets an empty list.
				List<IToolBoxItem> itemList = itemsPerTag[tag] as List<IToolBoxItem>;
				if(itemList == null)
				{
					itemList = new List<IToolBoxItem>();
				}
				TagConfigurationEntry entry = new TagConfigurationEntry(tag, TagConfigurationFlags.Visible, itemList);
				// Two predefined tags with the same text make Add throw.
				_dictDefaultTags.Add(tag.Text, entry);
			}
			// Collects every predefined item, used below to turn stored item names back into real
			// item objects.
			List<IToolBoxItem> existingItemList = new List<IToolBoxItem>();
			foreach(string key in _dictDefaultTags.Keys)
			{
				TagConfigurationEntry defaultTag = null;
				if(_dictDefaultTags.TryGetValue(key, out defaultTag))
				{
					existingItemList.AddRange(defaultTag.ItemList);
					if (_dictStoredTags.ContainsKey(key))
					{
						TagConfigurationEntry storedTagInfo; 
						if (_dictStoredTags.TryGetValue(key, out storedTagInfo) && defaultTag != null)
						{
							// Item names stored for a predefined tag are discarded; only the
							// current predefined items are used.
							TagConfigurationEntry currentTagInfo = new TagConfigurationEntry(storedTagInfo.Tag, storedTagInfo.Flags, defaultTag.ItemList);
							if (!String.IsNullOrEmpty(key))
							{
								_dictManagedTags.Add(key, currentTagInfo);
							}
						}
						else
						{
							if (!String.IsNullOrEmpty(key))
							{
								// The default entry object itself goes into the managed map, so
								// later flag or item edits change both maps.
								_dictManagedTags.Add(key, _dictDefaultTags[key]);
							}
						}
					}
					else
					{
						if (!String.IsNullOrEmpty(key))
						{
							// Same shared default entry as above, for tags with no stored
							// information.
							_dictManagedTags.Add(key, _dictDefaultTags[key]);
						}
					}
				}
			}
			// Second pass handles stored tags that are not among the predefined tags.
			foreach (String key in _dictStoredTags.Keys)
			{
				TagConfigurationEntry theTag;
				if (!_dictManagedTags.ContainsKey(key))
				{
					if (_dictStoredTags.TryGetValue(key, out theTag))
					{
						Hashtable representedTags = new Hashtable();
						List<IToolBoxItem> itemList = new List<IToolBoxItem>();
						foreach (IToolBoxItem item in theTag.ItemList)
						{
							foreach(IToolBoxItem ti in existingItemList)
							{
								// Matches by Name, and representedTags keeps a name from being
								// added twice; when several predefined tags list an item with that
								// name, the first one in the pool wins.
								if (ti.Name.Equals(item.Name) && !representedTags.ContainsKey(item.Name))
								{
									representedTags.Add(item.Name, item.Name);
									itemList.Add(ti);
								}
							}
						}
						TagConfigurationEntry entry = new TagConfigurationEntry(theTag.Tag, theTag.Flags, itemList);
						// Only stored entries flagged UserDefinedTag survive; other stored tags
						// that are no longer predefined are dropped.
						if ((entry.Flags & TagConfigurationFlags.UserDefinedTag) == TagConfigurationFlags.UserDefinedTag)
						{
							_dictManagedTags.Add(key, entry);
						}
					}
				}
			}
			//try adding favorite tags
			if (_dictManagedTags.Count > 0 && !ContainsFavoriteTag())
			{
				// Reached when the map has tags but none is flagged Favorite; the added favorite
				// tag is user-defined, visible and enabled, and starts with no items.
				List<IToolBoxItem> favoriteItemList = new List<IToolBoxItem>();
				TagConfigurationEntry favoriteEntry = new TagConfigurationEntry(new FavoriteToolboxTag(),
					TagConfigurationFlags.UserDefinedTag | TagConfigurationFlags.Visible | TagConfigurationFlags.Enabled | TagConfigurationFlags.Favorite, 
					favoriteItemList);
				_dictManagedTags.Add(favoriteEntry.Tag.Text, favoriteEntry);
			}
			else if (_dictManagedTags.Count == 1)
			{
				// Reached only when a favorite exists and it is the only tag, so a lone favorite
				// is removed and the map ends empty.
				_dictManagedTags.Clear();
			}
		}

		/// <summary>
		/// Decides by the Favorite flag on the managed entries, not by the tag's type.
		/// </summary>
		bool ContainsFavoriteTag()
		{
			foreach (TagConfigurationEntry entry in _dictManagedTags.Values)
			{
				if (entry.Flags.HasFlag(TagConfigurationFlags.Favorite))
				{
					return true;
				}
			}
			return false;
		}
		#endregion 

		#region public interface

		/// <summary>
		/// Replaces the managed map with what the dialog nodes describe, matching each node Name to
		/// a tag key. Predefined tags that are still managed keep their items and take only the
		/// node's visibility. Other tags take their items from the node's children. Predefined tags
		/// that are no longer managed, and managed tags with no node, are left out.
		/// </summary>
		public void SaveTagsAndItemsFromDialog(ManageTagsAndItemsDialog dialog)
		{
			//condition is default tag and is in toolbox again.
			Dictionary<String, TagConfigurationEntry> resultTags = new Dictionary<string, TagConfigurationEntry>();
			TagOrItemNode[] nodes = dialog.GetAllNodes();
			foreach (TagOrItemNode aNode in nodes)
			{
				if (_dictDefaultTags.ContainsKey(aNode.Name) && _dictManagedTags.ContainsKey(aNode.Name))
				{
					TagConfigurationEntry entry;
					if (_dictManagedTags.TryGetValue(aNode.Name, out entry))
					{
						// Clearing and then setting Visible makes the bit follow aNode.Visible
						// exactly; the entry is changed in place.
						entry.Flags = entry.Flags & ~TagConfigurationFlags.Visible;
						if (aNode.Visible == true)
						{
							entry.Flags |= TagConfigurationFlags.Visible;
						}
						resultTags.Add(aNode.Name, entry);
					}
				}
			}
			//condition is default tag but not in toolbox.
			foreach (TagOrItemNode aNode in nodes)
			{
				if (!_dictDefaultTags.ContainsKey(aNode.Name) && _dictManagedTags.ContainsKey(aNode.Name))
				{
					TagConfigurationEntry entry;
					if(_dictManagedTags.TryGetValue(aNode.Name, out entry))
					{
						List<IToolBoxItem> listItems = new List<IToolBoxItem>();
						entry.Flags = entry.Flags & ~TagConfigurationFlags.Visible;
						if (aNode.Visible == true)
						{
							entry.Flags |= TagConfigurationFlags.Visible;
						}
						// Items are taken from each child node's Tag, in child order.
						for (int i = 0; i < aNode.ChildCount; i++)
						{
							TagOrItemNode childNode = aNode.GetChild(i) as TagOrItemNode;
							listItems.Add(childNode.Tag as IToolBoxItem);
						}
						entry.Flags = entry.Flags & ~TagConfigurationFlags.Visible;
						if (aNode.Visible == true)
						{
							entry.Flags |= TagConfigurationFlags.Visible;
						}
						entry.ItemList = listItems;
						resultTags.Add(aNode.Name, entry);
					}
				}
				//condition is not default and not in toolbox.
				else if (!_dictDefaultTags.ContainsKey(aNode.Name) && !_dictManagedTags.ContainsKey(aNode.Name))
				{
					List<IToolBoxItem> listItems = new List<IToolBoxItem>();
					for (int i = 0; i < aNode.ChildCount; i++)
					{
						TagOrItemNode childNode = aNode.GetChild(i) as TagOrItemNode;
						listItems.Add(childNode.Tag as IToolBoxItem);
					}
					// New tags are user-defined but not Enabled, and Visible follows the node.
					TagConfigurationFlags flags = TagConfigurationFlags.UserDefinedTag;
					if (aNode.Visible == true)
					{
						flags |= TagConfigurationFlags.Visible;
					}
					// The key is the node name, while the stored tag object is the node's Tag.
					resultTags.Add(aNode.Name,new TagConfigurationEntry(aNode.Tag as IToolBoxTag, flags, listItems));
				}
			}

			_dictManagedTags = resultTags;
		}

		/// <summary>
		/// Returns one bool per given tag, in the same order: true when the managed entry for that
		/// tag's text contains the item, and false for tags that are not managed.
		/// </summary>
		public List<bool> GetSelections(List<IToolBoxTag> tags, IToolBoxItem item)
		{
			List<bool> selections = new List<bool>();
			foreach (IToolBoxTag tag in tags)
			{
				bool bSelected = false;
				if (_dictManagedTags.ContainsKey(tag.Text))
				{
					if (_dictManagedTags[tag.Text].ItemList.Contains(item))
					{
						bSelected = true;
					}
				}
				selections.Add(bSelected);
			}
			return selections;
		}

		/// <summary>
		/// For each managed tag in tags, makes the item's membership match whether the tag's text
		/// is in selectedTags; unmanaged tags are skipped, and this method never adds an item
		/// twice.
		/// </summary>
		public void SetSelections(List<IToolBoxTag> tags, List<String> selectedTags, IToolBoxItem item)
		{
			foreach (IToolBoxTag tag in tags)
			{
				if (_dictManagedTags.ContainsKey(tag.Text))
				{
					TagConfigurationEntry entry = _dictManagedTags[tag.Text];
					if (selectedTags.Contains(tag.Text))
					{
						if (!entry.ItemList.Contains(item))
						{
							entry.ItemList.Add(item);
						}
					}
					else
					{
						if (entry.ItemList.Contains(item))
						{
							entry.ItemList.Remove(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// New tags are user-defined and visible but not Enabled; a duplicate name throws before
		/// anything is added.
		/// </summary>
		public void AddTag(String stTag, String stDesc)
		{
			if (_dictManagedTags.ContainsKey(stTag))
			{
				throw new ArgumentException("Tag name is already existing.");
			}
			_dictManagedTags.Add(stTag, new TagConfigurationEntry(new UserdefinedToolBoxTag(stTag, stDesc), TagConfigurationFlags.UserDefinedTag | TagConfigurationFlags.Visible, new List<IToolBoxItem>()));
		}

		public void RemoveTag(String stTag)
		{
			if (!_dictManagedTags.ContainsKey(stTag))
			{
				throw new ArgumentException("Tag name is not existing.");
			}
			// Predefined tags lack UserDefinedTag, so they cannot be removed this way.
			if ((_dictManagedTags[stTag].Flags & TagConfigurationFlags.UserDefinedTag) == 0)
			{
				throw new ArgumentException("Only user defined tags can be removed.");
			}
			_dictManagedTags.Remove(stTag);
		}

		public void AddItemToTag(String stTag, IToolBoxItem item)
		{
			TagConfigurationEntry entry;
			// Unknown tag names are ignored, and there is no duplicate check, unlike
			// SetSelections.
			if (_dictManagedTags.TryGetValue(stTag, out entry))
			{
				entry.ItemList.Add(item);
			}
		}

		public void RemoveItemFromTag(String stTag, IToolBoxItem item)
		{
			TagConfigurationEntry entry;
			if (_dictManagedTags.TryGetValue(stTag, out entry))
			{
				// List.Remove takes out only the first equal item; unknown tags are ignored.
				entry.ItemList.Remove(item);
			}
		}


		/// <summary>
		/// set the tag visible or invisible. Invisible tags will still contain their items and are returned 
		/// using the method GetItemsOfTag(), but they will not show up in the selection dialog.
		/// </summary>
		public void ShowHideTag(String stTag, bool bShow)
		{
			TagConfigurationEntry entry;
			if (_dictManagedTags.TryGetValue(stTag, out entry))
			{
				// Unknown tag names do nothing; otherwise Visible is cleared and then set again
				// only when bShow is true.
				entry.Flags = entry.Flags & ~TagConfigurationFlags.Visible;
				if (bShow)
				{
					entry.Flags |= TagConfigurationFlags.Visible;
				}
			}
		}

		public void SetDefault()
		{
			// Managed map becomes a copy of the default map but shares its entries, so later edits
			// of an entry also change the defaults until the next merge.
			_dictManagedTags = new Dictionary<string, TagConfigurationEntry>(_dictDefaultTags);
		}

		/// <summary>
		/// Includes hidden and disabled tags, in the map's enumeration order.
		/// </summary>
		public List<IToolBoxTag> GetAllTags()
		{
			List<IToolBoxTag> tags = new List<IToolBoxTag>();
			foreach (String key in _dictManagedTags.Keys)
			{
				TagConfigurationEntry entry;
				if (_dictManagedTags.TryGetValue(key, out entry))
				{
					tags.Add(entry.Tag);
				}
			}
			return tags;
		}

		public List<IToolBoxTag> GetVisibleTags()
		{
			List<IToolBoxTag> tags = new List<IToolBoxTag>();
			foreach(String key in _dictManagedTags.Keys)
			{
				TagConfigurationEntry entry;
				if(_dictManagedTags.TryGetValue(key, out entry) && (entry.Flags & TagConfigurationFlags.Visible) != 0)
				{
					tags.Add(entry.Tag);
				}
			}
			return tags;
		}

		/// <summary>
		/// A tag must be both Visible and Enabled to be returned. For example, a freshly merged
		/// default entry (Visible only) is left out until OnTagStateChanged sets Enabled.
		/// </summary>
		public List<IToolBoxTag> GetEnabledTags()
		{
			List<IToolBoxTag> tags = new List<IToolBoxTag>();
			foreach (String key in _dictManagedTags.Keys)
			{
				TagConfigurationEntry entry;
				if (_dictManagedTags.TryGetValue(key, out entry) && (entry.Flags & TagConfigurationFlags.Visible) != 0 && (entry.Flags & TagConfigurationFlags.Enabled) != 0)
				{
					tags.Add(entry.Tag);
				}
			}
			return tags;
		}

		/// <summary>
		/// Returns the live list, so edits by the caller change the entry; an unknown tag gets a
		/// new empty list that is not stored.
		/// </summary>
		public List<IToolBoxItem> GetItemsOfTag(IToolBoxTag tag)
		{
			TagConfigurationEntry entry;
			if (_dictManagedTags.TryGetValue(tag.Text, out entry))
			{
				return entry.ItemList;
			}
			return new List<IToolBoxItem>();
		}

		public bool ContainsTag(IToolBoxTag tag)
		{
			TagConfigurationEntry entry;
			return _dictManagedTags.TryGetValue(tag.Text, out entry);
		}

		/// <summary>
		/// Enabled follows whether the list view item is Checked; other EventArgs types and unknown
		/// tag texts are ignored.
		/// </summary>
		public void OnTagStateChanged(object sender, EventArgs e)
		{
			TagStateChangeEventArgs args = e as TagStateChangeEventArgs;
			if (args != null)
			{
				String stTagName = args.Item.Text;
				TagConfigurationEntry entry;
				if (_dictManagedTags.TryGetValue(stTagName, out entry))
				{
					entry.Flags = entry.Flags & ~TagConfigurationFlags.Enabled;
					if (args.Item.State == TagListViewItemState.Checked)
					{
						entry.Flags |= TagConfigurationFlags.Enabled;
					}
				}
			}
		}

		public bool IsVisible(IToolBoxTag tag)
		{
			TagConfigurationEntry entry;
			return _dictManagedTags.TryGetValue(tag.Text, out entry) && (entry.Flags & TagConfigurationFlags.Visible) != 0;
		}

		/// <summary>
		/// Managed flags decide first. For an unmanaged tag the runtime type decides, and a
		/// FavoriteToolboxTag counts as user-defined because it derives from UserdefinedToolBoxTag.
		/// </summary>
		public bool IsUserDefined(IToolBoxTag tag)
		{
			TagConfigurationEntry entry;
			if (_dictManagedTags.TryGetValue(tag.Text, out entry))
			{
				return (entry.Flags & TagConfigurationFlags.UserDefinedTag) != 0;
			}
			else if (tag is UserdefinedToolBoxTag)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Same lookup as GetItemsOfTag, except that an unknown tag returns null instead of an
		/// empty list.
		/// </summary>
		public List<IToolBoxItem> GetItemListOfTag(IToolBoxTag tag)
		{
			TagConfigurationEntry entry;
			if (_dictManagedTags.TryGetValue(tag.Text, out entry))
			{
				return entry.ItemList;
			}
			return null;
		}
		#endregion
	}
}

/*
 * Models a string table made of localized Entry children keyed by an RID, plus a PreviewStrings
 * group of entries. Lookups walk the children in order and search inside the PreviewStrings child
 * when they reach it, so keeping that group at index 0 lets its entries win.
 * SeparatePreviewStrings moves a chosen set of RIDs into a fresh group at the front.
 * SortChildElements orders the plain entries by RID and puts the group first again. Reading goes
 * through ReadWithPreview, and ReadingPreviewCompleted reports once the group is present.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDStringTable.
	/// </summary>
	public class LXDStringTable : LXDElement
	{
		public const string LXD_STRINGTABLE = "StringTable";
		public const string LXD_ENTRY = "Entry";
		public const string LXD_RID = "RID";

		#region XMLDocumentElement members

		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDPreviewStrings)
				|| typeOfChild == typeof(LXDLocalizedElement)) return true;
			return false;
		}

		#endregion

		#region constructor

		public LXDStringTable(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_STRINGTABLE;
		}


		#endregion

		#region public methods

		/// <summary>
		/// RIDs are not checked for duplicates; the entry is created with this table as its parent,
		/// then its RID and text are set.
		/// </summary>
		public void AddStringTableEntry(string rid, string entryValue)
		{
			LXDLocalizedElement entryElement = new LXDLocalizedElement(this, LXD_ENTRY);
			entryElement.RID = rid;
			entryElement.CDATA = entryValue;
		}

		/// <summary>
		/// Returns true only when GetString finds text, so an entry whose CDATA is null counts as
		/// absent; preview entries count as present.
		/// </summary>
		public bool Contains(string rid)
		{
			string stringTableString = GetString(rid);
			return stringTableString != null;
		}

		#endregion

		#region LXDElement methods

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement childElement;
			switch(childElementName)
			{
				case LXDPreviewStrings.LXD_PREVIEWSTRINGS:
					childElement = new LXDPreviewStrings(this);
					break;
				case LXD_ENTRY:
					childElement = new LXDLocalizedElement(this);
					break;
				default:
					childElement = base.CreateChild(childElementName);
					break;
			}
			return childElement;
		}

		/// <summary>
		/// A PreviewStrings child is searched first when the loop reaches it; an ordinary entry
		/// without an RID is skipped.
		/// </summary>
		public string GetString(string rid)
		{
			string stringTableEntry = null;
			for(int i = 0; i < ChildCount; i++)
			{
				LXDElement child = GetChild(i);
				LXDPreviewStrings previewStrings = child as LXDPreviewStrings;
				if(previewStrings != null)
				{
					// stringTableEntry is still null at this point because any earlier match has
					// already ended the loop, so a hit inside the group stops the search at once.
					stringTableEntry = previewStrings.GetString(rid);
				}
				if(stringTableEntry != null)
				{
					break;
				}
				LXDLocalizedElement entry = child as LXDLocalizedElement;
				if(entry != null)
				{
					if((entry.RID != null) && entry.RID.Equals(rid))
					{
						// Example: with children PreviewStrings holding RID 5, followed by an
						// Entry with RID 5, the preview text is returned because the group is
						// reached first.
						stringTableEntry = child.CDATA;
						break;
					}
				}
			}			
			return stringTableEntry;
		}

		/// <summary>
		/// Like GetString, but returns the element.
		/// </summary>
		public LXDLocalizedElement GetEntry(string rid)
		{
			LXDLocalizedElement entry = null;
			for(int i = 0; i < ChildCount; i++)
			{
				LXDElement child = GetChild(i);
				if(child != null)
				{
					LXDPreviewStrings previewStrings = child as LXDPreviewStrings;
					if(previewStrings != null)
					{
						entry = previewStrings.GetEntry(rid);
					}
					if(entry != null)
					{
						break;
					}
					LXDLocalizedElement localizedElement = child as LXDLocalizedElement;
					if(localizedElement != null)
					{
						if((localizedElement.RID != null) && localizedElement.RID.Equals(rid))
						{
							entry = localizedElement;
							break;
						}
					}
				}
			}
			return entry;
		}


		public void SeparatePreviewStrings(StringCollection previewRIDList)
		{
			// first find preview element
			LXDPreviewStrings currentPreviewStrings = GetFirstChildWith(LXDPreviewStrings.LXD_PREVIEWSTRINGS) as LXDPreviewStrings;
			// if it already exists, return its entries to the table and delete
			if(currentPreviewStrings != null)
			{
				// Only preview entries that carry an RID are listed, so entries without one are
				// dropped along with the old group; the rest return to the table as new Entry
				// children.
				foreach(LXDLocalizedElement previewEntry in currentPreviewStrings.PreviewStrings)
				{
					AddStringTableEntry(previewEntry.RID, previewEntry.CDATA);
				}
				RemoveChild(currentPreviewStrings);
			}
			// create new LXDPreviewStrings element and insert
			currentPreviewStrings = new LXDPreviewStrings(this);
			// remove from current parent element
			RemoveChild(currentPreviewStrings);
			// and add as child to this element
			_childList.Insert(0, currentPreviewStrings);
			// Each listed RID moves at most one plain entry: the first match is removed from the
			// table and its text is copied into the group as a new entry. RIDs with no matching
			// entry are passed over, and the type test skips the new group at index 0.
			foreach(string previewRID in previewRIDList)
			{
				for(int s = 0; s < ChildCount; s++)
				{
					LXDElement child = GetChild(s);
					if(((child as LXDPreviewStrings) == null)
						&& (child.GetAttributeValue(LXDStringTable.LXD_RID).Equals(previewRID))
						)
					{
						// The break right after the removal ends the scan before the shifted
						// indexes are visited.
						_childList.Remove(child);
						currentPreviewStrings.AddPreviewStringEntry(previewRID, child.CDATA);
						break;
					}
				}
			}
		}

		///<summary>
		/// sorts child elements so that PreviewStrings elements are first
		/// and then Entry elements are sorted by their RID attribute values
		/// </summary>
		public void SortChildElements()
		{
			LXDStringTableChildElementComparer comparer = new LXDStringTableChildElementComparer();
			// The comparer returns 0 whenever either side is not a localized element, so the sort
			// does not place PreviewStrings, and List.Sort is not stable; that is why the group is
			// moved to the front afterwards. CompareOrdinal orders by character code, so RIDs B,
			// a, A end up as A, B, a.
			_childList.Sort(comparer);
			// move Preview entries to the beginning
			SetIndexOfChild(PreviewStrings, 0);
		}
		/// <summary>
		/// compares Entry elements by their RID attribute values
		/// </summary>
		internal class LXDStringTableChildElementComparer : IComparer<LXDElement>
		{
			#region IComparer members
			public int Compare(LXDElement x, LXDElement y)
			{
				if((x as LXDLocalizedElement) != null && (y as LXDLocalizedElement) != null)
				{
					LXDLocalizedElement localizedElement1 = x as LXDLocalizedElement;
					LXDLocalizedElement localizedElement2 = y as LXDLocalizedElement;
					// CompareOrdinal places a null RID before any non-null one and treats two null
					// RIDs as equal.
					return String.CompareOrdinal(localizedElement1.RID, localizedElement2.RID);
				}
				return 0;
			}
			#endregion
		}

		internal StringCollection GetPreviewRIDs()
		{
			// Without a preview group, an empty collection is returned rather than null.
			if(this.PreviewStrings != null)
			{
				return LXDServiceProvider.GetAllChildRIDsOf(PreviewStrings);
			}
			return new StringCollection();
		}
		#endregion

		#region reading specific code

		internal override void Read(XmlReader xmlReader)
		{
			// Reading is delegated to ReadWithPreview instead of the default Read.
			ReadWithPreview(xmlReader);
		}

		/// <summary>
		/// Returns false until a PreviewStrings child exists; after that it sets PreviewCompleted
		/// on EnclosingLXD and returns true.
		/// </summary>
		protected override bool ReadingPreviewCompleted()
		{
			if(PreviewStrings != null)
			{
				EnclosingLXD.PreviewCompleted = true;
				return true;
			}
			return false;
		}

		
		#endregion

		#region public properties

		public LXDPreviewStrings PreviewStrings
		{ get
			{
				return GetFirstChildWith(LXDPreviewStrings.LXD_PREVIEWSTRINGS) as LXDPreviewStrings;
			}
		}

		public ICollection<LXDLocalizedElement> StringTableEntries
		{ get
			{
				List<LXDLocalizedElement> entryList = new List<LXDLocalizedElement>(_childList.Count);
				foreach(LXDElement element in _childList)
				{
					LXDPreviewStrings previewStrings = element as LXDPreviewStrings;

					// A group's entries that carry an RID are added at the group's position in
					// child order, and plain entries are added where they stand. An empty group,
					// or one whose entries have no RID, adds nothing.
					if(previewStrings != null && previewStrings.PreviewStrings.Count > 0)
					{
						entryList.AddRange(previewStrings.PreviewStrings);
					}
					if((element as LXDLocalizedElement) != null)
					{
						entryList.Add(element as LXDLocalizedElement);
					}
				}
				return entryList;
			}
		}
		#endregion
	}
}

/*
 * Keeps RID-keyed localized text entries as the children of a PreviewStrings element. The lookup
 * methods scan the children in order and stop at the first entry whose RID matches, so with
 * duplicate RIDs the earlier entry wins. New entries are created with this element as their
 * parent. The PreviewStrings property lists only entries that carry an RID attribute, and that
 * list is what a string table copies back when it rebuilds its preview group.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDPreviewStrings.
	/// </summary>
	public class LXDPreviewStrings : LXDElement
	{
		public const string LXD_PREVIEWSTRINGS = "PreviewStrings";
		public const string LXD_ENTRY = "Entry";
		public const string LXD_RID = "RID";

		#region XMLDocumentElement members

		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDLocalizedElement)) return true;
			return false;
		}

		#endregion

		#region constructor

		public LXDPreviewStrings(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_PREVIEWSTRINGS;
		}


		#endregion

		#region LXDElement methods

		/// <summary>
		/// Each Entry child in the XML becomes a localized element; any other name falls back to
		/// the base class.
		/// </summary>
		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement childElement;
			switch(childElementName)
			{
				case LXD_ENTRY:
					childElement = new LXDLocalizedElement(this);
					break;
				default:
					childElement = base.CreateChild(childElementName);
					break;
			}
			return childElement;
		}
		#endregion
		#region public methods

		/// <summary>
		/// Returns the text of the first entry with this RID, or null; an entry without an RID
		/// is skipped.
		/// </summary>
		public string GetString(string rid)
		{
			string stringTableEntry = null;
			for(int i = 0; i < ChildCount; i++)
			{
				LXDLocalizedElement child = GetChild(i) as LXDLocalizedElement;
				if(child != null)
				{
					if((child.RID != null) && child.RID.Equals(rid))
					{
						stringTableEntry = child.CDATA;
						break;
					}
				}
			}
			return stringTableEntry;
		}

		/// <summary>
		/// Uses the same scan as GetString but returns the element itself, so callers can read or
		/// change its attributes. Returns null when nothing matches, and because Equals is called
		/// on the entry's RID, a null rid never matches.
		/// </summary>
		public LXDLocalizedElement GetEntry(string rid)
		{
			LXDLocalizedElement entry = null;
			for(int i = 0; i < ChildCount; i++)
			{
				LXDElement child = GetChild(i);
				if(child != null)
				{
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

		/// <summary>
		/// RIDs are not checked for duplicates, so adding an existing RID leaves GetString
		/// returning the earlier entry.
		/// </summary>
		public  void AddPreviewStringEntry(string rid, string entryValue)
		{
			LXDLocalizedElement entryElement = new LXDLocalizedElement(this, LXD_ENTRY);
			entryElement.RID = rid;
			entryElement.CDATA = entryValue;
		}

		#endregion
		#region public properties

		public ICollection<LXDLocalizedElement> PreviewStrings
		{ get
			{
				List<LXDLocalizedElement> localizedElementList = new List<LXDLocalizedElement>(_childList.Count);
				// The foreach casts every child to LXDLocalizedElement, the one type
				// IsAllowedChildType accepts. Entries without an RID are left out of the result.
				foreach(LXDLocalizedElement element in _childList)
				{
					if(element.HasAttribute(LXDPreviewStrings.LXD_RID))
					{
						localizedElementList.Add(element);
					}
				}
				return localizedElementList;
			}
		}
		#endregion
	}
}

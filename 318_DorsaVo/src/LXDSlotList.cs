/*
 * Groups LXDSlot elements under a SlotList element. CreateChild builds a slot for each Slot child
 * read, GetSlot fetches one slot by position, and Slots copies every slot child into a fresh list.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDSlotList.
	/// </summary>
	public class LXDSlotList : LXDElement
	{
		public const string LXD_SLOTLIST = "SlotList";

		#region XMLDocumentElement members

		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDSlot)) return true;
			return false;
		}

		#endregion

		#region constructor

		public LXDSlotList(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_SLOTLIST;
		}


		#endregion

		#region public methods


		/// <summary>
		/// Because of the as cast, the result is null when the child at that position is not a
		/// slot.
		/// </summary>
		public LXDSlot GetSlot(int index)
		{
			return GetChild(index) as LXDSlot;
		}
		
		#endregion

		#region public properties

		public ICollection<LXDSlot> Slots
		{ get
			{
				List<LXDSlot> slotList = new List<LXDSlot>(_childList.Count);
				foreach(LXDElement element in _childList)
				{
					if((element as LXDSlot) != null)
					{
						slotList.Add((LXDSlot)element);
					}
				}
				return slotList;
			}
		}
		#endregion


		#region LXDElement methods

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement childElement;
			switch(childElementName)
			{
				case LXDSlot.LXD_SLOT:
					childElement = new LXDSlot(this);
					break;
				default:
					childElement = base.CreateChild(childElementName);
					break;
			}
			return childElement;
		}

		#endregion
		#region public properties
		/// <summary>
		/// Counts every child, not just slots, so it equals Slots.Count only while every child is a
		/// slot.
		/// </summary>
		public int SlotCount
		{ get
			{
				return ChildCount;
			}
		}
		#endregion
	}

}

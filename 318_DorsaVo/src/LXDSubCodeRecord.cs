			/*
			 * Groups the subcodes of a record as LXDSingleRecordSubCode children created from
			 * "SubCode" elements, with lookup by number and a sort by number. No attributes are
			 * read here, and SubCodes returns a new filtered list on each call.
			 */
			using System;
using System.Collections;
using System.Collections.Generic;

namespace DorsaVo
{
	public class LXDSubCodeRecord : LXDElement
	{
		public const string LXD_SUBCODERECORD = "SubCodeRecord";
		
		public LXDSubCodeRecord (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_SUBCODERECORD;
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public getter/setter methods                                             //
		//////////////////////////////////////////////////////////////////////////////
		public ICollection<LXDSingleRecordSubCode> SubCodes
		{
			get {
				// A fresh list is built per call, so changes to it leave the children as they are.
				List <LXDSingleRecordSubCode> codeSettingList = new List<LXDSingleRecordSubCode>(_childList.Count);
				foreach (LXDElement lxdElement in _childList)
				{
					LXDSingleRecordSubCode lxdSingleRecordSubCode = lxdElement as LXDSingleRecordSubCode;
					if (lxdSingleRecordSubCode != null)
						codeSettingList.Add (lxdSingleRecordSubCode);
				}
				return codeSettingList;
			}
		}		
		//
		//////////////////////////////////////////////////////////////////////////////

		//////////////////////////////////////////////////////////////////////////////
		// Public methodes                                                          //
		//////////////////////////////////////////////////////////////////////////////
		public LXDSingleRecordSubCode GetSingleRecordSubCode (int number)
		{
			// This is a linear scan: the first subcode in child order with a matching number wins,
			// and null means none matched.
			foreach (LXDElement lxdElement in _childList)
			{
				LXDSingleRecordSubCode lxdSingleRecordSubCode = lxdElement as LXDSingleRecordSubCode;
				if (lxdSingleRecordSubCode != null && lxdSingleRecordSubCode.Number == number)
					return lxdSingleRecordSubCode;
			}
			return null;
		}

		public void SortChildElements()
		{
			LXDSubCodeRecordChildElementComparer comparer = new LXDSubCodeRecordChildElementComparer ();
			// Sorts in place by subcode number. List.Sort is not stable, so children the comparer
			// treats as equal may swap places.
			_childList.Sort (comparer);
		}
		//
		//////////////////////////////////////////////////////////////////////////////

		//////////////////////////////////////////////////////////////////////////////
		// Internal methodes                                                        //
		//////////////////////////////////////////////////////////////////////////////		
		internal override LXDElement CreateChild (string childElementName)
		{
			LXDElement newLXDElement;
		
			switch (childElementName)
			{
				case LXDSingleRecordSubCode.LXD_SINGLERECORDSUBCODE:
					newLXDElement = (LXDElement) new LXDSingleRecordSubCode (this);
					break;
				default:
					newLXDElement = base.CreateChild(childElementName);
					break;
			}
			return newLXDElement;
		}
		
		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			// The test is by exact type, so only LXDSingleRecordSubCode children are accepted.
			if (typeOfChild == typeof (LXDSingleRecordSubCode))
				return true;
				
			return false;
		}
		//
		//////////////////////////////////////////////////////////////////////////////
		internal class LXDSubCodeRecordChildElementComparer : IComparer<LXDElement>
		{
			public int Compare (LXDElement x, LXDElement y)
			{
				LXDSingleRecordSubCode lxdSingleRecordSubCodeX = x as LXDSingleRecordSubCode;
				LXDSingleRecordSubCode lxdSingleRecordSubCodeY = y as LXDSingleRecordSubCode;

				// Returns 0 when either side is another type, leaving such pairs unordered.
				if (lxdSingleRecordSubCodeX == null || lxdSingleRecordSubCodeY == null)
				    return 0;	

	            // This is an integer comparison, so subcode 10 follows 9 rather than sorting
	            // before 2 as text would.
	            return lxdSingleRecordSubCodeX.Number.CompareTo (lxdSingleRecordSubCodeY.Number);
			}
		}
	}
}

			/*
			 * Holds an array of subcodes: a Count attribute plus LXDSingleArraySubCode children
			 * built from "SubCode" elements. Lookup by number scans the children in order, and
			 * SubCodes returns a fresh filtered list on each call. SortChildElements reorders the
			 * children by number through the nested comparer.
			 */
			using System;
using System.Collections;
using System.Collections.Generic;

namespace DorsaVo
{
	public class LXDSubCodeArray : LXDElement
	{
		public const string LXD_SUBCODEARRAY = "SubCodeArray";
		public const string LXD_COUNT = "Count";
		
		public LXDSubCodeArray (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_SUBCODEARRAY;
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public getter/setter methods                                             //
		//////////////////////////////////////////////////////////////////////////////
		public int Count
		{
			get {
				// Count is read from the attribute and is not derived from the children, so it can
				// differ from SubCodes.Count unless the caller keeps the two in step.
				return Int32.Parse (_attributes[LXD_COUNT], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				if (_attributes[LXD_COUNT] == null)
					_attributes.Add (LXD_COUNT, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_COUNT] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}
		
		public ICollection<LXDSingleArraySubCode> SubCodes
		{
			get {
				// A new list is built on every call, so editing it does not add or remove
				// children.
				List <LXDSingleArraySubCode> codeSettingList = new List<LXDSingleArraySubCode>(_childList.Count);
				foreach (LXDElement lxdElement in _childList)
				{
					LXDSingleArraySubCode lxdSingleArraySubCode = lxdElement as LXDSingleArraySubCode;
					if (lxdSingleArraySubCode != null)
						codeSettingList.Add (lxdSingleArraySubCode);
				}
				return codeSettingList;
			}
		}
		
		//
		//////////////////////////////////////////////////////////////////////////////

		//////////////////////////////////////////////////////////////////////////////
		// Public methodes                                                          //
		//////////////////////////////////////////////////////////////////////////////
		public LXDSingleArraySubCode GetSingleArraySubCode (int number)
		{
			// Returns the first match in child order, or null if no subcode has that number.
			foreach (LXDElement lxdElement in _childList)
			{
				LXDSingleArraySubCode lxdSingleArraySubCode = lxdElement as LXDSingleArraySubCode;
				if (lxdSingleArraySubCode != null && lxdSingleArraySubCode.Number == number)
					return lxdSingleArraySubCode;
			}
			return null;
		}

		public void SortChildElements()
		{
			LXDSubCodeArrayChildElementComparer comparer = new LXDSubCodeArrayChildElementComparer ();
			// List.Sort is not stable. If a Number getter throws inside the comparer, Sort reports
			// the error as an InvalidOperationException.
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
				case LXDSingleArraySubCode.LXD_SINGLEARRAYSUBCODE:
					newLXDElement = (LXDElement) new LXDSingleArraySubCode (this);
					break;
				default:
					newLXDElement = base.CreateChild(childElementName);
					break;
			}
			return newLXDElement;
		}
		
		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			if (typeOfChild == typeof (LXDSingleArraySubCode))
				return true;
				
			return false;
		}
		//
		//////////////////////////////////////////////////////////////////////////////

		internal class LXDSubCodeArrayChildElementComparer : IComparer<LXDElement>
		{
			public int Compare (LXDElement x, LXDElement y)
			{
				LXDSingleArraySubCode lxdSingleArraySubCodeX = x as LXDSingleArraySubCode;
				LXDSingleArraySubCode lxdSingleArraySubCodeY = y as LXDSingleArraySubCode;

				// Any child that is not an LXDSingleArraySubCode compares equal to everything.
				if (lxdSingleArraySubCodeX == null || lxdSingleArraySubCodeY == null)
				    return 0;	

	            // For example, numbers 4, 1 and 3 end up in the order 1, 3, 4.
	            return lxdSingleArraySubCodeX.Number.CompareTo (lxdSingleArraySubCodeY.Number);
			}
		}
	}
}

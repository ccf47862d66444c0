			/*
			 * Models a keypad code with a numeric attribute and two kinds of children: a localized
			 * name element and a select list. CreateChild builds each of these from its element
			 * name.
			 */
			using System;

namespace DorsaVo
{
	public class LXDKeypadCode : LXDCodeElementsGroup
	{
		public const string LXD_KEYPADCODE = "KeypadCode";
		public const string LXD_NUMBER = "Number";
		
		
		public LXDKeypadCode (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_KEYPADCODE;
		}

		internal override LXDElement CreateChild (string childElementName)
		{
			LXDElement newLXDElement;

			// LXD_NAME maps to LXDLocalizedElement and "SelectList" maps to LXDSelectList; any
			// other name goes to the base class.
			switch (childElementName)
			{
				case LXD_NAME:
					newLXDElement = (LXDElement) new LXDLocalizedElement (this);
					break;
				case "SelectList":
					newLXDElement = (LXDElement) new LXDSelectList (this);
					break;
				default:
					newLXDElement = base.CreateChild(childElementName);
					break;
			}
			return newLXDElement;
		}


		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			if (typeOfChild == typeof (LXDLocalizedElement) ||
				typeOfChild == typeof (LXDSelectList))
				return true;
				
			return false;
		}
		
		//////////////////////////////////////////////////////////////////////////////
		// Public getter/setter methods                                             //
		//////////////////////////////////////////////////////////////////////////////

		public int Number
		{
			get {
				// Unlike the other Number properties in these classes, a missing attribute gives 0
				// instead of throwing.
				if (_attributes[LXD_NUMBER] == null) return 0;
				return Int32.Parse (_attributes[LXD_NUMBER], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				if (_attributes[LXD_NUMBER] == null)
					_attributes.Add (LXD_NUMBER, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_NUMBER] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}

		public string Name
		{
			get {
				// Name comes from the CDATA of the first name child, so it is null when that child
				// is absent.
				LXDLocalizedElement nameElement = NameElement;
				if (nameElement == null) return null;
				return nameElement.CDATA;
			}
		}

		public LXDLocalizedElement NameElement
		{
			get {
				return GetFirstChildWith (LXD_NAME) as LXDLocalizedElement;
			}
		}

		//
		//////////////////////////////////////////////////////////////////////////////
	}
}

			/*
			 * One subcode of a subcode record. Its number is an attribute, its name is the CDATA
			 * of a localized child element, and further children describe its parameter type,
			 * limits, select list and similar settings. CreateChild builds the name and parameter
			 * type children and leaves the rest to the base class.
			 */
			using System;

namespace DorsaVo
{
	public class LXDSingleRecordSubCode : LXDCodeElementsGroup
	{
		public const string LXD_SINGLERECORDSUBCODE = "SubCode";
		public const string LXD_NUMBER = "Number";
		public const string LXD_DEFAULTVALUE = "DefaultValue";

		public LXDSingleRecordSubCode (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_SINGLERECORDSUBCODE;
		}

		internal override LXDElement CreateChild (string childElementName)
		{
			LXDElement newLXDElement;
		
			// LXD_NAME yields LXDLocalizedElement and "ParameterType" yields LXDParameterType; all
			// other names go to the base implementation.
			switch (childElementName)
			{
				case LXD_NAME:
					newLXDElement = (LXDElement) new LXDLocalizedElement (this);
					break;
				case "ParameterType":
					newLXDElement = (LXDElement) new LXDParameterType (this);
					break;
				default:
					newLXDElement = base.CreateChild(childElementName);
					break;
			}
			return newLXDElement;
		}

		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			// This is the same exact-type list as LXDCodeTemplate, so a subclass of a listed type
			// is not accepted.
			if (typeOfChild == typeof (LXDLocalizedElement) ||
				typeOfChild == typeof (LXDRefTemplate) ||
				typeOfChild == typeof (LXDParameterType) ||
				typeOfChild == typeof (LXDDataType) ||
				typeOfChild == typeof (LXDDisplayFactor) ||
				typeOfChild == typeof (LXDLimits) ||
				typeOfChild == typeof (LXDSelectList) ||
				typeOfChild == typeof (LXDElement) ||
				typeOfChild == typeof (LXDBitTextList) ||
				typeOfChild == typeof (LXDPostChangeFunction)||
                typeOfChild == typeof (LXDCodeAttributes)||
                typeOfChild == typeof(LXDProperty))
				return true;
				
			return false;
		}
		
		//////////////////////////////////////////////////////////////////////////////
		// Public methodes                                                          //
		//////////////////////////////////////////////////////////////////////////////
		public int Number
		{
			get {
				// Throws when the attribute is missing. GetSingleRecordSubCode and the record's
				// sort comparer read this property for the subcodes they handle.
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
				// Null when no name child exists; otherwise it is that child's CDATA.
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

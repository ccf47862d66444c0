			/*
			 * Represents a code template whose name is an attribute, unlike LXDKeypadCode and
			 * LXDSingleRecordSubCode, which read their name from a child element.
			 */
			using System;

namespace DorsaVo
{
	public class LXDCodeTemplate : LXDCodeElementsGroup
	{
		public const string LXD_CODETEMPLATE = "CodeTemplate";


		public LXDCodeTemplate (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_CODETEMPLATE;
		}

		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			// The comparison is by exact type, so typeof(LXDElement) admits plain LXDElement
			// children and not every subclass. Any type missing from the list is rejected.
			if (typeOfChild == typeof (LXDLocalizedElement) ||
				typeOfChild == typeof (LXDRefTemplate) ||
				typeOfChild == typeof (LXDParameterType) ||
				typeOfChild == typeof (LXDDataType) ||
				typeOfChild == typeof (LXDDisplayFactor) ||
				typeOfChild == typeof (LXDLimits) ||
				typeOfChild == typeof (LXDSelectList) ||
				typeOfChild == typeof (LXDElement) ||
				typeOfChild == typeof (LXDBitTextList) ||
				typeOfChild == typeof (LXDPostChangeFunction) ||
                typeOfChild == typeof (LXDCodeAttributes) ||
                typeOfChild == typeof(LXDProperty))
				return true;

			return false;
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public getter/setter methods                                             //
		//////////////////////////////////////////////////////////////////////////////

		public string Name
		{
			get {
				// Null when the attribute is absent. LXDCodeList.Write uses this value as a
				// SortedDictionary key, where a null key throws.
				return _attributes[LXD_NAME];
			}
			set {
				if (_attributes[LXD_NAME] == null)
					_attributes.Add (LXD_NAME, value);
				else
					_attributes[LXD_NAME] = value;
			}
		}

		//
		//////////////////////////////////////////////////////////////////////////////
	}
}

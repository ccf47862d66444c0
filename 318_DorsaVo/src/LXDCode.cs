/*
 * Models a "Code" element of the LXD tree. CreateChild turns child element names into typed
 * elements, and IsAllowedChildType limits which types may be added as children. Number is held in
 * the attribute table as text and is parsed and formatted with LXD.NUMERICFORMATPROVIDER. Whether
 * a code is simple, array or record depends only on which sub code children are present, and the
 * sub code getters reach their entries through those children.
 */
using System;

namespace DorsaVo
{
	/// <summary>
	/// Parameter code element of a code list; sub code array or record children decide whether it
	/// is simple, array or record, just as for an object.
	/// </summary>
	public class LXDCode : LXDCodeElementsGroup
	{
		public const string LXD_CODE = "Code";
		public const string LXD_NUMBER = "Number";

		public LXDCode (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_CODE;
		}

		internal override LXDElement CreateChild (string childElementName)
		{
			LXDElement newLXDElement;

			// Names without a case here go to the base class, which decides what element they
			// become.
			switch (childElementName)
			{
				case LXD_NAME:
					newLXDElement = (LXDElement) new LXDLocalizedElement (this);
					break;
				case LXDSubCodeArray.LXD_SUBCODEARRAY:
					newLXDElement = (LXDElement) new LXDSubCodeArray (this);
					break;
				case LXDSubCodeRecord.LXD_SUBCODERECORD:
					newLXDElement = (LXDElement) new LXDSubCodeRecord (this);
					break;
				default:
					newLXDElement = base.CreateChild(childElementName);
					break;
			}
			return newLXDElement;
		}

		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			// The plain LXDElement type is accepted as well as the typed children.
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
				typeOfChild == typeof (LXDProperty) ||
				typeOfChild == typeof (LXDSubCodeArray) ||
				typeOfChild == typeof (LXDSubCodeRecord))
				return true;

			return false;
		}

		public LXDSingleArraySubCode GetArraySubCode (int subIndex)
		{
			// Returns null when the code has no sub code array child; otherwise subIndex is passed
			// on unchanged.
			if (SubCodeArray == null)
				return null;
			return SubCodeArray.GetSingleArraySubCode (subIndex);
		}

		public LXDSingleRecordSubCode GetRecordSubCode (int subIndex)
		{
			if (SubCodeRecord == null)
				return null;
			return SubCodeRecord.GetSingleRecordSubCode (subIndex);
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public getter/setter methods                                             //
		//////////////////////////////////////////////////////////////////////////////
		public int Number
		{
			get {
				// The attribute table returns null for an absent key, as the setter's check shows,
				// and Int32.Parse then throws ArgumentNullException. Read Number only after it has
				// been set or loaded.
				return Int32.Parse (_attributes[LXD_NUMBER], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				// The attribute is added on first set and overwritten afterwards. The same
				// provider formats it, so Number = 12 stores "12" and reads back as 12.
				if (_attributes[LXD_NUMBER] == null)
					_attributes.Add (LXD_NUMBER, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_NUMBER] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}

		public LXDLocalizedElement NameElement
		{
			get {
				return GetFirstChildWith (LXD_NAME) as LXDLocalizedElement;
			}
		}

		public bool IsArrayCode
		{
			get {
				return HasChild (LXDSubCodeArray.LXD_SUBCODEARRAY);
			}
		}

		public bool IsRecordCode
		{
			get {
				return HasChild (LXDSubCodeRecord.LXD_SUBCODERECORD);
			}
		}

		public bool IsSimpleCode
		{
			get {
				// A code that holds both a sub code array and a sub code record reports true for
				// IsArrayCode and IsRecordCode, and false here.
				return !IsArrayCode && !IsRecordCode;
			}
		}

		public LXDSubCodeArray SubCodeArray
		{
			get {
				return GetFirstChildWith (LXDSubCodeArray.LXD_SUBCODEARRAY) as LXDSubCodeArray;
			}
		}

		public LXDSubCodeRecord SubCodeRecord
		{
			get {
				return GetFirstChildWith (LXDSubCodeRecord.LXD_SUBCODERECORD) as LXDSubCodeRecord;
			}
		}

		//
		//////////////////////////////////////////////////////////////////////////////
	}
}

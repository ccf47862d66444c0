			/*
			 * One entry of a subcode array: a localized element named "SubCode" that carries a
			 * number, a default value and an actual value as attributes.
			 */
			using System;

namespace DorsaVo
{
	public class LXDSingleArraySubCode : LXDLocalizedElement
	{
		/// <summary>
		/// LXDSingleRecordSubCode shares this element name; LXDSubCodeArray and LXDSubCodeRecord
		/// each map it to their own class in CreateChild.
		/// </summary>
		public const string LXD_SINGLEARRAYSUBCODE = "SubCode";
		public const string LXD_NUMBER = "Number";
		public const string LXD_DEFAULTVALUE = "DefaultValue";
		public const string LXD_ACTUALVALUE = "ActualValue";

		public LXDSingleArraySubCode (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_SINGLEARRAYSUBCODE;
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public methodes                                                          //
		//////////////////////////////////////////////////////////////////////////////
		public string ActualValue
		{
			get {
				// Both values are kept as unparsed strings and are null until set.
				return _attributes[LXD_ACTUALVALUE];
			}
			set {
				if (_attributes[LXD_ACTUALVALUE] == null)
					_attributes.Add (LXD_ACTUALVALUE, value);
				else
					_attributes[LXD_ACTUALVALUE] = value;
			}
		}

		public string DefaultValue
		{
			get {
				return _attributes[LXD_DEFAULTVALUE];
			}
			set {
				if (_attributes[LXD_DEFAULTVALUE] == null)
					_attributes.Add (LXD_DEFAULTVALUE, value);
				else
					_attributes[LXD_DEFAULTVALUE] = value;
			}
		}
		
		public int Number
		{
			get {
				// A missing attribute throws, since Int32.Parse receives null. The lookup and the
				// sort comparer of LXDSubCodeArray both read this property.
				return Int32.Parse (_attributes[LXD_NUMBER]);
			}
			set {
				if (_attributes[LXD_NUMBER] == null)
					_attributes.Add (LXD_NUMBER, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_NUMBER] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}

		//
		//////////////////////////////////////////////////////////////////////////////
	}
}

			/*
			 * Holds one code setting as attributes: an integer number and subcode, plus a value
			 * kept as an unparsed string.
			 */
			using System;

namespace DorsaVo
{
	public class LXDCodeSetting : LXDElement
	{
		public const string	LXD_CODESETTING = "CodeSetting";
		public const string LXD_NUMBER = "Number";
		public const string LXD_SUBCODE = "SubCode";
		public const string LXD_VALUE = "Value";
		
		public LXDCodeSetting (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_CODESETTING;
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public gettter/setter                                                    //
		//////////////////////////////////////////////////////////////////////////////
		public int Number
		{
			get {
				// Throws when the attribute is missing. LXDCodeSettingList.GetCodeSetting reads
				// Number of every setting it scans, so one setting without it makes the whole
				// lookup throw.
				return Int32.Parse (_attributes[LXD_NUMBER], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				if (_attributes[LXD_NUMBER] == null)
					_attributes.Add (LXD_NUMBER, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_NUMBER] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}
		
		public int SubCode
		{
			get {
				return Int32.Parse (_attributes[LXD_SUBCODE], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				if (_attributes[LXD_SUBCODE] == null)
					_attributes.Add (LXD_SUBCODE, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_SUBCODE] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}
	
		public string Value
		{
			get {
				// The value is stored and returned as text with no parsing, so its format is left
				// to the caller; it is null when never set.
				return _attributes[LXD_VALUE];
			}
			set {
				if (_attributes[LXD_VALUE] == null)
					_attributes.Add (LXD_VALUE, value);
				else
					_attributes[LXD_VALUE] = value;
			}
		}		
		
		//
		//////////////////////////////////////////////////////////////////////////////
	}
}

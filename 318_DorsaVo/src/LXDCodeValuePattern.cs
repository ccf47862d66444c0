			/*
			 * Links a pattern string to a code and subcode, all three kept as attributes of a
			 * "CodeValuePattern" element.
			 */
			using System;

namespace DorsaVo
{
	public class LXDCodeValuePattern : LXDElement
	{
		public const string	LXD_CODEVALUEPATTERN = "CodeValuePattern";
		public const string LXD_CODE = "Code";
		public const string LXD_SUBCODE = "SubCode";
		public const string LXD_PATTERN = "Pattern";
		
		public LXDCodeValuePattern (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_CODEVALUEPATTERN;
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public gettter/setter                                                    //
		//////////////////////////////////////////////////////////////////////////////
		public int Code
		{
			get {
				// Code and SubCode throw when read before they are set, as Int32.Parse then
				// receives null.
				return Int32.Parse (_attributes[LXD_CODE], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				// Integer values are written with LXD.NUMERICFORMATPROVIDER, the same provider the
				// getter parses with, so a set value reads back unchanged.
				if (_attributes[LXD_CODE] == null)
					_attributes.Add (LXD_CODE, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_CODE] = value.ToString (LXD.NUMERICFORMATPROVIDER);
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
	
		public string Pattern
		{
			get {
				// Returned as stored text, or null when absent; nothing here interprets the
				// pattern.
				return _attributes[LXD_PATTERN];
			}
			set {
				if (_attributes[LXD_PATTERN] == null)
					_attributes.Add (LXD_PATTERN, value);
				else
					_attributes[LXD_PATTERN] = value;
			}
		}		
		
		//
		//////////////////////////////////////////////////////////////////////////////
	}
}

			/*
			 * Refers to a code by its number and subcode, both kept as attributes of an element
			 * named "Code".
			 */
			using System;

namespace DorsaVo
{
	public class LXDCodeRef : LXDElement
	{
		/// <summary>
		/// Which class a "Code" element becomes depends on the parent's CreateChild: LXDCodeList
		/// turns that same name into an LXDCode.
		/// </summary>
		public const string LXD_CODEREF = "Code";
		public const string LXD_NUMBER = "Number";
		public const string LXD_SUBCODE = "SubCode";
		
		public LXDCodeRef (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_CODEREF;
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public gettter/setter                                                    //
		//////////////////////////////////////////////////////////////////////////////
		public int Number
		{
			get {
				// Reading this before the attribute exists throws, because Int32.Parse gets null.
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
		
		//
		//////////////////////////////////////////////////////////////////////////////
	}
}

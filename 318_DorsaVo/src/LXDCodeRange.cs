			/*
			 * Describes a code range element that keeps a minimum and a maximum code number as
			 * attributes, parsed and formatted with LXD.NUMERICFORMATPROVIDER.
			 */
			using System;

namespace DorsaVo
{
	public class LXDCodeRange : LXDElement
	{
		public const string LXD_CODERANGE = "CodeRange";
		public const string LXD_MINCODENUMBER = "MinCodeNumber";
		public const string LXD_MAXCODENUMBER = "MaxCodeNumber";
		
		public LXDCodeRange (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_CODERANGE;
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public gettter/setter                                                    //
		//////////////////////////////////////////////////////////////////////////////
		public int MinCodeNumber
		{
			get {
				// Throws when the attribute is absent, since Int32.Parse then receives null.
				return Int32.Parse (_attributes[LXD_MINCODENUMBER], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				// The first assignment adds the attribute and later ones overwrite it, because the
				// indexer gives null for a missing key.
				if (_attributes[LXD_MINCODENUMBER] == null)
					_attributes.Add (LXD_MINCODENUMBER, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_MINCODENUMBER] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}

		public int MaxCodeNumber
		{
			get {
				return Int32.Parse (_attributes[LXD_MAXCODENUMBER], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				// Min and max are stored independently; nothing here keeps MinCodeNumber at or
				// below MaxCodeNumber.
				if (_attributes[LXD_MAXCODENUMBER] == null)
					_attributes.Add (LXD_MAXCODENUMBER, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_MAXCODENUMBER] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}	
		
		//
		//////////////////////////////////////////////////////////////////////////////
	}
}

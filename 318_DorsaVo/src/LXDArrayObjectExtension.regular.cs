/*
 * Stores an array object extension as an element named ArrayObjectExtension whose settings live in
 * string attributes: Index as hexadecimal, SubObjectCount as decimal, DefaultValue as raw text.
 * Each setter adds its attribute when it is absent and overwrites it otherwise.
 */
using System.Globalization;
using System.Resources;

namespace DorsaVo
{
	public class LXDArrayObjectExtension : LXDLocalizedElement
	{
		public const string LXD_INDEX = "Index";
		public const string LXD_SUBOBJECTCOUNT = "SubObjectCount";
		public const string LXD_DEFAULTVALUE = "DefaultValue";
		public const string LXD_ARRAYOBJECTEXTENSION = "ArrayObjectExtension";

		public LXDArrayObjectExtension(LXDElement parentLXDElement) : base(parentLXDElement)
		{
				_elementName = LXD_ARRAYOBJECTEXTENSION;
		}


		public int Index
		{
			get
			{
				// Index round-trips through hex text: 26 is written as "1A", and "1A" parses back
				// to 26. The getter has no fallback when the attribute is missing.
				return int.Parse(_attributes[LXD_INDEX], NumberStyles.HexNumber);
			}
			set
			{
				if (_attributes[LXD_INDEX] == null)
				{
					_attributes.Add(LXD_INDEX, string.Format("{0:X}", value));
				}
				else
				{
					_attributes[LXD_INDEX] = string.Format("{0:X}", value);
				}
			}
		}

		public int SubObjectCount
		{
			get
			{
        // A missing SubObjectCount reads as 1.
        if (_attributes[LXD_SUBOBJECTCOUNT] == null)
        {
          return 1;
        }
        else
				  return int.Parse(_attributes[LXD_SUBOBJECTCOUNT]);
			}
			set
			{
				if (_attributes[LXD_SUBOBJECTCOUNT] == null)
				{
					_attributes.Add(LXD_SUBOBJECTCOUNT, value.ToString(LXD.NUMERICFORMATPROVIDER));
				}
				else
				{
					_attributes[LXD_SUBOBJECTCOUNT] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}

		public string DefaultValue
		{
			get
			{
				return _attributes[LXD_DEFAULTVALUE];
			}
			set
			{
				if (_attributes[LXD_DEFAULTVALUE] == null)
				{
					_attributes.Add(LXD_DEFAULTVALUE, value);
				}
				else
				{
					_attributes[LXD_DEFAULTVALUE] = value;
				}
			}
		}


	}
}

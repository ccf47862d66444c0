/*
 * Describes an object address mapping as an element that, like LXDObject, is written with the
 * element name Object. It carries a hexadecimal Index, plus SubIndex and Mapping kept as raw
 * attribute text. Each setter adds its attribute when it is absent and replaces it otherwise.
 */
using System.Globalization;
using System.Resources;

namespace DorsaVo
{
	public class LXDObjectAddressMapping : LXDElement
	{
		public const string LXD_OBJECT = "Object";
		public const string LXD_INDEX = "Index";
		public const string LXD_SUBINDEX = "SubIndex";
		public const string LXD_MAPPING = "Mapping";


		public LXDObjectAddressMapping(LXDElement parentLXDElement) : base(parentLXDElement)
		{
			_elementName = LXD_OBJECT;
		}


    #region Public properties

    public int Index
    {
      get
      {
        // Index reads "2000" as 8192. Unlike SubIndex it is parsed, so a missing or non-hex value
        // cannot be read here.
        return int.Parse(_attributes[LXD_INDEX], NumberStyles.HexNumber);
      }
      set
      {
        if (_attributes[LXD_INDEX] == null)
          _attributes.Add(LXD_INDEX, string.Format("{0:X}", value));
        else
          _attributes[LXD_INDEX] = string.Format("{0:X}", value);
      }
    }

		public string SubIndex
		{
			get
			{
				return _attributes[LXD_SUBINDEX];
			}
			set
			{
				if (_attributes[LXD_SUBINDEX] == null)
				{
					_attributes.Add(LXD_SUBINDEX, value);
				}
				else
				{
					_attributes[LXD_SUBINDEX] = value;
				}
			}
		}

    public string Mapping
    {
      get
      {
        return _attributes[LXD_MAPPING];
      }
      set
      {
        if (_attributes[LXD_MAPPING] == null)
        {
          _attributes.Add(LXD_MAPPING, value);
        }
        else
        {
          _attributes[LXD_MAPPING] = value;
        }
      }
    }


    #endregion
  }
}

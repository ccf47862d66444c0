/*
 * A localized text tied to one bit position, which is stored in the BitPos attribute.
 */
namespace DorsaVo
{
	public class LXDBitText : LXDLocalizedElement
	{
		public const string LXD_BITPOS = "BitPos";
		public const string LXD_BITTEXT = "BitText";

		public LXDBitText(LXDElement parentLXDElement)
			: base(parentLXDElement)
		{
			this._elementName = LXD_BITTEXT;
		}

		/// <summary>
		/// Parsed and written with en-US digits; the value must fit 0–255, and other text makes
		/// byte.Parse throw.
		/// </summary>
		public byte BitPos
		{
			get { return byte.Parse(_attributes[LXD_BITPOS], LXD.NUMERICFORMATPROVIDER); }
			set
			{
				if (_attributes[LXD_BITPOS] == null)
					_attributes.Add(LXD_BITPOS, value.ToString(LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_BITPOS] = value.ToString(LXD.NUMERICFORMATPROVIDER);
			}
		}
	}
}

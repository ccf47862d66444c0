/*
 * A plain data entry whose Name, Value and Unit are kept as string attributes of a DataItem
 * element; each setter adds the attribute when the lookup returns null and replaces it otherwise.
 */
namespace DorsaVo
{
	public class LXDDataItem : LXDElement
	{
		public const string LXD_DataItem = "DataItem";
		public const string LXD_NAME = "Name";
		public const string LXD_UNIT = "Unit";
		public const string LXD_VALUE = "Value";

		public LXDDataItem(LXDElement parentLXDElement)
			: base(parentLXDElement)
		{
			this._elementName = LXD_DataItem;
		}

		public string Name
		{
			get { return _attributes[LXD_NAME]; }
			set
			{
				if (_attributes[LXD_NAME] == null)
					_attributes.Add(LXD_NAME, value);
				else
					_attributes[LXD_NAME] = value;
			}
		}

		/// <summary>
		/// Value is stored as text; no numeric parsing happens here.
		/// </summary>
		public string Value
		{
			get { return _attributes[LXD_VALUE]; }
			set
			{
				if (_attributes[LXD_VALUE] == null)
					_attributes.Add(LXD_VALUE, value);
				else
					_attributes[LXD_VALUE] = value;
			}
		}

		public string Unit
		{
			get { return _attributes[LXD_UNIT]; }
			set
			{
				if (_attributes[LXD_UNIT] == null)
					_attributes.Add(LXD_UNIT, value);
				else
					_attributes[LXD_UNIT] = value;
			}
		}
	}
}

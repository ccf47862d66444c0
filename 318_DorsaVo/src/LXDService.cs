/*
 * One Service entry under AdapterUsing that pairs a Name with an Implementation attribute;
 * LXDAdapterUsing.GetServiceImplementation matches on Name and returns Implementation.
 */
namespace DorsaVo
{
	public class LXDService : LXDElement
	{
		public const string LXD_SERVICE = "Service";
		public const string LXD_IMPLEMENTATION = "Implementation";
		public const string LXD_NAME = "Name";

		public LXDService(LXDElement parentLXDElement)
			: base(parentLXDElement)
		{
			this._elementName = LXD_SERVICE;
		}


		public string Implementation
		{
			get { return _attributes[LXD_IMPLEMENTATION]; }
			set
			{
				if (_attributes[LXD_IMPLEMENTATION] == null)
					_attributes.Add(LXD_IMPLEMENTATION, value);
				else
					_attributes[LXD_IMPLEMENTATION] = value;
			}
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
	}
}

/*
 * Wraps an AdditionalUsageCondition XML element as a tree node whose Selector and Constraint
 * values are kept as string attributes in the inherited attribute collection.
 * LXDApplicationIdentity creates these nodes while reading and finds a Constraint by matching the
 * Selector text.
 */
namespace DorsaVo
{
	/// <summary>
	/// Restriction of the usability of the Archive object concerning Selectors
	/// </summary>
	public class LXDAdditionalUsageCondition : LXDElement
	{
		public const string LXD_ADDITIONALUSAGECONDITION		= "AdditionalUsageCondition";
		public const string LXD_SELECTOR						= "Selector";
		public const string LXD_RUNTIMESOFTWARELICENSE			= "RuntimeSoftwareLicense";
		public const string LXD_CONSTRAINT						= "Constraint";

		public LXDAdditionalUsageCondition(LXDElement parentLXDElement) : base (parentLXDElement)
  		{
			_elementName = LXD_ADDITIONALUSAGECONDITION;
		}

		public string Selector
		{
			get
			{
				return _attributes[LXD_SELECTOR];
			}
			set
			{
				// A null lookup means the key is not present yet, so it is added. Otherwise the
				// existing entry is overwritten. Constraint below follows the same pattern.
				if(_attributes[LXD_SELECTOR] == null)
				{
					_attributes.Add(LXD_SELECTOR, value);
				}
				else
				{
					_attributes[LXD_SELECTOR] = value;
				}
			}
		}

		public string Constraint
		{
			get
			{
				return _attributes[LXD_CONSTRAINT];
			}
			set
			{
				if(_attributes[LXD_CONSTRAINT] == null)
				{
					_attributes.Add(LXD_CONSTRAINT, value);
				}
				else
				{
					_attributes[LXD_CONSTRAINT] = value;
				}
			}
		}			
	}

}

/*
 * Holds one compatibility entry, an element named "Entry" whose Category and Name are stored as
 * attributes in the inherited attribute collection instead of in fields.
 */
namespace DorsaVo.Common
{
    public class LXDCompatibilityEntry : LXDElement
    {
        public const string LXD_ENTRY = "Entry";
        public const string LXD_CATEGORY = "Category";
        public const string LXD_NAME = "Name";


        public LXDCompatibilityEntry(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            _elementName = LXDCompatibilityEntry.LXD_ENTRY;
        }

        public string Category
        {
            get
            {
                return _attributes[LXD_CATEGORY];
            }
            set
            {
                // The attribute is added when the lookup yields null and overwritten otherwise;
                // Name uses the same pattern.
                if (_attributes[LXD_CATEGORY] == null)
                {
                    _attributes.Add(LXD_CATEGORY, value);
                }
                else
                {
                    _attributes[LXD_CATEGORY] = value;
                }
            }
        }

        public string Name
        {
            get
            {
                // Returns whatever the attribute collection's indexer yields for the Name key.
                return _attributes[LXD_NAME];
            }
            set
            {
                if (_attributes[LXD_NAME] == null)
                {
                    _attributes.Add(LXD_NAME, value);
                }
                else
                {
                    _attributes[LXD_NAME] = value;
                }
            }
        }
    }
}

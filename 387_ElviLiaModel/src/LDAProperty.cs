/*
 * Models a name and value pair kept as two string attributes. Both properties go through the base
 * attribute helpers, so setting one replaces its existing value instead of adding a second entry.
 */
namespace ElviLia.Model
{
    public class LDAProperty : LDAElement
    {
        public const string PropertyElementName = "Property";
        public const string NameAttributeName = "Name";
        public const string ValueAttributeName = "Value";

        public LDAProperty(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            ElementName = PropertyElementName;
        }

        public LDAProperty(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        public string Name
        {
            get { return GetAttribute(NameAttributeName); }
            set { SetAttribute(NameAttributeName, value); }
        }

        public string Value
        {
            get { return GetAttribute(ValueAttributeName); }
            set { SetAttribute(ValueAttributeName, value); }
        }
    }
}

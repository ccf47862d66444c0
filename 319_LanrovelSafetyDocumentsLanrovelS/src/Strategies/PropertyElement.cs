/*
 * Name/value pair stored as a child element named Property, with the pair kept in its Name and
 * Value attributes.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument.Strategies
{
    public class PropertyElement : ElementBase
    {
        internal const string ElementProperty = "Property";
        private const string AttributeName = "Name";
        private const string AttributeValue = "Value";

        /// <summary>
        /// Public, unlike most constructors here, so a property element can also be built outside
        /// AddStrategyProperty.
        /// </summary>
        public PropertyElement(string name, string value) : base(ElementProperty)
        {
            PropertyName = name;
            PropertyValue = value;
        }

        public PropertyElement(IEnumerable<ElementProperty> propertyList) : base(ElementProperty, propertyList)
        {
        }

        /// <summary>
        /// Distinct from the inherited Name, which is always Property; this reads the Name
        /// attribute.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return GetProperty(AttributeName);
            }
            private set
            {
                SetProperty(AttributeName, value);
            }
        }

        /// <summary>
        /// Null when the attribute is absent.
        /// </summary>
        public string PropertyValue
        {
            get
            {
                return GetProperty(AttributeValue);
            }
            private set
            {
                SetProperty(AttributeValue, value);
            }
        }
    }
}

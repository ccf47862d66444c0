/*
 * Named element that stores a single string in its Value attribute; subclasses supply the element
 * name.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class ValueElement : ElementBase
    {
        private const string AttributeValue = "Value";

        internal ValueElement(string name, string value) : base(name)
        {
            Value = value;
        }

        internal ValueElement(string name, IEnumerable<ElementProperty> propertyList)
            : base(name, propertyList)
        {
        }

        /// <summary>
        /// Private setter: the value is fixed at construction, either by the value constructor or
        /// from a Value entry in the property list, and reads null otherwise.
        /// </summary>
        public string Value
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

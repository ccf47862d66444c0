/*
 * Strategy node identified by its Name attribute, with an optional Implementation attribute and a
 * list of Property children that act as named settings. AddStrategyProperty appends a setting and
 * GetStrategyProperty reads one back by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument.Strategies
{
    public class StrategyElement : ElementBase
    {
        internal const string ElementStrategy = "Strategy";
        private const string AttributeName = "Name";
        private const string AttributeImplementation = "Implementation";

        public StrategyElement(string name) : base(ElementStrategy)
        {
            StrategyName = name;
        }

        public StrategyElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementStrategy, propertyList)
        {
        }

        /// <summary>
        /// Stored under the Name attribute; the inherited element Name stays Strategy.
        /// </summary>
        public string StrategyName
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
        /// Publicly settable after construction; reads null until set.
        /// </summary>
        public string Implementation
        {
            get
            {
                return GetProperty(AttributeImplementation);
            }
            set
            {
                SetProperty(AttributeImplementation, value);
            }
        }

        public IEnumerable<PropertyElement> StrategyProperties
        {
            get
            {
                return GetAllElements<PropertyElement>();
            }
        }

        /// <summary>
        /// Walks every matching property without stopping, so the last match wins. After adding
        /// Mode=A and then Mode=B the result is B, and it is null when no property has that name.
        /// </summary>
        public string GetStrategyProperty(string name)
        {
            string retValue = null;
            foreach (PropertyElement strategyProperty in StrategyProperties
                .Where(strategyProperty => strategyProperty.PropertyName == name))
            {
                retValue = strategyProperty.PropertyValue;
            }
            return retValue;
        }

        /// <summary>
        /// Duplicates are not rejected; GetStrategyProperty decides which one is read.
        /// </summary>
        public PropertyElement AddStrategyProperty(String name, String value)
        {
            PropertyElement propertyElement = new PropertyElement(name, value);
            AddElement(propertyElement);
            return propertyElement;
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            // Only Property children are recognised.
            if (name == PropertyElement.ElementProperty)
            {
                return new PropertyElement(propertyList);
            }
            return null;
        }
    }
}

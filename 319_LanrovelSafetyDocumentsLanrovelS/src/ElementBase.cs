/*
 * Base node of a tree of named elements: each node keeps a name, an ordered list of child nodes
 * and a string-to-string attribute map. Subclasses wrap GetProperty and SetProperty to expose
 * attributes, and GetFirstElement and GetAllElements to expose children. CreateChildElement lets a
 * builder ask a parent to turn a child name and its attributes into the matching typed node. Its
 * result can go straight to AddElement, which silently drops a null from an unknown name.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public abstract class ElementBase
    {
        /// <summary>
        /// Children in insertion order; every lookup below scans front to back, so the earliest
        /// added match wins.
        /// </summary>
        private readonly List<ElementBase> elements = new List<ElementBase>();
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        protected ElementBase(string name)
        {
            Name = name;
        }

        protected ElementBase(string name, IEnumerable<ElementProperty> propertyList) : this(name)
        {
            if (propertyList == null)
            {
                throw new ArgumentNullException("propertyList");
            }
            foreach (ElementProperty property in propertyList)
            {
                // Dictionary.Add throws ArgumentException when two entries share a name, so a
                // property list with duplicate names makes construction fail.
                properties.Add(property.Name, property.Value);
            }
        }

        /// <summary>
        /// Default for elements with no known children; the null result is ignored by AddElement.
        /// </summary>
        public virtual ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            return null;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Returns the internal list itself, so changes made through it alter this element's
        /// children directly.
        /// </summary>
        public IList<ElementBase> Elements
        {
            get
            {
                return elements;
            }
        }

        public void AddElement(ElementBase element)
        {
            if (element != null)
            {
                elements.Add(element);
            }
        }

        protected TElementType GetFirstElement<TElementType>(string name) where TElementType : ElementBase
        {
            TElementType retValue = default(TElementType);
            foreach (ElementBase element in elements)
            {
                // Exact runtime type match: a subclass does not count, so a LocalizedElement is
                // not found when asking for a TextElement.
                if (element.GetType() == typeof(TElementType) && element.Name == name)
                {
                    retValue = element as TElementType;
                    break;
                }
            }
            return retValue;
        }

        protected TElementType GetFirstElement<TElementType>() where TElementType : ElementBase
        {
            TElementType retValue = default(TElementType);
            foreach (ElementBase element in elements)
            {
                if (element.GetType() == typeof(TElementType))
                {
                    retValue = element as TElementType;
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Builds a new list on every call, so adding to the result does not add a child here.
        /// </summary>
        protected IList<TElementType> GetAllElements<TElementType>() where TElementType : ElementBase
        {
            List<TElementType> result = new List<TElementType>();
            foreach (ElementBase element in elements)
            {
                if (element.GetType() == typeof(TElementType))
                {
                    result.Add(element as TElementType);
                }
            }
            return result;
        }

        public IEnumerable<ElementProperty> Properties
        {
            get
            {
                // Snapshot rebuilt on each read, so callers cannot change the stored map through
                // it.
                List<ElementProperty> result = new List<ElementProperty>();
                foreach (KeyValuePair<string, string> property in properties)
                {
                    result.Add(new ElementProperty(property.Key, property.Value));
                }
                return result;
            }
        }

        protected void SetProperty(string name, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            // Indexer assignment overwrites an existing value instead of throwing like the
            // constructor's Add.
            properties[name] = value;
        }

        protected string GetProperty(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (properties.ContainsKey(name))
            {
                return properties[name];
            }
            // A missing attribute reads as null rather than throwing.
            return null;
        }
    }
}

/*
 * Maps each code parameter, identified by an Id and a Length, to the safety parameters it is made
 * of, which are held only as references by Id and Length. Elements are built in two ways: the Add
 * methods construct a child and append it to its parent, and CreateChildElement turns an element
 * name plus a property list into the matching child type. Lookups scan the children in stored
 * order.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument.ParameterMapping
{
    /* Contains the definition of all safety parameters which are handed over to the operator interface.
     * It is made up of multiple code parameters.
     */
    public class ParameterMappingListElement : ElementBase
    {
        internal const string ElementParameterMappingList = "SafetyParameterMappingList";

        // parameterless constructor needed as generic type in XmlSerializer
        internal ParameterMappingListElement() : base(ElementParameterMappingList)
        {
        }

        internal ParameterMappingListElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementParameterMappingList, propertyList)
        {
        }

        /// <summary>
        /// Expression-bodied, so each access calls GetAllElements again rather than holding a
        /// cached list.
        /// </summary>
        public IList<CodeParameterElement> CodeParameters => GetAllElements<CodeParameterElement>();

        /// <summary>
        /// Length is stored as the given text and nothing here checks that it is numeric or that
        /// the Id is unique, so adding the same Id twice yields two entries.
        /// </summary>
        public CodeParameterElement AddCodeParameter(string id, string length)
        {
            var codeParameter = new CodeParameterElement(id, length);
            AddElement(codeParameter);
            return codeParameter;
        }

        /// <summary>
        /// Linear search using string ==, which is ordinal and case sensitive, so "Speed" does not
        /// find "speed"; with duplicate Ids the first in list order wins, and when nothing matches
        /// the result is null.
        /// </summary>
        public CodeParameterElement GetCodeParameter(string id)
        {
            foreach (var param in CodeParameters)
            {
                if (param.Id == id)
                {
                    return param;
                }
            }

            return null;
        }

        /// <summary>
        /// Only SafetyCodeParameter children are recognised at this level; any other name yields
        /// null.
        /// </summary>
        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            switch (name)
            {
                case CodeParameterElement.ElementSafetyCodeParameter:
                    return new CodeParameterElement(propertyList);

                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Id and Length have private setters, so they are fixed either by the constructor or by the
    /// property list.
    /// </summary>
    public class CodeParameterElement : ElementBase
    {
        internal const string ElementSafetyCodeParameter = "SafetyCodeParameter";
        internal const string AttributeId = "Id";
        internal const string AttributeLength = "Length";

        internal CodeParameterElement(string id, string length) : base(ElementSafetyCodeParameter)
        {
            Id = id;
            Length = length;
        }

        internal CodeParameterElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementSafetyCodeParameter, propertyList)
        {
        }

        public string Id
        {
            get { return GetProperty(AttributeId); }
            private set { SetProperty(AttributeId, value); }
        }

        public string Length
        {
            get { return GetProperty(AttributeLength); }
            private set { SetProperty(AttributeLength, value); }
        }

        public IList<ParameterReferenceElement> SafetyParameters => GetAllElements<ParameterReferenceElement>();

        public ParameterReferenceElement AddParameterReference(string id, string length)
        {
            var param = new ParameterReferenceElement(id, length);
            AddElement(param);
            return param;
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            switch (name)
            {
                // The name "SafetyParameter" here produces a ParameterReferenceElement, not a full
                // SafetyParameterElement, though both types use that element name; which type is
                // built depends on which parent's CreateChildElement is asked.
                case ParameterReferenceElement.ElementSafetyParameterRef:
                    return new ParameterReferenceElement(propertyList);

                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Holds only an Id and a Length attribute; unlike SafetyParameterElement it defines no name,
    /// data type or limits of its own.
    /// </summary>
    public class ParameterReferenceElement : ElementBase
    {
        internal const string ElementSafetyParameterRef = "SafetyParameter";
        private const string AttributeId = "Id";
        private const string AttributeLength = "Length";

        internal ParameterReferenceElement(string id, string length) : base(ElementSafetyParameterRef)
        {
            Id = id;
            Length = length;
        }

        internal ParameterReferenceElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementSafetyParameterRef, propertyList)
        {
        }

        public string Id
        {
            get { return GetProperty(AttributeId); }
            private set { SetProperty(AttributeId, value); }
        }

        public string Length
        {
            get { return GetProperty(AttributeLength); }
            private set { SetProperty(AttributeLength, value); }
        }
    }
}

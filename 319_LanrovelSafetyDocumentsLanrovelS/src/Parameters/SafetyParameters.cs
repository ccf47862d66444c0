/*
 * Defines the list of safety parameters and, for each one, its localized name, description and
 * unit, its data type and default, and numeric limits or a select list of text and value choices.
 * Each element can be filled from code through Add methods, which build a child and append it, or
 * rebuilt from a property list via CreateChildElement, which picks the child type by element name.
 * Single-valued getters return the first matching child, and list getters and lookups follow
 * stored order.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument.Parameters
{
    // Contains all defined parameters and must not be empty.
    public class SafetyParameterListElement : ElementBase
    {
        internal const string ElementSafetyParameterList = "SafetyParameterList";

        // parameterless constructor needed as generic type in XmlSerializer
        internal SafetyParameterListElement() : base(ElementSafetyParameterList)
        {
        }

        internal SafetyParameterListElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementSafetyParameterList, propertyList)
        {
        }

        public IList<SafetyParameterElement> SafetyParameters => GetAllElements<SafetyParameterElement>();

        /// <summary>
        /// No check for an existing Id is made, so calling this twice with the same Id leaves two
        /// entries and GetSafetyParameterElement returns the earlier one.
        /// </summary>
        public SafetyParameterElement AddSafetyParameter(string id)
        {
            var p = new SafetyParameterElement(id);
            AddElement(p);
            return p;
        }

        /// <summary>
        /// Scans SafetyParameters in order with ordinal, case-sensitive string == and returns the
        /// first match, or null when none matches; an empty list therefore gives null.
        /// </summary>
        public SafetyParameterElement GetSafetyParameterElement(string id)
        {
            foreach (var p in SafetyParameters)
            {
                if (p.Id == id)
                {
                    return p;
                }
            }

            return null;
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            switch (name)
            {
                case SafetyParameterElement.ElementSafetyParameter:
                    return new SafetyParameterElement(propertyList);

                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Id has a private setter and is fixed at construction or by the property list, while
    /// IsVisible stays writable.
    /// </summary>
    public class SafetyParameterElement : ElementBase
    {
        internal const string ElementSafetyParameter = "SafetyParameter";
        private const string ElementParameterName = "Name";
        private const string ElementParameterDescription = "Description";
        private const string ElementParameterDataType = "DataType";
        private const string ElementParameterDefault = "Default";
        private const string ElementParameterUnit = "Unit";

        private const string AttributeId = "Id";
        private const string AttributeIsVisible = "IsVisible";

        internal SafetyParameterElement(string id)
            : base(ElementSafetyParameter)
        {
            Id = id;
        }

        internal SafetyParameterElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementSafetyParameter, propertyList)
        {
        }

        public string Id
        {
            get { return GetProperty(AttributeId); }
            private set { SetProperty(AttributeId, value); }
        }

        // if attribute is not given, the default is true
        public string IsVisible
        {
            // Only a null from GetProperty is replaced by "true"; any stored text, such as "false"
            // or "False", is returned unchanged, since nothing here parses it into a bool.
            get { return GetProperty(AttributeIsVisible) ?? "true"; }
            set { SetProperty(AttributeIsVisible, value); }
        }

        // shall be provided in English (RID = "en")
        public LocalizedElement ParameterName
        {
            // Filtered by the "Name" element name, so a second AddParameterName call, for example
            // in another language, adds an entry this getter does not return.
            get { return GetFirstElement<LocalizedElement>(ElementParameterName); }
        }

        public void AddParameterName(string rid, string text)
        {
            AddElement(new LocalizedElement(ElementParameterName, rid, text));
        }

        // Description is optional, may be multiple language specific entries
        public LocalizedElement ParameterDescription
        {
            // Returns only the first Description child; further language entries added through
            // AddParameterDescription stay in the element but are not reached by this property.
            get { return GetFirstElement<LocalizedElement>(ElementParameterDescription); }
        }

        public void AddParameterDescription(string rid, string text)
        {
            AddElement(new LocalizedElement(ElementParameterDescription, rid, text));
        }

        /// <summary>
        /// DataType and Default are both ValueElement children told apart only by element name,
        /// which is why each getter passes its own name.
        /// </summary>
        public ValueElement DataType
        {
            get { return GetFirstElement<ValueElement>(ElementParameterDataType); }
        }

        public void AddDataType(string value)
        {
            AddElement(new ValueElement(ElementParameterDataType, value));
        }

        // this value is optional
        public ValueElement DefaultValue
        {
            get { return GetFirstElement<ValueElement>(ElementParameterDefault); }
        }

        public void AddDefaultValue(string value)
        {
            AddElement(new ValueElement(ElementParameterDefault, value));
        }

        // textual representation for a physical unit (optional)
        public LocalizedElement Unit
        {
            get { return GetFirstElement<LocalizedElement>(ElementParameterUnit); }
        }

        public void AddUnit(string rid, string text)
        {
            AddElement(new LocalizedElement(ElementParameterUnit, rid, text));
        }

        // Optional
        // For variables only one of Limit or SelectList shall be used.
        public LimitsElement Limits
        {
            // Limits and SelectList are looked up by type alone; AddLimits and AddSelectList do
            // not check for the other, so both can be present and each getter still returns the
            // first of its own type.
            get { return GetFirstElement<LimitsElement>(); }
        }

        public LimitsElement AddLimits(string lowLimit, string highLimit)
        {
            var limits = new LimitsElement(lowLimit, highLimit);
            AddElement(limits);
            return limits;
        }

        public SelectListElement SelectList
        {
            get { return GetFirstElement<SelectListElement>(); }
        }

        public SelectListElement AddSelectList()
        {
            var selectList = new SelectListElement();
            AddElement(selectList);
            return selectList;
        }

        /// <summary>
        /// Name, Unit and Description share LocalizedElement, and Default and DataType share
        /// ValueElement, so the element name is passed through to keep them distinct; unknown names
        /// give null.
        /// </summary>
        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            switch (name)
            {
                case ElementParameterName:
                case ElementParameterUnit:
                case ElementParameterDescription:
                    return new LocalizedElement(name, propertyList);

                case ElementParameterDefault:
                case ElementParameterDataType:
                    return new ValueElement(name, propertyList);

                case LimitsElement.ElementLimits:
                    return new LimitsElement(propertyList);

                case SelectListElement.ElementSelectList:
                    return new SelectListElement(propertyList);

                default:
                    return null;
            }
        }
    }

    // Contains a list of all selectable texts for which a corresponding value shall be
    // sent as parameter datagram.
    // Whether a SelectList is existing determines whether the drop-down menu will be enabled in
    // Safety Designer.
    public class SelectListElement : ElementBase
    {
        internal const string ElementSelectList = "SelectList";

        // parameterless constructor needed as generic type in XmlSerializer
        internal SelectListElement() : base(ElementSelectList)
        {
        }

        internal SelectListElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementSelectList, propertyList)
        {
        }

        public IList<SelectTextElement> SelectTexts => GetAllElements<SelectTextElement>();

        /// <summary>
        /// The constructor sets the rid and Value, and the display text is assigned afterwards
        /// through the Text property inherited from LocalizedElement.
        /// </summary>
        public SelectTextElement AddSelectText(string rid, string text, string value)
        {
            var selectText = new SelectTextElement(rid, value) {Text = text};
            AddElement(selectText);
            return selectText;
        }

        /// <summary>
        /// A SelectList accepts only SelectText children; any other name yields null.
        /// </summary>
        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            switch (name)
            {
                case SelectTextElement.ElementSelectText:
                    return new SelectTextElement(propertyList);

                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// One selectable entry: the localized text comes from LocalizedElement, and Value has a
    /// private setter, so it is fixed by the constructor or by the property list.
    /// </summary>
    public class SelectTextElement : LocalizedElement
    {
        internal const string ElementSelectText = "SelectText";
        private const string AttributeValue = "Value";

        internal SelectTextElement(string rid, string value)
            : base(ElementSelectText, rid)
        {
            Value = value;
        }

        internal SelectTextElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementSelectText, propertyList)
        {
        }

        public string Value
        {
            get { return GetProperty(AttributeValue); }
            private set { SetProperty(AttributeValue, value); }
        }
    }
}

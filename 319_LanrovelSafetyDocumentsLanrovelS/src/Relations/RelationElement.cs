/*
 * Relation node linking one safety parameter to a set of parameter values. A SafetyParameter child
 * names the parameter, and each ParameterValue child gives a value that may itself carry Disable
 * entries.
 */
using System.Collections.Generic;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.Parameters;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument.Relations
{
    public class RelationElement : ElementBase
    {
        internal const string ElementRelation = "Relation";

        internal RelationElement() : base(ElementRelation)
        {
        }

        internal RelationElement(IEnumerable<ElementProperty> propertyList) : base(ElementRelation, propertyList)
        {
        }

        /// <summary>
        /// First SafetyParameterElement child, or null when none has been added;
        /// RelationListElement.GetRelation reads its Id.
        /// </summary>
        public SafetyParameterElement SafetyParameter
        {
            get
            {
                return GetFirstElement<SafetyParameterElement>();
            }
        }

        /// <summary>
        /// Does not replace an existing parameter, so the getter keeps returning the first one.
        /// </summary>
        public SafetyParameterElement AddSafetyParameter(string id)
        {
            SafetyParameterElement element = new SafetyParameterElement(id);
            AddElement(element);
            return element;
        }

        /// <summary>
        /// A fresh list on each read, in the order the values were added.
        /// </summary>
        public IEnumerable<ParameterValueElement> SafetyParameterValues
        {
            get
            {
                return GetAllElements<ParameterValueElement>();
            }
        }

        public ParameterValueElement AddParameterValue(string value)
        {
            ParameterValueElement element = new ParameterValueElement(value);
            AddElement(element);
            return element;
        }

        /// <summary>
        /// Recognises the two child kinds this class exposes; other names yield null.
        /// </summary>
        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            switch (name)
            {
                case "SafetyParameter":
                    return new SafetyParameterElement(propertyList);
                case ParameterValueElement.ElementParameterValue:
                    return new ParameterValueElement(propertyList);
            }
            return null;
        }
    }
}

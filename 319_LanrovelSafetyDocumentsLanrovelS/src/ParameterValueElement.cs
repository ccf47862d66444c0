/*
 * Parameter value inside a relation: a ValueElement named ParameterValue whose Disable children
 * can each point at a safety parameter.
 */
using System.Collections.Generic;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.Relations;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class ParameterValueElement : ValueElement
    {
        internal const string ElementParameterValue = "ParameterValue";

        internal ParameterValueElement(string value) : base(ElementParameterValue, value)
        {
        }

        internal ParameterValueElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementParameterValue, propertyList)
        {
        }

        /// <summary>
        /// Rebuilt on every read, so adding to the returned list does not attach a Disable; use
        /// AddDisable.
        /// </summary>
        public IList<DisableElement> Disables
        {
            get
            {
                return GetAllElements<DisableElement>();
            }
        }

        /// <summary>
        /// Returns the empty Disable so the caller can attach its SafetyParameter next.
        /// </summary>
        public DisableElement AddDisable()
        {
            DisableElement element = new DisableElement();
            AddElement(element);
            return element;
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            // Only Disable is recognised; any other child name returns null.
            if (name == DisableElement.ElementDisable)
            {
                return new DisableElement(propertyList);
            }
            return null;
        }
    }
}

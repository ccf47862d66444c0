/*
 * Disable node that wraps one safety parameter reference. The getter returns the first
 * SafetyParameterElement child, and AddSafetyParameter appends another without removing the first.
 */
using System.Collections.Generic;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.Parameters;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument.Relations
{
    public class DisableElement : ElementBase
    {
        internal const string ElementDisable = "Disable";

        internal DisableElement() : base(ElementDisable)
        {
        }

        internal DisableElement(IEnumerable<ElementProperty> propertyList) : base(ElementDisable, propertyList)
        {
        }

        /// <summary>
        /// Null until a SafetyParameter child exists.
        /// </summary>
        public SafetyParameterElement SafetyParameter
        {
            get
            {
                return GetFirstElement<SafetyParameterElement>();
            }
        }

        /// <summary>
        /// Returns the new child for further setup.
        /// </summary>
        public SafetyParameterElement AddSafetyParameter(string id)
        {
            SafetyParameterElement element = new SafetyParameterElement(id);
            AddElement(element);
            return element;
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            // Recognises only the literal name SafetyParameter; anything else returns null.
            if (name == "SafetyParameter")
            {
                return new SafetyParameterElement(propertyList);
            }
            return null;
        }
    }
}

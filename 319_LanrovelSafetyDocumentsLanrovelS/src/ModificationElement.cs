/*
 * Text element named Modification that records a timestamp string in the DateTime attribute
 * alongside its text.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class ModificationElement : TextElement
    {
        internal const string ElementModification = "Modification";
        private const string AttributeDateTime = "DateTime";

        internal ModificationElement(string dateTime, string text) : base(ElementModification)
        {
            DateTime = dateTime;
            Text = text;
        }

        /// <summary>
        /// Text is left null here because it is not part of the property list.
        /// </summary>
        internal ModificationElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementModification, propertyList)
        {
        }

        /// <summary>
        /// A plain string that is never parsed or validated; inside this class the name hides the
        /// System.DateTime type.
        /// </summary>
        public string DateTime
        {
            get
            {
                return GetProperty(AttributeDateTime);
            }
            private set
            {
                SetProperty(AttributeDateTime, value);
            }
        }
    }
}

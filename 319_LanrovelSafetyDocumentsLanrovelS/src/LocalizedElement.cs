/*
 * Text element that also carries a resource id in its RID attribute; the text itself stays in
 * TextElement.Text, outside the attribute map.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class LocalizedElement : TextElement
    {
        private const string AttributeRid = "RID";

        internal LocalizedElement(string name, string rid)
            : base(name)
        {
            RID = rid;
        }

        internal LocalizedElement(string name, string rid, string text)
            : base(name)
        {
            RID = rid;
            Text = text;
        }

        /// <summary>
        /// Public, unlike the other constructors; RID comes from the property list and Text stays
        /// null.
        /// </summary>
        public LocalizedElement(string name, IEnumerable<ElementProperty> propertyList)
            : base(name, propertyList)
        {
        }

        public string RID
        {
            get
            {
                return GetProperty(AttributeRid);
            }
            private set
            {
                SetProperty(AttributeRid, value);
            }
        }

        /// <summary>
        /// Children are not recognised, so any nested name yields null.
        /// </summary>
        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            return null;
        }
    }
}

/*
 * Named element whose Text lives in a plain property, not the attribute map. Properties therefore
 * never includes it, and the property-list constructor leaves it null.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class TextElement : ElementBase
    {
        internal TextElement(string name) : base(name)
        {
        }

        internal TextElement(string name, string text) : base(name)
        {
            Text = text;
        }

        public TextElement(string name, IEnumerable<ElementProperty> propertyList) : base(name, propertyList)
        {
        }

        public string Text { get; set; }
    }
}

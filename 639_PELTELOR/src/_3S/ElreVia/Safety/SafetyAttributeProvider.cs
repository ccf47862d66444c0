/*
 * Supplies a fixed set of safety attributes. The constructor wraps each listed name in an
 * LMAttributeSafety once, and ProvidedAttributes returns that same list on every read.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Safety
{
    [TypeGuid("{1CE2A37E-E85B-4AE5-B519-341A95FA3179}")]
    internal class SafetyAttributeProvider : IAttributeProvider
    {
        private IList<IAttribute> _attributes = new List<IAttribute>();

        public SafetyAttributeProvider()
        {
            // The array holds one name; each name added here becomes one more provided attribute.
            string[] attributes = {
                                      CommonDefinitions.ATTRIBUTE_OBJECT_INSTANCE_POSITION,
                                  };
            foreach (string attribute in attributes)
            {
                _attributes.Add(new LMAttributeSafety(attribute));
            }
        }
        
        public IEnumerable<IAttribute> ProvidedAttributes
        {
            get { return _attributes; }
        }
    }
}

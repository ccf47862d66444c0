/*
 * Supplies the attribute names listed in STRING_ATTRIBUTES as GenericAttribute objects; the
 * constructor fills the list once and ProvidedAttributes returns that same list on each access.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.GVLObject
{
   

    [TypeGuid("{2BA76725-F45E-4E3B-92D1-CF2E95B43C94}")] 
    class PersistentAttributeProvider : IAttributeProvider
    {
        //those attributes should be added
        readonly string[] STRING_ATTRIBUTES = new string[]
        {
            "order_in_persistent_editor",
            "Checksum_Type"
        };

        /// <summary>
        /// Filled only by the constructor; callers receive this list itself.
        /// </summary>
        LList<IAttribute> _attributes = new LList<IAttribute>();

        public PersistentAttributeProvider()
        {
            AddStringAttributes();
        }

        private void AddStringAttributes()
        {
            foreach (var name in STRING_ATTRIBUTES)
            {
                _attributes.Add(new GenericAttribute(name));
            }
        }

        public IEnumerable<IAttribute> ProvidedAttributes
        {
            get { return _attributes; }
        }
    }
}

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.ProjectCompare;

    /// <summary>
    /// A node base class that carries named flag attributes with no values.
    /// </summary>
    internal abstract class AttributedDiffNode : IDiffGenericNodeWithAttribute
    {
        /// <summary>
        /// If null, then there is no attribute at all. Attributes which have no value are denoted by keys whichs have no value
        /// set.
        /// </summary>
        private Dictionary<string, object> _htAttributes;


        protected AttributedDiffNode()
        {
        }

        /// <summary>
        /// The dictionary is created on the first use. Adding a name that is already there does
        /// nothing. A null name throws from the dictionary.
        /// </summary>
        internal void AddAttribute(string stAttribute)
        {
            if (_htAttributes == null)
            {
                _htAttributes = new Dictionary<string, object>();
            }
            if (!_htAttributes.ContainsKey(stAttribute))
            {
                _htAttributes.Add(stAttribute, null);
            }
        }

        #region IDiffGenericNodeWithAttribute Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithAttribute.HasAttribute(string)"/>
        /// </summary>
        public bool HasAttribute(string stAttribute)
        {
            // A node that never got an attribute has no dictionary, and every query returns false.
            if (_htAttributes == null)
            {
                return false;
            }
            return (_htAttributes.ContainsKey(stAttribute));
        }

        #endregion
    }
}

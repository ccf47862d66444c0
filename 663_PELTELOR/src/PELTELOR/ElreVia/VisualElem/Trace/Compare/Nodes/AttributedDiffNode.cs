/*
 * Base for diff nodes that carry a set of string attributes; AddAttribute and HasAttribute share
 * one dictionary whose keys form the set and whose values are all null.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    #region abstract class AttributedDiffNode
    internal abstract class AttributedDiffNode : IDiffGenericNodeWithAttribute
	{
		#region construction
		protected AttributedDiffNode()
		{}
		#endregion construction

		#region implementation

		internal void AddAttribute(string stAttribute)
		{
			// The dictionary is created on the first added attribute, so nodes without attributes
			// allocate nothing.
			if (_htAttributes == null)
			{
				_htAttributes = new Dictionary<string, object>();
			}
			// Adding an attribute twice does nothing; a null name makes the dictionary throw
			// ArgumentNullException.
			if (!_htAttributes.ContainsKey(stAttribute))
			{
				_htAttributes.Add(stAttribute, null);
			}
		}
		#endregion implementation

		#region IDiffGenericNodeWithAttribute Members
		public bool HasAttribute(string stAttribute)
		{
			// Before any AddAttribute call, every query answers false.
			if (_htAttributes == null)
			{
				return false;
			}
            return _htAttributes.ContainsKey(stAttribute);
		}
		#endregion

        #region data
        private Dictionary<string, object> _htAttributes;
        #endregion data
   }
	#endregion abstract class AttributedDiffNode
}

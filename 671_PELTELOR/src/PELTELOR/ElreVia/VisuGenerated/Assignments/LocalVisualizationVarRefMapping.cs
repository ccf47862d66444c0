/*
 * Wraps a dictionary from online variable-reference creation arguments to local visualization
 * variable references, exposing only add, lookup, containment checks and the value collection.
 */
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    internal sealed class LocalVisualizationVarRefMapping
    {
        internal void Add(IOnlineVarRefCreateArguments key, ILocalVisualizationVarRef value)
        {
            // Dictionary.Add throws on a duplicate key, so callers should check ContainsKey first.
            _localVisualizationVarRefs.Add(key, value);
        }

        internal bool ContainsKey(IOnlineVarRefCreateArguments key)
        {
            return _localVisualizationVarRefs.ContainsKey(key);
        }

        internal ILocalVisualizationVarRef GetValue(IOnlineVarRefCreateArguments key)
        {
            // The indexer throws KeyNotFoundException for a missing key; TryGetValue avoids that.
            return _localVisualizationVarRefs[key];
        }

        internal ICollection<ILocalVisualizationVarRef> Values
        {
            get { return _localVisualizationVarRefs.Values; }
        }

        internal bool TryGetValue(IOnlineVarRefCreateArguments key, out ILocalVisualizationVarRef value)
        {
            return _localVisualizationVarRefs.TryGetValue(key, out value);
        }

        /// <summary>
        /// Keys use the default equality comparer, so matching depends on how the argument objects
        /// implement equality.
        /// </summary>
        private Dictionary<IOnlineVarRefCreateArguments, ILocalVisualizationVarRef> _localVisualizationVarRefs = new Dictionary<IOnlineVarRefCreateArguments, ILocalVisualizationVarRef>();
    }
}

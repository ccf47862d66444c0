using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    /// <summary>
    /// Mapping between the different available parameter types and their TypeClass representation
    /// </summary>
    internal sealed class TypeClassMapping
    {
        /// <summary>
        /// Add mapping between parameter type and TypeClass representation
        /// </summary>
        internal void Add(string stKey, Core.LanguageModel.TypeClass value)
        {
            // Keys compare ordinal and case-insensitive, so "INT" and "int" collide and the second
            // Add throws.
            _types.Add(stKey, value);
        }

        /// <summary>
        /// Check if the given parameter type exists in the mapping
        /// </summary>
        /// <param name="stKey"></param>
        /// <returns>True if the given parameter type exists in the mapping</returns>
        internal bool ContainsKey(string stKey)
        {
            return _types.ContainsKey(stKey);
        }

        /// <summary>
        /// Get TypeClass representation for the given parameter type
        /// </summary>
        /// <param name="stKey">Parameter type</param>
        /// <returns>TypeClass representation of the given parameter type</returns>
        internal Core.LanguageModel.TypeClass GetValue(string stKey)
        {
            // Throws KeyNotFoundException for unknown types; call ContainsKey first.
            return _types[stKey];
        }

        /// <summary>
        /// Case-insensitive so type names match regardless of how they were written.
        /// </summary>
        private Dictionary<string, Core.LanguageModel.TypeClass> _types = new Dictionary<string, Core.LanguageModel.TypeClass>(StringComparer.OrdinalIgnoreCase);
    }
}

using System;
using OpcInformationModel;

namespace Lanrovel.OpcUaModel.InformationModel.Nodeset
{
    /// <summary>
    /// A table of the server aliases.
    /// </summary>
    public class AliasTable
    {
        /// <summary>
        /// The nodeset is held by reference, so LookupOrAdd writes new aliases straight into it and
        /// every table sharing it sees them.
        /// </summary>
        private readonly UANodeSet nodeSet;

        /// <summary>
        /// Initializes the alias table for the specified nodeset.
        /// </summary>
        public AliasTable(UANodeSet nodeSet) {
            this.nodeSet = nodeSet;
        }

        /// <summary>
        /// Finds the alias for the specified value.
        /// </summary>
        /// <exception cref="ArgumentException">value is null or empty.</exception>
        public string Lookup(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(value));
            }

            // A nodeset without an alias section falls back to the raw value, so callers can
            // always use the result in place of the value.
            if (nodeSet.Aliases == null) {
                return value;
            }
                
            // The first match wins; comparison ignores case and surrounding whitespace, so
            // duplicate values under different aliases resolve to the earliest entry.
            foreach (var alias in nodeSet.Aliases)
            {
                if (String.Compare(alias.Value.Trim(), value.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return alias.Alias;
                }
            }
            return value;
        }

        /// <summary>
        /// Finds the alias for the specified value or adds it under the specified alias name.
        /// </summary>
        /// <exception cref="ArgumentException">value is null or empty, or aliasName is identical to value.</exception>
        public string LookupOrAdd(string value, string aliasName) {

            if (String.IsNullOrEmpty(value)) {
                throw new ArgumentException("Value cannot be null or empty.", nameof(value));
            }

            // An alias equal to its value could not be told apart from the fallback Lookup
            // returns, so it is rejected.
            if (String.Compare(value, aliasName,StringComparison.CurrentCulture) == 0) {
                throw new ArgumentException("aliasName cannot be identical to value",nameof(aliasName));
            }

            var lookupResult = Lookup(value);
            
            // Lookup returns the value itself when nothing matches, so a different result means an
            // alias already exists.
            if (String.Compare(lookupResult, value, StringComparison.CurrentCulture) != 0) {
                return lookupResult;
            }

            var newAlias = new NodeIdAlias { Alias = aliasName, Value = value };

            if (nodeSet.Aliases == null)
            {
                nodeSet.Aliases = new [] { newAlias };
            }
            else {
                var aliases = nodeSet.Aliases;
                var index = aliases.Length;
                // The array grows by one per added alias, so adding n aliases copies the array n
                // times.
                Array.Resize(ref aliases,index+1);
                aliases[index] = newAlias;
                nodeSet.Aliases = aliases;
            }

            return aliasName;
        }

        /// <summary>
        /// Finds the value for the specified alias.
        /// </summary>
        /// <returns>Returns null if not found.</returns>
        /// <exception cref="ArgumentException">alias is null or empty.</exception>
        public string LookupValue(string alias)
        {
            if (String.IsNullOrEmpty(alias))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(alias));
            }

            if (nodeSet.Aliases != null) {
                foreach (var nodeIdAlias in nodeSet.Aliases) {
                    // Entries with a missing alias name are skipped, since trimming them would
                    // fail.
                    if (String.IsNullOrEmpty(nodeIdAlias.Alias)) {
                        continue;
                    }
                    if (0 == String.Compare(nodeIdAlias.Alias.Trim(), alias.Trim(),
                            StringComparison.InvariantCultureIgnoreCase))
                    {
                        return nodeIdAlias.Value;
                    }
                }
            }

            return null;
        }
    }
}

using System;
using System.Collections.Generic;

namespace Deployment.Search
{
    /// <summary>
    /// Reads and writes single criteria as string parameters; a missing or empty parameter is an
    /// unset criterion.
    /// </summary>
    public abstract class SearchCriteriaBase
    {
        protected static string MaterializeFromDictionary(IDictionary<string, string> parameters, string name)
            => parameters.TryGetValue(name, out var value) && !string.IsNullOrEmpty(value) ? value : null;

        protected static T MaterializeFromDictionary<T>(IDictionary<string, string> parameters, string name, Func<string, T> parse)
        {
            var value = MaterializeFromDictionary(parameters, name);
            return value != null ? parse(value) : default;
        }

        /// <summary>
        /// An unset criterion (null) is not written.
        /// </summary>
        protected static void SerializeToDictionary(IDictionary<string, string> parameters, string name, string value)
        {
            if (value != null)
                parameters[name] = value;
        }
    }
}

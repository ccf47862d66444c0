using System.Collections.Generic;

namespace ELREVIA.AssemblyAnalyzer
{
    /// <summary>
    /// Enum type info; values are keyed by name, and the dictionary does not promise any iteration
    /// order.
    /// </summary>
    internal class EnumInfo : TypeInfo
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public EnumInfo(string fullName, AssemblyInfo info)
            : base(fullName, FoundType.Enum, info)
        {
        }

        /// <summary>
        /// The enumeration values, with the name as key and a default value as value (if any).
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Values
        {
            get
            {
                return _values;
            }
        }

        /// <summary>
        /// Add enumeration value.
        /// </summary>
        /// <param name="name">The new value name.</param>
        /// <param name="value">Default value (if any).</param>
        public void AddValue(string name, string value = null)
        {
            _values[name] = value;
        }
    }
}

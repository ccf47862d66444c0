using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lanrovel.Engineering.Lpk.Manifest
{
    /// <summary>Collection for properties of packages and modules.</summary>
    public class PropertyCollection : Dictionary<string, string>
    {
        /// <summary>Initializes a new instance of the <see cref="PropertyCollection"/> class.</summary>
        public PropertyCollection()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="PropertyCollection"/> class.</summary>
        /// <param name="info">The object that holds the serialization data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected PropertyCollection(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
       
        /// <summary>Indicates whether this collection contains a specified element.</summary>
        /// <param name="key">The key to locate in this collection</param>
        /// <returns><c>true</c> if <paramref name="key"/> is found in this collection; otherwise, <c>false</c>.</returns>
        public bool Contains(string key)
        {
            // Lookup uses the default comparer, so keys are case-sensitive.
            return this.ContainsKey(key);
        }

        /// <summary>Gets the keys in the ICollection.</summary>
        /// <value>The keys.</value>
        public new IEnumerable<string> Keys
        {
            // Hides the base Keys so callers see only an enumerable and cannot rely on the
            // KeyCollection type.
            get { return base.Keys; }
        }
    }
}

using System.Collections.Generic;

namespace Lanrovel.Safety.Integration.EditorFactory
{
    /// <summary>
    /// Parameter values by parameter id, in the order they were added, with the checksum of the
    /// set they belong to.
    /// </summary>
    public class SafetyParameterValueList
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly List<string> ids = new List<string>();

        public ulong Checksum { get; set; }

        public IEnumerable<string> SafetyParameterIds => ids;

        public void AddValue(string id, object value)
        {
            if (!values.ContainsKey(id))
            {
                ids.Add(id);
            }

            values[id] = value;
        }

        public object GetValue(string id) => values.TryGetValue(id, out var value) ? value : null;
    }
}

/*
 * Holds arbitrary values under string keys; each set or remove marks the element modified via the
 * inherited project-manager call.
 */
namespace Lanrovel.Services.ProjectManager.DataElements {
    using System.Collections.Generic;

    /// <summary>
    /// Generic data element to store temporary values during editing.
    /// </summary>
    public class GenericDataElement : PersistableDataElement {
        public T GetValue<T>(string key, T defaultValue) {
            if (!values.TryGetValue(key, out object result)) {
                return defaultValue;
            }

            // Unboxing needs the exact stored type: an int read back as long throws
            // InvalidCastException.
            return (T)result;
        }

        public void SetValue<T>(string key, T value) {
            values[key] = value;

            SetIsModified();
        }

        public void RemoveValue(string key) {
            values.Remove(key);

            // Runs even when the key was absent.
            SetIsModified();
        }

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
    }
}

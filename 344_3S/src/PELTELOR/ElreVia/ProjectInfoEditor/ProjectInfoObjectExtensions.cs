/*
 * Adds typed reads to IProjectInfoObject. TryGetValue succeeds only when the key exists and the
 * stored value is of type T. GetValueAsString returns an empty string whenever that read fails.
 */
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.ProjectInfoEditor
{
    static class ProjectInfoObjectExtensions
    {
        public static bool TryGetValue<T>(this IProjectInfoObject pio, string key, out T value)
        {
            if (pio.ContainsValue(key))
            {
                object o = pio.GetValue(key);
                // The is test is false for a stored null, so a null value makes TryGetValue return
                // false with the default of T.
                if (o is T)
                {
                    value = (T)o;
                    return true;
                }

            }
            value = default(T);
            return false;
        }

        public static string GetValueAsString<T>(this IProjectInfoObject pio, string key)
        {
            T t;
            if (pio.TryGetValue<T>(key, out t))
            {
                if (t == null) return string.Empty;
                if (t is string) return t as string;
                // For a value type T, this goes through the type's own ToString. For example, an
                // int 5 becomes "5".
                return t.ToString();
            }
            else return string.Empty;
        }
    }
}

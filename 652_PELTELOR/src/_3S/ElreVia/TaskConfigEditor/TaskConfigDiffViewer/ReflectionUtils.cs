/*
 * Sets a property along a dotted path by reading each intermediate property and recursing. For
 * "A.B" it reads o.A and sets B on that object, converting the value to B's type with
 * Convert.ChangeType.
 */
using System;
using System.Linq;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskConfigDiffViewer
{
    static class ReflectionUtils
    {
        public static void SetPropertyValue(object o, string property, object value)
        {
            var properties = property.Split('.');
            var p = o.GetType().GetProperty(properties[0]);
            System.Diagnostics.Debug.Assert(p != null);
            if (properties.Length == 1)
            {
                p.SetValue(o, Convert.ChangeType(value, p.PropertyType), null);
            }
            else
            {
                SetPropertyValue(p.GetValue(o, null), string.Join(".", properties.Skip(1).ToArray()), value);
            }
        }
    }
}

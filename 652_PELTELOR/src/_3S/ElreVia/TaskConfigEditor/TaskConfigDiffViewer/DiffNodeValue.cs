/*
 * A leaf node holding one comparable setting value. It has an optional delegate that writes an
 * accepted value into the object being modified and an optional formatter for display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskConfigDiffViewer
{
    class DiffNodeValue : IDiffGenericNode, IDiffGenericNodeWithSimpleValue
    {
        private readonly Func<object, string> _toString;
        private readonly object _value;
        private readonly bool _modifyable;
        private readonly Action<object, object> _assign;

        public DiffNodeValue(object value, bool modifyable, Action<object, object> assign, Func<object, string> toString)
        {
            _value = value;
            _toString = toString;
            _modifyable = modifyable;
            _assign = assign;
        }
        public IList<IDiffGenericNode> ChildNodes
        {
            get
            {
                // As a leaf it returns the shared empty array, which cannot be added to.
                return Array.Empty<IDiffGenericNode>();
            }
        }

        public bool EqualsFlat(IDiffGenericNode other)
        {
            var o = other as DiffNodeValue;
            if (o == null)
                return false;

            // A null value on the other side matches only a null value here. Otherwise the other
            // value's Equals decides, so a boxed 2 and a boxed 2L do not match.
            if (o.Value == null)
                return _value == null;

            return o.Value.Equals(_value);
        }

        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        public string GetString()
        {
            // A formatter takes precedence and also receives null values. Without one, null, empty
            // or whitespace-only text such as "  " is shown as the DiffValueEmpty resource.
            if (_toString != null)
                return _toString(_value);

            var result = _value?.ToString();
            if (string.IsNullOrWhiteSpace(result))
            {
                result = Resources.DiffValueEmpty;
            }
            return result;
        }

        public void AssignValue(IObject modifiableObject, object value)
        {
            // Without an assign delegate, accepting a value changes nothing; Modifyable is not
            // checked here.
            if (_assign != null)
            {
                _assign(modifiableObject, value);
            }
        }

        public object Value
        {
            get
            {
                return _value;
            }
        }

        public bool Modifyable
        {
            get
            {
                return _modifyable;
            }
        }
    }
}

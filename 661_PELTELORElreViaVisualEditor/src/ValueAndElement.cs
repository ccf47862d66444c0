/*
 * Pairs a compared value with the visual element it came from; both are fixed at construction.
 * DynamicArrayDiffNode uses it to carry frame information along with the value.
 */
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal sealed class ValueAndElement
    {
        private object _value;
        private IVisualElem _element;

        internal ValueAndElement(object value, IVisualElem element)
        {
            _value = value;
            _element = element;
        }

        public object Value
        {
            get
            {
                return _value;
            }
        }

        public IVisualElem Element
        {
            get
            {
                return _element;
            }
        }
    }
}

/*
 * Groups a source type node, a target type node and the owning visual elem into one object. The
 * three values are set only in the constructor and are exposed through get-only properties.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    internal sealed class TypeNodeAction
    {
        private ITypeNode _source;
        private ITypeNode _target;
        private GenericVisualElem _owner;

        /// <summary>
        /// Arguments are stored as given, with no null checks.
        /// </summary>
        internal TypeNodeAction(ITypeNode source, ITypeNode target, GenericVisualElem owner)
        {
            _source = source;
            _target = target;

            _owner = owner;
        }

        internal ITypeNode Source
        {
            get
            {
                return _source;
            }
        }

        internal ITypeNode Target
        {
            get
            {
                return _target;
            }
        }

        internal GenericVisualElem Owner
        {
            get
            {
                return _owner;
            }
        }
    }
}

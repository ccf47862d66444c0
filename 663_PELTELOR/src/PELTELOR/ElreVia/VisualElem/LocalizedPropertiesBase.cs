/*
 * Abstract contract for looking up a type node's display name and description.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public abstract class LocalizedPropertiesBase
    {
        public abstract string GetName(ITypeNode tn);
        public abstract string GetDescription(ITypeNode tn);
    }
}

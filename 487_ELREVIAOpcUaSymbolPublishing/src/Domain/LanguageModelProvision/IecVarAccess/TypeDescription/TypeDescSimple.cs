/*
 * Describes a plain type by its TypeClass and a single size used as both native and client size;
 * TypeDescVarLenArray passes -1 here.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    /// <summary>
    /// A simple type desc: integer, floatint, char...
    /// </summary>
    public class TypeDescSimple : TypeDescAbstract, ITypeDescSimple
    {
        public TypeDescSimple(TypeClass typeClass, int size)
        {
            TypeClass = typeClass;
            NativeTypeSize = size;
            ClientTypeSize = size;
        }

        /// <inheritdoc />
        public override TypeDescClass TypeDescClass => TypeDescClass.SIMPLE;
    }
}

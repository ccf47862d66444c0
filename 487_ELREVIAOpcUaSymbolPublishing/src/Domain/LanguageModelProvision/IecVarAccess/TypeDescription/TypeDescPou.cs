using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    /// <summary>
    /// Type description for IEC POU like functions and functions blocks
    /// </summary>
    public class TypeDescPou : TypeDescUserDef, ITypeDescPou
    {
        /// <inheritdoc />
        public override TypeDescClass TypeDescClass => TypeDescClass.STRUCT;

        /// <summary>
        /// Only the native size is taken from the signature; ClientTypeSize keeps its default of 0.
        /// </summary>
        public TypeDescPou(string name, ISignature sign, TypeDescUserDefId typeDescId) : 
            base(name, typeDescId)
        {
            NativeTypeSize = sign.Size;
        }

        public override string POUTypeClass => "TYPE_POU_FUNCTION_BLOCK"	;
    }
}

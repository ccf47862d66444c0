using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    /// <summary>
    /// A class that represents all defined struct types, pou types and all user defined enums.
    /// </summary>
    public class TypeDescStruct : TypeDescUserDef, ITypeDescStruct
    {
        /// <inheritdoc />
        public override TypeDescClass TypeDescClass => TypeDescClass.STRUCT;

        public TypeDescStruct(string name, int typeSize, int clientTypeSize, bool isUnion, 
            TypeDescUserDefId typeDescId)  : base(name, typeDescId, isUnion)
        {
            NativeTypeSize = typeSize;
            ClientTypeSize = clientTypeSize;
        }
    }
}

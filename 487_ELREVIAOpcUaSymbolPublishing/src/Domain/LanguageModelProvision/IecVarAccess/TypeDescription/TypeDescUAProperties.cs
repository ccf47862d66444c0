/*
 * Describes a type that pairs a value of BaseTypeDesc with properties inside a DUT, keeping
 * separate offsets for the value and for the properties. Both sizes are set to -1 instead of
 * computed values.
 */
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    /// <summary>
    /// Type description for the Property variables
    /// </summary>
    public class TypeDescUAProperties : TypeDescUserDef, ITypeDescUAProperties
    {
        private readonly int _propertiesMemoryOffsetInDut;

        public TypeDescUAProperties(string name, TypeDescUserDefId typeId, IIecVarAccessTypeDesc baseType, int valueOffsetInDut, int propertiesOffsetInDut) : 
            base(name, typeId)
        {
            BaseTypeDesc = baseType;
            ValueMemoryOffsetInDUT = valueOffsetInDut;
            NativeTypeSize = -1;
            ClientTypeSize = -1;
            _propertiesMemoryOffsetInDut = propertiesOffsetInDut;
        }

        public IIecVarAccessTypeDesc BaseTypeDesc { get; }

         public int ValueMemoryOffsetInDUT { get; }

        /// <inheritdoc />
        public override TypeDescClass TypeDescClass => TypeDescClass.VALUE_PROPERTIES;

        /// <summary>
        /// Shifts the variable's own offset by the properties offset, so a data location offset of
        /// 16 with a properties offset of 8 gives 24.
        /// </summary>
        internal override int GetMemoryOffset(_IVariable var)
        {
            return var.DataLocation.Offset + _propertiesMemoryOffsetInDut;
        }
    }
}

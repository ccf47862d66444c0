using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    /// <summary>
    /// Metadeescription of an OPC UA Built In Type. May be an integer, a float, the NodeId, the DataValue...
    /// </summary>
    public class TypeDescOpcUaBuiltIn :  TypeDescAbstract, ITypeDescOpcUaBuiltIn
    {
        /// <summary>
        /// Client and native sizes start equal; built-in types have no IEC type class, hence
        /// TYPE_NONE.
        /// </summary>
        public TypeDescOpcUaBuiltIn(string name, int nativeTypeSize)
        {
            Name = name;
            NativeTypeSize = nativeTypeSize;
            ClientTypeSize = nativeTypeSize;
            TypeClass = TypeClass.TYPE_NONE;
        }

        public string Name { get; }

        public override TypeDescClass TypeDescClass => TypeDescClass.BUILTIN;
    }
}

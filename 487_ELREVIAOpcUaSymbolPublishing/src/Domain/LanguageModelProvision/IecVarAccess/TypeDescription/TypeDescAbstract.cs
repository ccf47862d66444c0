using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    /// <summary>
    /// Abstracts class that must be inherited (or that can be inherited) when you implement your own ITypeDesc
    /// </summary>
    public abstract class TypeDescAbstract : IIecVarAccessTypeDesc
    {
        /// <inheritdoc />
        public abstract TypeDescClass TypeDescClass { get; }

        /// <inheritdoc />
        public TypeClass TypeClass { get; set; }

        /// <inheritdoc />
        public int ClientTypeSize { get; protected set; }

        /// <inheritdoc />
        public int NativeTypeSize { get; set; }

        /// <inheritdoc />
        public string ImplicitVariableName { get; set; }

        /// <inheritdoc />
        public ITypeDescMetadata Metadata { get; set; }
    }
}

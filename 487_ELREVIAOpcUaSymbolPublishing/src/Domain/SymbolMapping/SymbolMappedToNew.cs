/*
 * Published symbol for which a new instance of a mapped function block type is to be created; it
 * stores the precompile signature id of that type.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping
{
    [TypeGuid("{E825F9EE-C6A7-4219-A677-2CADEB66E6F5}")]
    [StorageVersion("4.0.0.0")]
    public class SymbolMappedToNew : PublishedSymbol
    {
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("IecTypeDeclarationLocation")]
        [StorageVersion("4.0.0.0")]
        [StorageDefaultValue(null)]
        internal IecPrecompileSignatureId IecTypeId { get; private set;  }
        /// <summary>
        /// Only the POUName of the signature id; its application and library parts are not
        /// included.
        /// </summary>
        internal string IecType => IecTypeId.POUName;

        internal SymbolMappedToNew(int id, string name, string opcUaTypeExpandedId, IecPrecompileSignatureId iecType)
            : base(id, name, opcUaTypeExpandedId)
        {
            IecTypeId = iecType;
        }

        public SymbolMappedToNew()
        {
        }
    }
}

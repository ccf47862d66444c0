/*
 * Published symbol that points at an already declared IEC variable, identified by a precompile
 * variable id made of the variable name and the id of its declaring signature.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.PreCompile;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping
{
    [TypeGuid("{910E6D9D-62F2-48FD-9CD0-F97204C00331}")]
    [StorageVersion("4.0.0.0")]
    public class SymbolMappedToExisting : PublishedSymbol
    {
        [DefaultDuplicationAttribute(DuplicationMethod.Deep)]
        [DefaultSerializationAttribute("IecVariableId")]
        [StorageVersionAttribute("4.0.0.0")]
        [StorageDefaultValue(null)]
        internal IecPrecompileVariableId IecPrecompileVariableId { get; private set; }
        
        internal SymbolMappedToExisting(int id, string name, IecPrecompileVariableId iecPrecompileVarId, string opcUaTypeExpandedId)
            : base(id, name, opcUaTypeExpandedId)
        {
            IecPrecompileVariableId = iecPrecompileVarId;
        }

        /// <summary>
        /// Leaves the variable id null, Name null and Id at -1.
        /// </summary>
        public SymbolMappedToExisting()
        {
        }
    }
}

/*
 * Resolves each published symbol in a repository to its compiled IEC variable and an instance
 * path, and yields the results as PublishedSymbolInfo values. The constructor builds one global
 * scope from the application's compiled typification, and every later lookup reuses it. Symbols
 * mapped to new instances are found as members of a generated GVL, whose name is derived from the
 * object name. Symbols mapped to existing instances are resolved through IecLanguageModelService
 * from their precompile variable id.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.PreCompile;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision
{
    internal class PublishedSymbolIterator
    {
        private readonly PublishedSymbolRepository _symbolRepo;
        private readonly string _mappedToNewInstGvlName;
        private readonly ILanguageModelBuilder3 _lmb;
        private readonly System.Guid _appGuid;
        private readonly IScope5 _scope;

        internal PublishedSymbolIterator(PublishedSymbolRepository symbolRepo, string objectName, System.Guid appGuid, ILanguageModelBuilder3 lmb)
        {
            _symbolRepo = symbolRepo;
            _mappedToNewInstGvlName = CreatedInstancesLmContainer.GetGvlName(objectName);
            _lmb = lmb;
            _appGuid = appGuid;
            // The scope is created once here, so lookups reflect the compile state at
            // construction, not at enumeration.
            ILMCompiledApplicationTypification compiled = APEnvironment.LMServiceProvider.CompileService.GetTypificator(appGuid);
            _scope = (IScope5)compiled.CreateGlobalScope();
        }

        /// <summary>
        /// Yields all mapped-to-new symbols first, then all mapped-to-existing ones.
        /// </summary>
        internal IEnumerable<PublishedSymbolInfo> All() => MappedToNewInstances().Concat(MappedToExistingInstances());

        internal IEnumerable<PublishedSymbolInfo> MappedToNewInstances()
        {
            // This runs on the first MoveNext, not when the method is called; First throws if the
            // scope returns no entry for the GVL name.
            var mappedToNewGvlSign = _scope[_mappedToNewInstGvlName].First();
            foreach (var symbol in _symbolRepo.AllMappedToNew())
            {
                var iecVar = mappedToNewGvlSign[symbol.Name];
                // For a GVL with OrgName G and a member Pump1, the path is G.Pump1.
                yield return new PublishedSymbolInfo(symbol, iecVar, $"{mappedToNewGvlSign.OrgName}.{iecVar.OrgName}");
            }
        }
        
        internal IEnumerable<PublishedSymbolInfo> MappedToExistingInstances()
        {
            foreach (var symbol in _symbolRepo.AllMappedToExisting())
            {
                // The variable is resolved from the precompile id against the shared scope, and
                // the path is computed separately from the same id and the application guid.
                var iecVariable = IecLanguageModelService.Instance.CompiledVariableForPrecompileId(symbol.IecPrecompileVariableId, _scope, _lmb);
                yield return new PublishedSymbolInfo(symbol, iecVariable, 
                    IecLanguageModelService.Instance.IecVariablePath(symbol.IecPrecompileVariableId, _appGuid));
            }
        }
    }

    internal struct PublishedSymbolInfo
    {
        internal SymbolMapping.PublishedSymbol Symbol;
        internal IVariable IecVariable;
        internal string InstancePath;

        public PublishedSymbolInfo(SymbolMapping.PublishedSymbol symbol, IVariable iecVariable, string instPath)
        {
            Symbol = symbol;
            IecVariable = iecVariable;
            InstancePath = instPath;
        }
    }
}

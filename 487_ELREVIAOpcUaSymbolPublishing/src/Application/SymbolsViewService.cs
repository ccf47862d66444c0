/*
 * Builds the flat list of SymbolDisplayItem rows shown for a symbol publishing object.
 * EnrichMappedSymbolsWithMetaDataForView resolves the owning application, then appends symbols
 * mapped to new instances, followed by symbols mapped to existing IEC variables. Each row gets its
 * OPC UA type display name from the information model and its IEC path and type name, so the list
 * order follows those two passes.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.PreCompile;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;

namespace ELREVIA.OpcUaSymbolPublishing.Application
{
    internal class SymbolsViewService
    {
        /// <summary>
        /// Singleton; the private constructor keeps other code from creating further instances.
        /// </summary>
        internal static SymbolsViewService Instance { get; } = new SymbolsViewService();

        private SymbolsViewService()
        {
        }

        internal IEnumerable<SymbolDisplayItem> EnrichMappedSymbolsWithMetaDataForView(
            PublishedSymbolRepository symbolRepo,
            IInformationModel informationModel,
            IMetaObject symPubMo)
        {
            // The application guid is needed only for looking up existing variables in the IEC
            // language model.
            IMetaObjectStub appMos = APEnvironment.ObjectMgrUtilities
                .FindOwningObject(
                    symPubMo.ProjectHandle,
                    symPubMo.ObjectGuid,
                    typeof(IApplicationObject));

            List<SymbolDisplayItem> list = new List<SymbolDisplayItem>();
            AddMappedToNewSymbols(symbolRepo, informationModel, symPubMo, list);
            AddMappedToExistingSymbols(symbolRepo, informationModel, appMos.ObjectGuid, list);

            return list;
        }

        private void AddMappedToNewSymbols(
            PublishedSymbolRepository symbolRepo,
            IInformationModel informationModel,
            IMetaObject symPubMo,
            List<SymbolDisplayItem> list)
        {
            // New instances are declared in a generated GVL, so their path needs no IEC lookup,
            // and Error is always false for them.
            foreach (SymbolMappedToNew symbol in symbolRepo.AllMappedToNew())
            {
                SymbolDisplayItem symbolEntry = new SymbolDisplayItem
                {
                    Id = symbol.Id,
                    Name = symbol.Name,
                    UaTypeName = UaTypeNameFor(symbol.OpcUaTypeId(informationModel), informationModel),
                    IecVariablePath = VariablePathFor(symbol, symPubMo),
                    IecTypeName = symbol.IecType ?? string.Empty,
                    MapToExisting = false,
                    Error = false,
                    RenamingAllowed = true
                };

                list.Add(symbolEntry);
            }
        }

        private void AddMappedToExistingSymbols(
            PublishedSymbolRepository symbolRepo,
            IInformationModel informationModel,
            System.Guid gdApp,
            List<SymbolDisplayItem> list)
        {
            // Existing symbols are checked against the application's IEC language model; a type
            // name that cannot be resolved becomes an empty string, and Error is set through
            // ErrorExists.
            foreach (SymbolMappedToExisting symbol in symbolRepo.AllMappedToExisting())
            {
                SymbolDisplayItem symbolEntry = new SymbolDisplayItem
                {
                    Id = symbol.Id,
                    Name = symbol.Name,
                    UaTypeName = UaTypeNameFor(symbol.OpcUaTypeId(informationModel), informationModel),
                    IecVariablePath = VariablePathFor(symbol),
                    IecTypeName = IecTypeNameFor(symbol.IecPrecompileVariableId, gdApp) ?? string.Empty,
                    MapToExisting = true,
                    RenamingAllowed = true,
                    Error = ErrorExists(symbol, gdApp)
                };

                list.Add(symbolEntry);
            }
        }

        private string VariablePathFor(SymbolMappedToNew symbol, IMetaObject symPubMo)
        {
            // For example, a GVL named GVL_Pub and the symbol Motor1 give the path GVL_Pub.Motor1.
            return CreatedInstancesLmContainer.GetGvlName(symPubMo.Name) + "." + symbol.Name;
        }

        private string VariablePathFor(SymbolMappedToExisting symbol)
        {
            // The path is the POU where the variable is declared plus the variable name, for
            // example PLC_PRG.counter.
            return symbol.IecPrecompileVariableId.DeclarationLocation.POUName
                + "." + symbol.IecPrecompileVariableId.Name;
        }

        private string UaTypeNameFor(string uaModelNodeId, IInformationModel uaModel)
        {
            // An unknown node id gives an empty string rather than null.
            return uaModel.NodeForId(uaModelNodeId)?.DisplayName ?? string.Empty;
        }

        private string IecTypeNameFor(IecPrecompileVariableId iecVarId, System.Guid gdApp)
        {
            // When no type is found this returns null, and the caller substitutes an empty string.
            IUserdefType2 iecType = (IUserdefType2)IecLanguageModelService.Instance.IecTypeForVariable(iecVarId, gdApp, out var decl, out var datatype);
            if (iecType == null)
            {
                return null;
            }
            return iecType.NameExpression.ToString();
        }

        private bool ErrorExists(SymbolMappedToExisting symbol, System.Guid gdApp)
        {
            IType iecType = IecLanguageModelService.Instance.IecTypeForVariable(symbol.IecPrecompileVariableId, gdApp, out var decl, out var datatype);
            // An error is reported unless the declaration, the datatype and the type were all
            // resolved.
            if (decl != null && datatype != null && iecType != null) return false;
            return true;
        }
    }
}

/*
 * Test automation entry points that edit the symbol repository of a symbol publishing object
 * directly. Both methods require a meta object that holds an OpcUaSymbolPublishingObject and is
 * already checked out for modification, and both throw ArgumentException otherwise. Nothing here
 * commits the object; the change only lives in the checked-out copy.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;

namespace ELREVIA.OpcUaSymbolPublishing.Application
{
    [TypeGuid("{431D72DF-8189-4146-9AD5-06F34D60E2D9}")]
    public class TestAutomationSupportService : ITestAutomationSupportService
    {
        public void AddMappedToNewInstance(IMetaObject symbolPublishingMo, string instanceName, string pouTypeName)
        {
            if (!(symbolPublishingMo?.Object is OpcUaSymbolPublishingObject symPub))
            {
                throw new ArgumentException("MetaObject passed must be an IOpcUaDataModelObject", nameof(symbolPublishingMo));
            }
            if(!symbolPublishingMo.IsToModify)
            {
                throw new ArgumentException("MetaObject passed must be modifyable", nameof(symbolPublishingMo));
            }

            IMetaObjectStub appMos = APEnvironment.ObjectMgrUtilities
                .FindOwningObject(
                    symbolPublishingMo.ProjectHandle,
                    symbolPublishingMo.ObjectGuid,
                    typeof(IApplicationObject));

            // Searches the application and its libraries for function blocks mapped to the
            // object's information model, then takes the first one whose POU name equals
            // pouTypeName, ignoring case.
            MappedFunctionBlockSearchResult mappedFb = SymbolSearchingService.Instance
                .SearchMappedFunctionBlocksInApplicationAndLibraries(
                    appMos.ObjectGuid,
                    symPub.InformationModelId,
                    string.Empty)
                .FirstOrDefault(fb =>
                    fb.IecPrecompileSignatureId.POUName.Equals(pouTypeName, StringComparison.InvariantCultureIgnoreCase));

            if (mappedFb == null)
            {
                throw new ArgumentException("No IEC type found mapped to an OPC UA Type", nameof(pouTypeName));
            }

            PublishedSymbolRepository symRepo = symPub.SymbolRepository;

            // The service builds the symbol against the repository, and the symbol is then added
            // to it explicitly.
            SymbolMappedToNew symbolMappedToNew = SymbolService.Instance.CreateMappedToNewSymbol(
                instanceName,
                mappedFb,
                symRepo);

            symRepo.Add(symbolMappedToNew);
        }

        public void RemoveInstance(IMetaObject symbolPublishingMo, string instanceName)
        {
            if (!(symbolPublishingMo?.Object is OpcUaSymbolPublishingObject symPub))
            {
                throw new ArgumentException("MetaObject passed must be an IOpcUaDataModelObject", nameof(symbolPublishingMo));
            }
            if (!symbolPublishingMo.IsToModify)
            {
                throw new ArgumentException("MetaObject passed must be modifyable", nameof(symbolPublishingMo));
            }

            PublishedSymbolRepository symRepo = symPub.SymbolRepository;

            // Names are compared exactly and case-sensitively. First throws
            // InvalidOperationException when no symbol has that name, and when several share it
            // only the first is removed.
            PublishedSymbol publishedSymbolToRemove = symRepo.All().First(sym => sym.Name == instanceName);

            symRepo.Remove(publishedSymbolToRemove);
        }
    }
}

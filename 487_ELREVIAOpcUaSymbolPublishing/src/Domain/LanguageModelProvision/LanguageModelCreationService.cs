/*
 * Builds the language models that publish a symbol publishing object into an OPC UA information
 * model. ProvideLateLanguageModel loads the configured information model and creates two language
 * models from the supplied factory, appending them to the caller's list. It then wires a symbol
 * iterator, an IEC variable access model, an information-model decorator and the
 * configured-instance provider together in a fixed order. The service also supplies the base-name
 * and name-based GUID helpers used to derive identifiers from object names, and it is reached only
 * through the static Instance.
 */
using PELTELOR.ElreVia.Core;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using Opc.Ua;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision
{
    class LanguageModelCreationService
    {
        #region singleton
        static readonly Regex _invalidCharPattern = new Regex("[^a-zA-Z0-9_]");

        /// <summary>
        /// Fixed namespace GUID for CreateNameBasedGuid; changing it changes every GUID derived
        /// from a name.
        /// </summary>
        private readonly Guid LanguageModelNamespaceBaseGuid = new Guid("{73F14CAA-1345-4856-9A00-73BBF7E333F5}");

        internal static LanguageModelCreationService Instance { get; } = new LanguageModelCreationService();

        private LanguageModelCreationService() { }
        #endregion

        public void ProvideLateLanguageModel(OpcUaSymbolPublishingObject publishingObject, ILanguageModelBuilder3 lmb,
            IList<ILanguageModel> languageModelList, Func<ILanguageModel> lmFactory)
        {
            //No need to take project meta object into account because objects do not need multi project support.
            //Projects 'should not' have two application objects having same signature and these objects have different project paths in that case.
            int objectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IOpcUaInformationModelIdentification informationModelId = publishingObject.InformationModelId;
            string rootNodeIdentification = publishingObject.RootNodeIdentification;
            PublishedSymbolRepository symbolRepo = publishingObject.SymbolRepository;
            string name = publishingObject.MetaObject.Name;

            // Without a root node identification or a loadable information model, the method
            // returns before creating any language model, and languageModelList stays unchanged.
            if (string.IsNullOrEmpty(rootNodeIdentification))
                return;

            IInformationModel infoModel = TryLoadInformationModel(informationModelId);

            if (infoModel == null)
                return;

            var lm = lmFactory();
            var initLm = lmFactory();

            // Both models are appended before they are filled. lm goes to the variable access
            // creation, and initLm goes to the init and prepare-online-change POU builders.
            languageModelList.Add(lm);
            languageModelList.Add(initLm);

            PublishedSymbolIterator symbolIter = new PublishedSymbolIterator(symbolRepo, name, lm.ApplicationGuid, lmb);
			
            //UniqueLmBaseName uses the whole published object name, as it is all passed on to the build process which uses the application name  
            string uniqueLmBaseName = UniqueLmBaseName(name);
            string lmLibName = APEnvironment.ObjectMgr.GetMetaObjectStub(objectHandle, lm.ApplicationGuid).Name; 
            
            ILmIecVarAccess2 lmIecVarAccess = (ILmIecVarAccess2)IecVarAccessLanguageModelCreationService.Instance
                .CreateIecVarAccessLm(lmLibName, name, uniqueLmBaseName, lm, lmb);
            IEnumerable<string> preInstalledInformationModelUris =
                APEnvironment.InformationModelService.ListOfPreInstalledModelUrisOnDevice(objectHandle, lm.ApplicationGuid);
            LmIecVarAccessInformationModelDecorator infModelLm = new LmIecVarAccessInformationModelDecorator(infoModel,
                lmIecVarAccess, preInstalledInformationModelUris, lmIecVarAccess.Declarations, lmb, 
                publishingObject.InformationModelNamespace, publishingObject.UseUsermanagmentForAccessRights);

            ConfiguredInstancesLmProvider configInstanceProvider = new ConfiguredInstancesLmProvider(symbolIter, 
                infoModel, lmIecVarAccess.TypeDescCollector, lm.ApplicationGuid, GetApplicationNamespaceIndex(infoModel));
            // SetRoot runs first because the node it returns is where the configured instances are
            // attached. The init POU is created after the instances are added and before
            // InitTypesAndNodes.
            BranchTreeNode rootNode = infModelLm.SetRoot(rootNodeIdentification);
            configInstanceProvider.AddInstancesToRoot(rootNode);
            infModelLm.CreateInitPou(initLm);
            infModelLm.InitTypesAndNodes();
            infModelLm.CreatePrepareOnlineChangePou(initLm);
        }

        internal Guid CreateNameBasedGuid(string name)
        {
            // Version 5 UUIDs are deterministic, so the same name always yields the same GUID
            // under the fixed namespace.
            return GuidHelper.CreateNameBasedGuid(LanguageModelNamespaceBaseGuid, name, GuidHelper.UUIDVersion.UUID_VERSION_5);
        }

        static IInformationModel TryLoadInformationModel(IOpcUaInformationModelIdentification opcUaModelId)
        {
            // Any exception from loading is swallowed and reported as null, which makes
            // ProvideLateLanguageModel skip the object.
            try
            {
                return APEnvironment.InformationModelService.LoadForUri(opcUaModelId);
            }
            catch
            {
                return null;
            }
        }

        internal string UniqueLmBaseName(string objectName)
        {
            // Each character outside ASCII letters, digits and underscore becomes an underscore,
            // so "My Obj-1" gives "My_Obj_1__IMLM". Names that differ only in such characters,
            // like "a b" and "a-b", yield the same base name.
            return _invalidCharPattern.Replace(objectName, "_") + "__IMLM";
        }

        ushort GetApplicationNamespaceIndex(IInformationModel informationModel)
        {
            // The index right after the existing entries: with a table of three URIs this returns
            // 3.
            return (ushort)informationModel.NamespaceTable().Count;
        }
    }
}

using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.PreCompile
{
    /// <summary>
    /// Builds the always-linked POU whose declarations and body change whenever the publishing
    /// object changes, so the build reevaluates the OPC UA server.
    /// </summary>
    internal class PrecompileLanguageModelCreator
    {
         //POU with always link pragma is defined, which is containing the reference on all default gvls for all opcua types, that are needed by the opcua namespaces.

        internal PrecompileLanguageModelCreator(OpcUaSymbolPublishingObject publishingObject, ILanguageModelBuilder3 lmb, ILanguageModel lm, Guid gdApplication)
        {
            _lmb = lmb;
            _lm = lm;
            _publishingObject = publishingObject;

            _gdApp = gdApplication; //link need this to test if a iec var is unique over all applications
            
            _lmBaseName = publishingObject.MetaObject.Name;
            _uniqeImplicitLmBaseName = LanguageModelCreationService.Instance.UniqueLmBaseName(publishingObject.MetaObject.Name);
        }

        /// <summary>
        /// Order matters: the signature must exist before the body statements and extra
        /// declarations below are added to _body and _declaration.
        /// </summary>
        internal void ProvidePrecompileLanguageModel()
        {
            SetupSignatureForLm(); //becaus we declare a pou inside the methode, we must create the signatur first and then the body later.

            //The only task of this lm is to enforce on changes in the publishing object reevaluation by the opcuaServer.

            CreateMapToNewInstances();
            TouchMappedToExistingInstancesToForceCompilation();

            CreateFakeLmForDetectingChangesOfRootNode();
            CreateFakeLmForDetectingChangesOfUseraccessManagment();

            CheckAndReportMissingDeviceFeatures();
        }

        private void SetupSignatureForLm()
        {
            // The POU id is derived from the publishing object's guid plus the postfix, so the
            // same object yields the same id on every build.
            Guid guid = CreateParentBasedIdForSign(_publishingObject.MetaObject.ObjectGuid, c_MappedInstancesGvlPostFix);

            string name = _uniqeImplicitLmBaseName + c_MappedInstancesGvlPostFix;
            // The name uses the unique implicit base name, while the GVL of new instances uses the
            // plain object name.
            ILMPOU pou = _lmb.CreatePou(name, guid);
            // Messages raised by this POU, such as the error and warnings below, are reported
            // against the publishing object.
            pou.MessageGuid = _publishingObject.MetaObject.ObjectGuid;

            _lm.AddPou(pou);
            pou.Interface = _lmb.CreateSequenceStatement(null);
            // The link-always attribute keeps the POU in the build even though nothing calls it.
            pou.Interface.AddStatement(_lmb.CreatePragmaAttributeStatement(null, CompileAttributes.ATTRIBUTE_LINK_ALWAYS, string.Empty));

            _declaration = _lmb.CreatePOUDeclarationStatement(null, Operator.POUTYPE_INTERNAL_STATIC, name);
            pou.Interface.AddStatement(_declaration);

            pou.Body = _body = _lmb.CreateSequenceStatement(null);
        }

        private void CreateMapToNewInstances()
        {
            //Each CreatedInstance is mapped by an gvl.

            var gvlSigns = new CreatedInstancesLmContainer(_lmb, _lm, _publishingObject);
            gvlSigns.CreateGlobalVarListAsContainer(_lmBaseName, _gdApp);
        }

        /// <summary>
        /// Each symbol mapped to an existing variable is referenced once in the body, so changes to
        /// that variable or mapping recompile this POU.
        /// </summary>
        private void TouchMappedToExistingInstancesToForceCompilation()
        {
            PublishedSymbolRepository symbolRepository = _publishingObject.SymbolRepository;

            const string addOwnerIdPragma = "warning disable C0139";

            ISequenceStatement body = _body;
            body.AddStatement(_lmb.CreatePragmaStatement2(null, addOwnerIdPragma));

            foreach (SymbolMappedToExisting symbol in symbolRepository.AllMappedToExisting())
            {
                string iecTargetVarPath = IecLanguageModelService.Instance.IecVariablePath(symbol.IecPrecompileVariableId, _gdApp);

                ISequenceStatement2 statement = _lmb.ParseSTSnippet($"{{p {symbol.Id}}}{iecTargetVarPath};");
                body.AddStatement(statement);
            }

            const string removeOwnerIdPragma = "warning enable C0139";
            body.AddStatement(_lmb.CreatePragmaStatement2(null, removeOwnerIdPragma));
        }

        /// <summary>
        /// The root node id becomes an initialised STRING variable, so selecting another node
        /// changes the declaration and forces a rebuild.
        /// </summary>
        private void CreateFakeLmForDetectingChangesOfRootNode()
        {
            //When you change the selected root node in combobox within the publish editor, need an reevaluation of the opcua server structur.
            //Therefore we add an fake instance, that forces this reevaluation.

            if (!string.IsNullOrEmpty(_publishingObject.RootNodeIdentification))
            {
                _declaration.AddVariableDeclaration(VarFlag.NONE, "root__node__id", TypeClass.T_STRING,
                    _lmb.CreateLiteralExpression(null, _publishingObject.RootNodeIdentification));
            }
            else
            {
                _body.AddStatement(_lmb.ParseSTSnippet("{error '" + Strings.Error_NoRootNodeSelected + "'}"));
            }
        }

        /// <summary>
        /// Same technique as for the root node: toggling the access rights flag changes the BOOL
        /// initial value.
        /// </summary>
        private void CreateFakeLmForDetectingChangesOfUseraccessManagment()
        {
            _declaration.AddVariableDeclaration(VarFlag.NONE, "use__usermangment__for__access__rights", TypeClass.T_BOOL,
                _lmb.CreateLiteralExpression(null, _publishingObject.UseUsermanagmentForAccessRights));
        }

        /// <summary>
        /// Missing device features only add warnings; the build still succeeds.
        /// </summary>
        private void CheckAndReportMissingDeviceFeatures()
        {
            if (!TargetSettingsAccessService.Instance.AreBuiltInTypesSupportedByDevice(_publishingObject.MetaObject.ProjectHandle, _publishingObject.MetaObject.ObjectGuid))
            {
                _body.AddStatement(_lmb.ParseSTSnippet("{warning '" + Strings.OpcUaServer_SupportedFeaturesMissing_BuiltInTypes + "'}"));
            }
            
            if (!TargetSettingsAccessService.Instance.IsArrayWithPropertiesSupportedByDevice(_publishingObject.MetaObject.ProjectHandle, _publishingObject.MetaObject.ObjectGuid))
            {
                _body.AddStatement(_lmb.ParseSTSnippet("{warning '" + Strings.OpcUaServer_SupportedFeaturesMissing_ArrayWithProperties + "'}"));
            }
        }

        /// <summary>
        /// Concatenates the guid text and the postfix as input for a name-based guid, so the result
        /// is stable for equal inputs.
        /// </summary>
        private static Guid CreateParentBasedIdForSign(Guid parentGuid, string name)
        {
            string requestedId = parentGuid.ToString() + name;
            return LanguageModelCreationService.Instance.CreateNameBasedGuid(requestedId);
        }

        private readonly ILanguageModelBuilder3 _lmb;
        private readonly ILanguageModel _lm;
        private readonly OpcUaSymbolPublishingObject _publishingObject;
        private readonly Guid _gdApp;
        private readonly string _uniqeImplicitLmBaseName;
        private readonly string _lmBaseName;

        private IPOUDeclarationStatement _declaration;
        private ISequenceStatement _body;

        private const string c_MappedInstancesGvlPostFix = "_MappedInstances";
    }
}

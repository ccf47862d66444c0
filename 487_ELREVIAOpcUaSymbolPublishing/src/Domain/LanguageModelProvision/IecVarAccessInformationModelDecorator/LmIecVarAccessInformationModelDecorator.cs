/*
 * Builds the IEC declarations and init code that publish an OPC UA information model through the
 * IEC variable access layer. The constructor creates a type converter and registers an init code
 * provider on the wrapped variable access object, passing this object in as that provider's
 * statement creator. InitTypesAndNodes initialises the variable access features and then declares,
 * in the global variable list, the namespace table, the fragment pointer table and its count. It
 * also emits init code that fills a metadata structure from these tables. SetRoot declares the
 * entry point array and the root branch node.
 */
namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator
{
    using System.Collections.Generic;
    using System.Linq;
    using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
    using static ELREVIA.OpcUaSymbolPublishing.APEnvironment;
    using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess;
    using ELREVIA.OpcUaInformationModelRepository;
    using Opc.Ua;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    
    /// <summary>
    /// Every init code statement it receives is passed straight on to the wrapped variable access
    /// object, so its own statements and those of the registered provider end up in the same init
    /// code.
    /// </summary>
    internal class LmIecVarAccessInformationModelDecorator : IInitCodeStatementCreator
    {
        private readonly IInformationModel _infoModel;
        private readonly ILmIecVarAccess2 _lmIecVarAccess;
        private readonly bool _useUsermanagmentForAccessRights;

        private readonly ILmIecVarAccessDeclarations _lmGvl;
        private readonly ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision.IOpcUaTypeToIecLmConverter _uaTypeToIecConv;
        private readonly string _appModelNamespace;
        private readonly ILanguageModelBuilder3 _lmb;
        private readonly IEnumerable<string> _preInstalledModels;
        
        /// <summary>
        /// Names of arrays and variables declared in the global variable list; the init code built
        /// in RegisterNodeSetDescription refers to them by these names.
        /// </summary>
        private const string c_EntryPointsVarName = "aryEntryPoints";
        private const string c_ServerNamespaceTableVarName = "aryNamespaceUris";
        private const string c_FragmentsVarName = "aryFragments";
        private const string c_FragmentsNumVarName = "fragmentsNum";

        internal LmIecVarAccessInformationModelDecorator(
            IInformationModel infoModel, ILmIecVarAccess2 lmIecVarAccess, IEnumerable<string> preInstalledModels, 
            ILmIecVarAccessDeclarations lmGvl, ILanguageModelBuilder3 lmb, string appModelNamespace, bool useUsermanagmentForAccessRights)
        {
            _infoModel = infoModel;
            _preInstalledModels = preInstalledModels;
            _lmGvl = lmGvl;
            _appModelNamespace = appModelNamespace;
            _lmb = lmb;
            _lmIecVarAccess = lmIecVarAccess;
            _useUsermanagmentForAccessRights = useUsermanagmentForAccessRights;

            // The converter turns OPC UA strings and node ids into IEC expressions and keeps the
            // literals it creates in a string table built on the same language model builder.
            _uaTypeToIecConv = NodeSetLanguageModelCreationService.CreateOpcUaTypeToIecLmConverter(lmb, infoModel, new StringTable(lmb));

            _lmIecVarAccess.SetAdditionalInitCodeProvider(new InformationModelInitCodeProvider(_lmGvl, lmb, _uaTypeToIecConv, this));
        }

        internal void InitTypesAndNodes()
        {
            // The node set fragment and information model metadata features are always requested;
            // the user management feature is added only when access rights come from user
            // management.
            var features = new List<IecVarAccessFeatureFlag>
            {
                IecVarAccessFeatureFlag.C_StO, IecVarAccessFeatureFlag.NodeSetFragment,
                IecVarAccessFeatureFlag.UaInformationModelMetaData,
            };
            if (_useUsermanagmentForAccessRights)
            {
                features.Add(IecVarAccessFeatureFlag.UaUserManagment);
            }
            
            // The steps run in this order: the variable access types come first, then the
            // namespace and fragment arrays are declared, and the metadata init code that reads
            // those arrays is added last.
            _lmIecVarAccess.InitTypesAndNodes(features);
            LmForServerNamespaceDescriptions();
            LmForNodeSetFragments();
            RegisterNodeSetDescription();
        }


        /// <summary>
        /// Looks up the node with the given id and wraps it in a branch node with metadata, typed
        /// as BaseObjectType and linked to its parent by Organizes. The display name gets an empty
        /// locale.
        /// </summary>
        internal ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes.BranchTreeNode SetRoot(string rootNodeId)
        {
            var root = _infoModel.NodeForId(rootNodeId);
            var rootMetadata = new RootNodeMetadata(rootNodeId)
            {
                BrowseNameFormatted = root.BrowseNameFormatted,
                DisplayNameFormatted = new LocalizedText(string.Empty, root.DisplayName).ToString(),
                TypeDefinitionId = ObjectTypeIds.BaseObjectType.Format(),
                NodeClass = (NodeClass)root.NodeClassNumeric,
                ReferenceIdToParent = ReferenceTypeIds.Organizes.Format()
            };
            var rootNode = new ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes.BranchTreeNode(
                root.DisplayName, null)
            {
                Metadata = rootMetadata,
            };
            
            // Declares the one-element entry point array holding the root node id. The metadata
            // init code reads this array, but it is declared only here.
            LmForEntryPoints(rootNodeId);
            _lmIecVarAccess.SetRoot(rootNode);

            return rootNode;
        }

        /// <summary>
        /// Declares the metadata variable and adds init code that points it at the namespace,
        /// fragment and entry point arrays, at the model namespace string, and finally binds the
        /// variable access instance's _OpcUaMetaData reference to it.
        /// </summary>
        private void RegisterNodeSetDescription()
        {
            var variableName = "_informationModelMetaData";
            _lmGvl.AddVariable(variableName, "IecVarAccessLibrary.IecVarAccessUaInformationModelMetaData");

            var nodeIdVarName = _lmGvl.Name + "." + _lmGvl.IecVarAccessInstanceName;
            var metaDataVarName = _lmGvl.Name + "." + variableName;

            // Element counts come from dividing array size by element size. For example, three
            // namespace strings give SIZEOF of three OpcUa_String values divided by one, which is
            // 3. The fragment count is instead taken from the separately declared fragmentsNum
            // variable.
            var namespaceTableVarInit = $@"
                    {metaDataVarName}.namespaces := ADR({_lmGvl.Name}.{c_ServerNamespaceTableVarName});
                    {metaDataVarName}.numNamespaces := SIZEOF({_lmGvl.Name}.{c_ServerNamespaceTableVarName}) / SIZEOF(OpcUa_String);";

            var fragmentTableVarInit = $@"
                    {metaDataVarName}.fragments := ADR({_lmGvl.Name}.{c_FragmentsVarName});
                    {metaDataVarName}.numFragments := {_lmGvl.Name}.{c_FragmentsNumVarName};";

            var entryPointsVarInit = $@"
					{metaDataVarName}.entryPoints := ADR({_lmGvl.Name}.{c_EntryPointsVarName});
					{metaDataVarName}.numEntryPoints := SIZEOF({_lmGvl.Name}.{c_EntryPointsVarName}) / SIZEOF(OpcUa_NodeId);";

            // UA model namespace
            var modelNamespaceVarInit = $@"
                {metaDataVarName}.modelNamespace.strContent := ADR('{_appModelNamespace}');
                {metaDataVarName}.modelNamespace.uLength := {_appModelNamespace.Length};";

            AddInitCodeStatement(namespaceTableVarInit + fragmentTableVarInit + entryPointsVarInit);
            AddInitCodeStatement(modelNamespaceVarInit);
            AddInitCodeStatement($@"{nodeIdVarName}._OpcUaMetaData REF= {metaDataVarName};");
        }
		
        /// <summary>
        /// Declares the namespace table in the order of the namespace index keys and appends the
        /// application model namespace. A table with indexes 0 and 1 gives three entries, with the
        /// application namespace at index 2.
        /// </summary>
        private void LmForServerNamespaceDescriptions()
        {
            IDictionary<ushort, string> namespaces = _infoModel.NamespaceTable();
            var entries = new List<IExpression>(namespaces.Count);
			
            entries.AddRange(namespaces.OrderBy(pair => pair.Key)
                .Select(namespaceEntry => _uaTypeToIecConv.ForOpcUaString(namespaceEntry.Value)));

            entries.Add(_uaTypeToIecConv.ForOpcUaString(_appModelNamespace));
            
            _lmGvl.AddArrayTypeVariableWithInitialValues(c_ServerNamespaceTableVarName, "OpcUa_String", entries);
        }
        
        private void LmForEntryPoints(string rootNodeId)
        {
            var entries = new List<IExpression>
            {
                _uaTypeToIecConv.ForNodeId(rootNodeId)
            };
            
            _lmGvl.AddArrayTypeVariableWithInitialValues(c_EntryPointsVarName, "OpcUa_NodeId", entries);
        }

        /// <summary>
        /// Collects the address of each referenced model's fragment description variable, in the
        /// order the service returns them (deepest first), and skips models whose URI is in the
        /// pre-installed list.
        /// </summary>
        private void LmForNodeSetFragments()
        {
            var entries = new List<IExpression>();
            var fragments = from id in APEnvironment.InformationModelService.ReferencedModelsSortedByDepthDesc(_infoModel.Id)
                where !_preInstalledModels.Contains(id.ModelUri)
                select id;
            
            foreach (var id in fragments)
            {
                var lmInfo = NodeSetLanguageModelCreationService.GetLanguageModelInformation(id);
                entries.Add(_lmb.ParseExpression("ADR(" + lmInfo.GvlName + "." + lmInfo.FragmentDescriptionVarName + ")"));
            }
            
            _lmGvl.AddArrayTypeVariableWithInitialValues(c_FragmentsVarName, "POINTER TO IecVarAccessOpcUaMetaData_Interfaces.VarAccUaNamespaceFragment", entries);
            // The count is written as a literal equal to the number of collected entries, and it
            // can be 0 when every referenced model is pre-installed.
            _lmGvl.AddVariableWithInitialValue(c_FragmentsNumVarName, "UDINT", _lmb.CreateLiteralExpression(null, entries.Count));
        }
        
        public void AddInitCodeStatement(IStatement stmt)
        {
            _lmIecVarAccess.AddInitCodeStatement(stmt);
        }

        public void AddInitCodeStatement(string stSnippet)
        {
            _lmIecVarAccess.AddInitCodeStatement(stSnippet);
        }

        internal void CreateInitPou(ILanguageModel lm)
        {
            _lmIecVarAccess.CreateInitPou(lm);
        }

        internal void CreatePrepareOnlineChangePou(ILanguageModel lm)
        {
            _lmIecVarAccess.CreatePrepareOnlineChangePou(lm);
        }
    }
}

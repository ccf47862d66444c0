/*
 * Declares what the web UI can ask of an information model and change in it: reading tree nodes,
 * settings and base models, building add and edit form data, posting forms back, and handling
 * references, method arguments, event type notifiers and cut, copy and paste. Reads return
 * view-model objects or arrays. Most commands return a string, and many sit next to an event
 * carrying NodeChangedEventArgs, OperationResultEventArgs or BaseModelOperationEventArgs. Form
 * flows come in pairs: a Get method builds form data for a node id, and the matching Post method
 * sends the chosen values back. Nodes are always identified by string ids.
 */
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services
{
    public interface IInformationModelQueries
    {


        /// <summary>
        /// GetRootNode needs no id; any other node is fetched by its string id, or several at once
        /// through GetMultipleNodeById.
        /// </summary>
        InformationModelNodeInfo GetRootNode();
        InformationModelNodeInfo GetSpecificNode(string nodeId);
        InformationModelNodeInfo[] GetMultipleNodeById(string[] nodeIds);

        //Begin footer information model settings
        InformationModelSettingsInfo GetInformationModelSettingsData();

        /// <summary>
        /// Takes the whole settings object, of the same type GetInformationModelSettingsData
        /// returns, and answers with a string rather than a typed result.
        /// </summary>
        string UpdateInformationModelSettingsData(InformationModelSettingsInfo dataObject);
        event EventHandler<OperationResultEventArgs> onInfoModelSettingsChanged;
        //End footer information model settings

        //Start BaseModel Related
        string PerformLoadingBaseModelFromController(string[] selectedModelIds);
        /// <summary>
        /// Unlike the controller variant above, which takes the selected model ids, loading from
        /// files takes no arguments.
        /// </summary>
        string PerformLoadingBaseModelFromFiles();

        string DeleteSelectedModel(string selectedModelId);

        string UpdateBaseModelVersionFromFile(string selectedModelId);
        /// <summary>
        /// ModelStateUpdated and ModelVersionUpdated share BaseModelOperationEventArgs, so a
        /// subscriber tells them apart by the event it subscribed to.
        /// </summary>
        event EventHandler<BaseModelOperationEventArgs> ModelStateUpdated;

        BaseModelData[] GetBaseModelsData();

        BaseModelReferenceTree GetBaseModelReferenceTree(string selectedModelId);

        string PerformModelVersionUpdateOperation(string selectedModelId);
        event EventHandler<BaseModelOperationEventArgs> ModelVersionUpdated;

        /// <summary>
        /// One bool argument, so the same call switches the choice on or off.
        /// </summary>
        string UseUpdatedBaseModelData(bool trueOrFalse);

       

        string CheckBuiltInModel(string modelId);

        string UncheckBuiltInModel(string modelId);
        //Start End BaseModel


        //Import-Export-InfoTools
        string PerformImportInformationModelOperation();
        string PerformExportInformationModelOperation();

        /// <summary>
        /// Import and export each have their own completion event, both carrying
        /// OperationResultEventArgs.
        /// </summary>
        event EventHandler<OperationResultEventArgs> ImportInformationModelOperationCompleted;
        event EventHandler<OperationResultEventArgs> ExportInformationModelOperationCompleted;
        //!Import-Export-InfoTools

        //Bottom part
        NodeNamespace[] GetNamespaces();
        NodeAttribute[] GetNodeAttributes(string nodeId);
        NodeReference[] GetNodeReferences(string nodeId);
        /// <summary>
        /// Needs the parent node id as well as the reference id, and returns the same
        /// NodeReference[] type as GetNodeReferences rather than a status string.
        /// </summary>
        NodeReference[] DeleteSelectedNodeReferences(string parentNodeId, string referenceId);
        event EventHandler<NodeChangedEventArgs> onReferenceDeleted;

        ////Bottom part

        //list of options available for node types
        string[] GetInfoTreeContextMenuApplicableOptions(string selectedNodeId);

        ////add form


        //Ops

        Models.AddInstanceFormData GetDefaultAddInstanceFormDataByNodeId(string selectedNodeId);
        Models.DisplayNode GetSelectedDatatypeNodeByTypeDefinitionNode(string typeDefinitionNodeId);
        ValueFieldMetadata GetValueFieldsForDatatype(string datatypeNodeId);
        Models.OptionalComponentNode[] GetOptionalComponentNodesByTypeDefinitionNodeId(string typeDefinitionNodeId);
        Models.OptionalComponentNode[] GetEditOptionalComponentNodes(string selectedNodeId);
        /// <summary>
        /// Takes the same type definition id as GetOptionalComponentNodesByTypeDefinitionNodeId, so
        /// a caller can test it before asking for the list.
        /// </summary>
        bool IsOptionalComponentsSelectionPossible(string typeDefinitionNodeId);

        /// <summary>
        /// Takes a parent node id and a node class, while GetAvailableParentReferenceTreeData below
        /// takes only the node class.
        /// </summary>
        Models.TypeDefinitionTree GetAvailableNodeTypeDefinitionNodeTreeData(string parentNodeId, Models.NodeClassType nodeClassType);
        MultiTree GetAvailableParentReferenceTreeData(Models.NodeClassType nodeClassType);
        DatatypeTree GetDatatypeTreeData(string typeDefinitionNodeId);

        //ops post
        string PostObjectTypeNodeData(ObjectTypeSelectedFormData formData);
        /// <summary>
        /// There is one Post method for each node class form, and each takes only the form data.
        /// </summary>
        string PostVariableTypeNodeData(VariableTypeSelectedFormData formData);
        string PostMethodTypeNodeData(MethodTypeSelectedFormData formData);
        event EventHandler<NodeChangedEventArgs> onInstanceAdded;


        //////Method-Argument
        string AddMethodInputArgument(string selectedMethodNodeId);
        string AddMethodOutputArgument(string selectedMethodNodeId);

        //add form
        MethodArgumentTypeFormData GetDefaultAddArgumentFormDataById(string selectedNodeId);
        DatatypeTree GetArgumentDatatypeTreeData();
        //post
        string PostMethodTypeArgumentFormData(string parentNodeId, MethodArgumentTypeSelectedFormData formData);
        /// <summary>
        /// Three argument events are declared, all with NodeChangedEventArgs: methodArgumentAdded,
        /// methodArgumentsDeleted and argumentAdded.
        /// </summary>
        event EventHandler<NodeChangedEventArgs> methodArgumentAdded;

        event EventHandler<NodeChangedEventArgs> methodArgumentsDeleted;

        event EventHandler<NodeChangedEventArgs> argumentAdded;
        //////Method-Argument


        //////////edit

        Models.AddInstanceFormData GetEditNodeFormData(string selectedNodeId);

        //post
        string PostObjectTypeEditNodeFormData(string selectedNodeId, ObjectTypeSelectedFormData formData);
        /// <summary>
        /// Edit posts take the selected node id in addition to the form data, which the add posts
        /// do not.
        /// </summary>
        string PostVariableTypeEditNodeFormData(string selectedNodeId, VariableTypeSelectedFormData formData);
        string PostMethodTypeEditNodeFormData(string selectedNodeId, MethodTypeSelectedFormData formData);
        event EventHandler<NodeChangedEventArgs> onInstanceEdited;

        event EventHandler<NodeChangedEventArgs> argumentEdited;

        ////////Method-Argument
        MethodArgumentTypeFormData GetSpecificArgumentFormData(string selectedNodeId);

        string PostMethodTypeEditArgumentFormData(string selectedNodeId, MethodArgumentTypeSelectedFormData formData);

        ////////!Method-Argument
        //////////!edit

        //////delete

        bool IsConfirmationOnDeleteNeeded(string selectedNodeId);

        /// <summary>
        /// Returns nothing. IsConfirmationOnDeleteNeeded asks about the same node id.
        /// </summary>
        void DeleteInformationNode(string selectedNodeId);
        event EventHandler<NodeChangedEventArgs> onInstanceDeleted;

        ////Method-Argument
        event EventHandler<NodeChangedEventArgs> argumentDeleted;
        string DeleteMethodArguments(string selectedId);
        string DeleteMethodTypeArgumentNode(string selectedNodeId);
        ////!Method-Argument
        //////!delete

        /////CutCopyPaste

        void PerformInfoModelCutOperation(string selectedNodeId);

        /// <summary>
        /// Cut, copy and paste each take only a node id and return nothing, so the implementation
        /// must keep whatever was cut or copied between calls.
        /// </summary>
        void PerformInfoModelCopyOperation(string selectedNodeId);

        void PerformInfoModelPasteOperation(string selectedNodeId);
        //////!CutCopyPaste

        /////Reference
        MultiTree GetReferenceTypeTreeData();
        MultiTree GetTargetTreeData();
        /// <summary>
        /// Returns nothing, unlike the string-returning Post methods above.
        /// </summary>
        void PostAddReferenceNodeData(SubmittableAddReferenceFormData formData);
        event EventHandler<NodeChangedEventArgs> onReferenceAdded;
        /////!Reference

        ///Event Type Notifiers

        //add
        EventTypeNotifierFormData GetDefaultEventTypeNotifierFormDataById(string selectedNodeId);
        /// <summary>
        /// Adding is keyed by the information model node id, while editing is keyed by the event
        /// notifier id.
        /// </summary>
        string PostEventTypeNotifierFormData(string informationModelNodeId, EventTypeNotifierSelectedFormData formData);

        Models.TypeDefinitionTree GetEventTypeNotifierTypeDefinitionNodeTreeData(string parentNodeId);

        event EventHandler<NodeChangedEventArgs> EventTypeNotifierAdded;

        //delete
        event EventHandler<NodeChangedEventArgs> EventTypeNotifierRemoved;
        string DeleteEventTypeNotifier(string selectedId);

        //edit
        EventTypeNotifierFormData GetEditEventTypeNotifierFormData(string eventNotifierId);

        //post edit
        string PostEditEventTypeNotifierFormData(string eventNotifierId, EventTypeNotifierSelectedFormData formData);
        event EventHandler<NodeChangedEventArgs> EventTypeNotifierEdited;


    }
}

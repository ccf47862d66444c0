/*
 * Serves the information-model back end's base-model dialogs and several node edits. A base-model
 * dependency tree is built from `_tempListForBaseModelSelectDialog`. When a new external base
 * model is inserted, its missing required models are found in the same folder and resolved
 * recursively. The class also edits event-notifier GeneratesEvent extensions and handles
 * cut/copy/paste. Model changes run on the thread pool while holding
 * `GlobalChangeModelActionsLockObject`, and they are bracketed by `BeginBackendTransaction` and
 * `EndBackendTransaction`. Results are reported through events whose Id matches the id returned to
 * the caller, and `OnInformationModelChanged` is called only on success.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Additional;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.ExtensionObjects;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.Additional;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.InputModels;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaModel.Mapping.Contracts.Project;
#endregion

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal partial class InformationModelQueries : IInformationModelQueries
    {
        #region Private Static Fields
        /// <summary>
        /// Returns true when some other entry lists uri among its RequiredModels and that entry is
        /// in use, meaning its Using is not NotUsed. For example, if A requires B, the call for B
        /// is true while A is AsRequiredModel and false once A is NotUsed. An empty list gives
        /// false.
        /// </summary>
        private static bool IsBaseModelUsedInOtherBaseModel(string uri, List<BaseModelChangeEntry> baseModels)
        {
            foreach (BaseModelChangeEntry baseModelChangeEntry in baseModels)
            {
                // Entries whose own ModelUri equals uri are skipped, so a model never counts as
                // using itself.
                if (uri == baseModelChangeEntry.BaseModelData.ModelUri)
                    continue;
                // ReSharper disable once LoopCanBeConvertedToQuery
                foreach (BaseModelDataWithDependencies.UriVersion uriVersion in baseModelChangeEntry.RequiredModels)
                    if (uriVersion.Uri == uri && baseModelChangeEntry.BaseModelData.Using !=
                            WebUI.Contracts.ViewDataModel.BaseModelData.UsingSource.NotUsed)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the first controller entry with the same ModelUri, so with duplicates the first
        /// one wins. When nothing matches, it returns false and the out value is null.
        /// </summary>
        private static bool FindControllerBaseModelData(IEnumerable<WebUI.Contracts.ViewDataModel.BaseModelData> availableBaseModelsFromController, string uri, out WebUI.Contracts.ViewDataModel.BaseModelData controllerBaseModel)
        {
            controllerBaseModel = availableBaseModelsFromController.FirstOrDefault(baseModelData => baseModelData.ModelUri == uri);
            return controllerBaseModel != null;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Looks up the dialog entry for selectedModelId under the global lock and returns a tree
        /// of its required models. It returns null when no entry matches, when the entry has no
        /// required models, or when any exception occurs.
        /// </summary>
        public BaseModelReferenceTree GetBaseModelReferenceTree(string selectedModelId)
        {
            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    foreach (BaseModelChangeEntry baseModelChangeEntry in _tempListForBaseModelSelectDialog)
                    {
                        if (baseModelChangeEntry.BaseModelData.ModelUri != selectedModelId)
                            continue;
                        
                        if (baseModelChangeEntry.BaseModelData == null || baseModelChangeEntry.RequiredModels == null ||
                            baseModelChangeEntry.RequiredModels.Length == 0)
                            break;

                        // The recursive builder takes the same lock again while this lock is held,
                        // which works because C# lock (Monitor) is reentrant on the same thread.
                        return new BaseModelReferenceTree
                            {Nodes = GetReferenceModelsRecursive(baseModelChangeEntry.RequiredModels)};
                    }
                }
            }
            catch 
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Builds one node per UriVersion and sets both ModelId and ModelUri to the uri. Children
        /// come from the dialog entry with that uri, recursing into its RequiredModels. If A
        /// requires B and C, and B requires C, the result is B{C{}} and C{}, so a shared dependency
        /// appears once per path. A null input or an unmatched uri yields an empty array.
        /// </summary>
        private BaseModelReferenceTreeNode[] GetReferenceModelsRecursive(BaseModelDataWithDependencies.UriVersion[] modelInfos)
        {
            var result = new List<BaseModelReferenceTreeNode>();
            if (modelInfos != null)
            {
                foreach (BaseModelDataWithDependencies.UriVersion uriVersion in modelInfos)
                {
                    BaseModelChangeEntry changeEntry = null;
                    // The lock covers only this lookup, so the recursion below runs without
                    // holding it, unless the caller already holds it.
                    lock (GlobalChangeModelActionsLockObject)
                    {
                        foreach (BaseModelChangeEntry baseModelChangeEntry in _tempListForBaseModelSelectDialog)
                        {
                            if (baseModelChangeEntry.BaseModelData.ModelUri != uriVersion.Uri)
                                continue;
                            changeEntry = baseModelChangeEntry;
                            break;
                        }
                    }
                    var treeNode = new BaseModelReferenceTreeNode
                    {
                        ModelId = uriVersion.Uri,
                        ModelUri = uriVersion.Uri,
                        Version = uriVersion.Version,
                        Children = GetReferenceModelsRecursive(changeEntry?.RequiredModels)
                    };
                    result.Add(treeNode);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Recursive: Add all base models which are required from inserted new external base model (stored in newBaseModelList) and the new base model (parameter newBaseModelList)
        /// </summary>
        private void AddAllRequiredBaseModelsWhenInsertingNewExternalBaseModel(List<BaseModelChangeEntry> baseModelChangeList, List<BaseModelChangeEntry> newBaseModelList, List<string> errorMessages, BaseModelChangeEntry newBaseModel)
        {
            // For each required model, this first checks the existing change list and the new
            // list. If neither has it, a matching XML file is searched for in the folder of the
            // new model's file, and the match is processed recursively. The new model is appended
            // only after its requirements, so newBaseModelList ends in dependency order. Because
            // that list is checked on every step, a model already added is not searched again. If
            // the file does not exist, missing requirements are skipped without an error.
            var fileInfo = new FileInfo(newBaseModel.FullFileNameForNewSelectedExternalFileBaseModels);
            foreach (var requiredBaseModel in newBaseModel.RequiredModels)
            {
                // An entry is returned even when its version is too low. In that case only the
                // error text is set, and the entry is not marked as required.
                var newBaseModelEntry = ExistNewExternalBaseModel(baseModelChangeList, newBaseModelList, requiredBaseModel, out var errorWrongVersionText);
                if (newBaseModelEntry != null)
                {
                    if (errorWrongVersionText != null)
                        errorMessages.Add(errorWrongVersionText);
                    else
                    {
                        newBaseModelEntry.IsUseAsRequiredModel = true; // always true since is is a required model!
                        newBaseModelEntry.BaseModelData.Using = WebUI.Contracts.ViewDataModel.BaseModelData.UsingSource.AsRequiredModel; // always true since is is a required model!
                    }
                }
                else
                {
                    if (fileInfo.Exists)
                    {
                        BaseModelChangeEntry innerEntry = null;
                        if (fileInfo.DirectoryName != null)
                        {
                            // Only the top folder is scanned. GetFiles does not sort its results,
                            // so when several files match, which one is taken depends on the file
                            // system.
                            var xmlFiles = Directory.GetFiles(fileInfo.DirectoryName, "*.xml");
                            foreach (var xmlFile in xmlFiles)
                            {
                                // Try to find an external base model xml file in the same directory (filename does not matter!!)
                                var externalBaseModel = Helper.GetBaseModelData(xmlFile);
                                // Files for which Helper.GetBaseModelData returns null are
                                // ignored.
                                if (externalBaseModel == null)
                                    continue;
                                // Comparisons use System.Version, so a version string that cannot
                                // be parsed throws. A required "1.2" against a file "1.10" is
                                // accepted, since minor 2 is not greater than 10. A file "1.1" is
                                // skipped.
                                if (externalBaseModel.ModelUri != requiredBaseModel.Uri)
                                    continue;
                                // Is in the same base mode directory another base model xml file with the same model uri as required an higher to newer version number?
                                if (new Version(requiredBaseModel.Version) > new Version(externalBaseModel.Version))
                                    continue;
                                // Marks the found model as coming from an external file and as
                                // used only because it is required, so
                                // IsBaseModelUsedInOtherBaseModel treats it as in use.
                                externalBaseModel.SourceBaseModel = WebUI.Contracts.ViewDataModel.BaseModelData.SourceBaseModelNodeSet.ExternalFile;
                                externalBaseModel.Using = WebUI.Contracts.ViewDataModel.BaseModelData.UsingSource.AsRequiredModel; // required base model -> always true
                                innerEntry = new BaseModelChangeEntry
                                {
                                    BaseModelData = externalBaseModel,
                                    RequiredModels = externalBaseModel.RequiredModels,
                                    FullFileNameForNewSelectedExternalFileBaseModels = xmlFile,
                                    IsUseAsRequiredModel = true
                                };
                                // The first matching file ends the search.
                                break;
                            }
                            // If required base model was found:
                            // AddAllRequiredBaseModelsWhenInsertingNewExternalBaseModel is called to copy all required base models 
                            //into [ref List<BaseModelChangeEntry> newBaseModelList]
                            // else:
                            // error message
                            if (innerEntry != null)
                                AddAllRequiredBaseModelsWhenInsertingNewExternalBaseModel(baseModelChangeList, newBaseModelList, errorMessages, innerEntry);
                            else
                                errorMessages.Add(string.Format(Resource.BaseModelNotAvaiable, requiredBaseModel.Uri,
                                    requiredBaseModel.Version, fileInfo.DirectoryName));
                        }
                    }
                }
            }

            // All required external base models found and added to newBaseModelList
            newBaseModelList.Add(newBaseModel);
        }

        /// <summary>
        /// Searches the existing change list first and then the new list, and returns the first
        /// entry with the same uri whatever its version. If the required version is higher, for
        /// example 1.05 against a present 1.04, it also fills errorWrongVersionText with the uri,
        /// the required version and the available version. It returns null when no entry matches.
        /// </summary>
        private static BaseModelChangeEntry ExistNewExternalBaseModel(IReadOnlyCollection<BaseModelChangeEntry> baseModelChangeList, IEnumerable<BaseModelChangeEntry> newBaseModelList, BaseModelDataWithDependencies.UriVersion baseMode, out string errorWrongVersionText)
        {
            errorWrongVersionText = null;
            var combinedList = new List<BaseModelChangeEntry>();
            combinedList.AddRange(baseModelChangeList);
            combinedList.AddRange(newBaseModelList);
            foreach (BaseModelChangeEntry baseModelChangeEntry in combinedList)
            {
                if (baseMode.Uri != baseModelChangeEntry.BaseModelData.ModelUri)
                    continue;
                if (new Version(baseMode.Version) > new Version(baseModelChangeEntry.BaseModelData.Version))
                {
                    errorWrongVersionText = string.Format(Resource.BaseModelWrongVersion, baseMode.Uri, baseMode.Version,
                        baseModelChangeEntry.BaseModelData.Version);
                }

                return baseModelChangeEntry;
            }
            return null;
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Expression-bodied, so the repository is read again on every access and always reflects
        /// the repository's current project.
        /// </summary>
        private InformationModelProject CurrentInformationModelProject => _repository.InformationModelProject;

        private MappingModelProject CurrentMappingModelProject => _repository.MappingModelProject;

        private IDataSourceProject CurrentDataSourceProject => _repository.DataSourceProject;

        private BackEndQueries CurrentBackEndQueries { get; }

        private HostQueries CurrentHostQueries => CurrentBackEndQueries.HostQueries;

        /// <summary>
        /// Casts the handler to the concrete MessageHandler, so an object of any other type here
        /// throws InvalidCastException.
        /// </summary>
        private MessageHandler CurrentMessageHandler => (MessageHandler) CurrentBackEndQueries.MessageHandler;

        /// <summary>
        /// Uses the lock object owned by BackEndQueries, so model-changing actions here serialize
        /// with every other user of that object.
        /// </summary>
        private object GlobalChangeModelActionsLockObject => CurrentBackEndQueries.GlobalChangeModelActionsLockObject;

        #endregion

        #region Private fields

        /// <summary>
        /// Entries shown in the base-model select dialog. The tree and reference lookups in this
        /// file read them only under GlobalChangeModelActionsLockObject.
        /// </summary>
        private readonly List<BaseModelChangeEntry> _tempListForBaseModelSelectDialog = new List<BaseModelChangeEntry>();
        /// <summary>
        /// Holds the last event type chosen in the edit dialog and starts as BaseEventType.
        /// GetDefaultEventTypeNotifierFormDataById offers it as the default.
        /// </summary>
        private NodeId _oldEventTypeNotifierSelection = BaseNodesetInfo.EventTypes.BaseEventType;
        #endregion

        #region Constructors
        internal InformationModelQueries(IRepository repository, BackEndQueries backEndQueries)
        {
            _repository = repository;
            CurrentBackEndQueries = backEndQueries;
            Operations = new InformationModelOperations();
        }
        #endregion

        #region private helper methods
        /// <summary>
        /// Treats value as a bit set in which a field with ValueField n stands for bit 1&lt;&lt;n.
        /// With fields X at 0 and Y at 2, a value of 5 returns both names. If the node is not a
        /// UaDataTypeModel, the result is an empty array.
        /// </summary>
        private string[] GetFieldNames(uint value, NodeId dataTypeNodeId)
        {
            var names = new List<string>();
            if (!(CurrentInformationModelProject.GetUaNodeModel(dataTypeNodeId) is UaDataTypeModel enumDefinition))
                return names.ToArray();
            foreach (UaDataTypeFieldModel dataTypeField in enumDefinition.Definition.Fields)
            {
                var mask = 1 << dataTypeField.ValueField;
                if ((value & mask) == mask)
                    names.Add(dataTypeField.Name);
            }

            return names.ToArray();
        }

        /// <summary>
        /// Returns the index of the first namespace whose Uri matches exactly, or -1.
        /// </summary>
        private int GetNamespaceIndex(string selectedNamespace)
        {
            foreach (UaNamespaceModel namespaceModel in CurrentInformationModelProject.Model.Namespaces)
                if (namespaceModel.Uri == selectedNamespace)
                    return namespaceModel.Index;
            return -1;// Namespace not found
        }

        /// <summary>
        /// Joins the names of the set bits with " ,". For fields X at bit 0 and Y at bit 1, an
        /// accessLevel of 3 gives "X ,Y". An empty string means no listed bit is set.
        /// </summary>
        private string GetAccessLevelName(int accessLevel)
        {
            var result = "";
            foreach (var dataTypeField in GetAccessLevelList())
            {
                if ((accessLevel & (1 << dataTypeField.ValueField)) != 0)
                    result = string.IsNullOrEmpty(result) ? dataTypeField.Name : result + " ," + dataTypeField.Name;
            }

            return result;
        }

        /// <summary>
        /// Works the same way as GetAccessLevelName, but over the event-notifier field list.
        /// </summary>
        private string GetEventNotifierName(int eventNotifierValue)
        {
            var result = "";
            foreach (var dataTypeField in GetEventNotifierList())
            {
                if ((eventNotifierValue & (1 << dataTypeField.ValueField)) != 0)
                    result = string.IsNullOrEmpty(result) ? dataTypeField.Name : result + " ," + dataTypeField.Name;
            }
            return result;
        }

        /// <summary>
        /// A parent is the target of an inverse reference whose type is HierarchicalReferences or
        /// one of its subtypes. The subtype set is rebuilt on every call.
        /// </summary>
        private List<NodeId> GetAllParents(UaNodeModel uaNodeModel)
        {
            var result = new List<NodeId>();
            var allParents = GetNodeIdsForHierarchicalReferences();
            foreach (var uaReferenceModel in uaNodeModel.References)
            {
                if (uaReferenceModel.IsForward || !allParents.ContainsKey(uaReferenceModel.ReferenceType))
                    continue;
                result.Add(uaReferenceModel.Value);
            }
            return result;
        }

        /// <summary>
        /// Collects the HierarchicalReferences type node and all of its descendants, keyed by node
        /// id.
        /// </summary>
        private Dictionary<NodeId, UaNodeModel> GetNodeIdsForHierarchicalReferences()
        {
            var result = new Dictionary<NodeId, UaNodeModel>();
            var hierarchicalReferences =
                CurrentInformationModelProject.GetUaNodeModel(BaseNodesetInfo.ReferenceTypes
                    .HierarchicalReferences);
            GetNodeIdsForHierarchicalReferencesRecursive(result, hierarchicalReferences);
            return result;
        }

        private void GetNodeIdsForHierarchicalReferencesRecursive(Dictionary<NodeId, UaNodeModel> list, UaNodeModel uaNodeModel)
        {
            // Dictionary.Add throws on a repeated key, so this relies on each node id appearing
            // only once in the subtree.
            list.Add(uaNodeModel.NodeId, uaNodeModel);
            if (!uaNodeModel.HasChild)
                return;
            foreach (var childNode in uaNodeModel.ChildNodes)
                GetNodeIdsForHierarchicalReferencesRecursive(list, childNode);
        }
        #endregion

        #region EventTypeNotifier Handling
        /// <summary>
        /// Fills the form from the notifier's GeneratesEvent entry and the event type's display
        /// name. If no such event type is found, the form is returned empty.
        /// </summary>
        public EventTypeNotifierFormData GetEditEventTypeNotifierFormData(string eventNotifierId)
        {
            var result = new EventTypeNotifierFormData();
            if (InformationModelHelper.TryGetEventParentEventType(CurrentInformationModelProject, eventNotifierId,
                out _, out var uaNodeModel, out var generatesEvent))
            {
                result.SelectedTypeDefinitionNodeId = generatesEvent.NodeId;
                result.SelectedTypeDefinitionNodeName = uaNodeModel.DisplayName.Current;
            }

            return result;
        }

        /// <summary>
        /// Returns at once. The id matches the Id of the NodeChangedEventArgs later raised by
        /// EventTypeNotifierEdited, so the caller can pair the two.
        /// </summary>
        public string PostEditEventTypeNotifierFormData(string informationModelNodeId, EventTypeNotifierSelectedFormData formData)
        {
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(delegate { PostEditEventTypeNotifierFormDataCallback(returnId, informationModelNodeId, formData); });
            return returnId;
        }

        private void PostEditEventTypeNotifierFormDataCallback(string returnId, string informationModelNodeId, EventTypeNotifierSelectedFormData formData)
        {
            var result = new NodeChangedEventArgs {Id = returnId, IsOperationSuccessful = false};
            try
            {
                // The selection is remembered before the lock is taken, so it becomes the next
                // default even if the edit later fails. A parse error goes to the catch.
                _oldEventTypeNotifierSelection = NodeId.Parse(formData.SelectedTypeDefinitionNodeId);
                lock (GlobalChangeModelActionsLockObject)
                {
                    CurrentHostQueries.BeginBackendTransaction(out var needEnd);
                    // Without a started transaction nothing is changed, and the finally block
                    // still reports failure.
                    if (!needEnd)
                        return;
                    if (!(CurrentInformationModelProject.
                            GetUaNodeModel(NodeId.Parse(informationModelNodeId)) is UaObjectModel eventTypeNotifier))
                        return;
                    var parentModel = CurrentInformationModelProject.GetUaNodeModel(eventTypeNotifier.ParentId);
                    var parentNodeInstance =
                        CurrentInformationModelProject.GetNodeInstanceFromNode(eventTypeNotifier, parentModel,
                            parentModel.NodeId);
                    var fieldValue = InformationModelHelper.GetFieldValue(CurrentInformationModelProject,
                        new List<string> {"SubscribeToEvents"}, StandardNodeIds.EventNotifierType);
                    // The OR sets the SubscribeToEvents bit and keeps any bits already set in
                    // EventNotifier.
                    parentNodeInstance.EventNotifier |= (byte)fieldValue;
                    // Works on a copy, so the instance's array stays unchanged until it is
                    // reassigned below.
                    var extensions = parentNodeInstance.Extensions == null
                        ? new List<XmlElement>()
                        : new List<XmlElement>(parentNodeInstance.Extensions);
                    // A GeneratesEvent with the same node id is removed and the new one is
                    // inserted at the counted index. This replaces the selection instead of
                    // duplicating it. With no match, the index equals the number of GeneratesEvent
                    // entries scanned.
                    var indexOfGeneratesEvent = 0;
                    foreach (var generatesEvent in InformationModelHelper.GetGeneratesEvents(extensions.ToArray()))
                    {
                        if (generatesEvent?.NodeId == formData.SelectedTypeDefinitionNodeId)
                        {
                            extensions.RemoveAt(indexOfGeneratesEvent);
                            break;
                        }

                        indexOfGeneratesEvent++;
                    }
                    extensions.Insert(indexOfGeneratesEvent, CreateEventExtension(new LGeneratesEvent{ NodeId = formData.SelectedTypeDefinitionNodeId, OptionalPropertyNodeIds = formData.SelectedNodeIdsOfOptionalComponents }));
                    parentNodeInstance.Extensions = extensions.ToArray();
                    CurrentInformationModelProject.EditInstance(eventTypeNotifier.NodeId, parentNodeInstance);
                    var list = new List<string>();
                    // The affected addresses are the node paths of every hierarchical parent of
                    // the notifier, so the UI can refresh each place where it is shown.
                    var allParents = GetAllParents(eventTypeNotifier);
                    foreach (var parentId in allParents)
                    {
                        var temp = InformationModelHelper.GetNodeIdPaths(CurrentInformationModelProject, parentId.ToString());
                        list.AddRange(temp);
                    }
                    result.AffectedNodeAddresses = list.ToArray();
                    result.IsOperationSuccessful = true;
                }
            }
            catch (Exception exception)
            {
                result.IsOperationSuccessful = false;
                CurrentMessageHandler.ShowException("PostEventTypeNotifierFormDataCallback", exception);
            }
            finally
            {
                // The event is raised before the transaction ends, including on failure or an
                // early return with IsOperationSuccessful false.
                EventTypeNotifierEdited?.Invoke(this, result);
                CurrentHostQueries.EndBackendTransaction(result.IsOperationSuccessful);
                if (result.IsOperationSuccessful)
                    CurrentHostQueries.OnInformationModelChanged();
            }
        }

        public event EventHandler<NodeChangedEventArgs> EventTypeNotifierEdited;

        #endregion
        #region Cut/Copy/Paste

        /// <summary>
        /// Cut only records the node id and a shallow clone. Nothing is removed until a paste. An
        /// unknown node leaves the earlier clipboard as it was, and, unlike copy, a parse error
        /// reaches the caller.
        /// </summary>
        public void PerformInfoModelCutOperation(string selectedNodeId)
        {
            var uaNodeModel = CurrentInformationModelProject?.GetUaNodeModel(NodeId.Parse(selectedNodeId));
            if (uaNodeModel == null)
                return;
            _cuttedNodeId = uaNodeModel.NodeId;
            _copiedUaNodeModel = uaNodeModel.CreateShallowClone(false);
        }

        /// <summary>
        /// Clearing _cuttedNodeId makes a later paste a plain copy that deletes nothing. All
        /// exceptions are swallowed.
        /// </summary>
        public void PerformInfoModelCopyOperation(string selectedNodeId)
        {

            try
            {
                var uaNodeModel = CurrentInformationModelProject?.GetUaNodeModel(NodeId.Parse(selectedNodeId));
                if (uaNodeModel == null)
                    return;
                _cuttedNodeId = null;
                _copiedUaNodeModel = uaNodeModel.CreateShallowClone(false);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Fire-and-forget. The outcome arrives only through onInstanceAdded, under a fresh id the
        /// caller never receives.
        /// </summary>
        public void PerformInfoModelPasteOperation(string selectedNodeId)
        {
            ThreadPool.QueueUserWorkItem(delegate { PerformInfoModelPasteOperationCallback(selectedNodeId); });
        }

        private void PerformInfoModelPasteOperationCallback(string selectedNodeId)
        {
            // needEnd is set only after BeginBackendTransaction is called, so returning because
            // nothing was copied skips EndBackendTransaction.
            var needEnd = false;
            var result = new NodeChangedEventArgs { Id = Guid.NewGuid().ToString(), IsOperationSuccessful = false};
            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    if (_copiedUaNodeModel == null)
                        return;
                    CurrentHostQueries.BeginBackendTransaction(out var transactionStarted);
                    needEnd = true;
                    if (!transactionStarted)
                        return;
                    var parent = CurrentInformationModelProject?.GetUaNodeModel(NodeId.Parse(selectedNodeId));
                    // The target must accept the copied node class, as checked by IsPastePossible.
                    if (parent == null || !IsPastePossible(parent))
                        return;
                    var nodeId = CurrentInformationModelProject.CopyNode(_copiedUaNodeModel, _copiedUaNodeModel.ParentId, parent.NodeId);
                    // A cut is completed by deleting the source only if that node still exists.
                    // The deletion runs only when CopyNode returned a node id, and _cuttedNodeId is not
                    // reset here, so a later paste of the same cut finds no node and copies
                    // without deleting.
                    if (nodeId != null && _cuttedNodeId != null && CurrentInformationModelProject?.GetUaNodeModel(_cuttedNodeId) != null)
                        DeleteInformationNodeCallback(result.Id, _cuttedNodeId.ToString());

                    if (nodeId == null)
                        return;
                    result.IsOperationSuccessful = true;
                    result.AffectedNodeAddresses = InformationModelHelper.GetNodeIdPaths(CurrentInformationModelProject, parent.NodeId.ToString());
                }
            }
            catch (Exception exception)
            {
                CurrentMessageHandler.ShowException("PerformInfoModelPasteOperation", exception);
            }
            finally
            {
                // Raised on every path, including early returns, where IsOperationSuccessful stays
                // false.
                onInstanceAdded?.Invoke(this, result);
                if (needEnd)
                    CurrentHostQueries.EndBackendTransaction(result.IsOperationSuccessful);
                if (result.IsOperationSuccessful)
                    CurrentHostQueries.OnInformationModelChanged();
            }
        }

        /// <summary>
        /// Only the node classes "Object", "Variable" and "Method" can be pasted, each under a
        /// parent that allows adding that kind of child. Any other class returns false.
        /// </summary>
        private bool IsPastePossible(UaNodeModel uaNodeModel)
        {
            if (uaNodeModel == null || _copiedUaNodeModel == null)
                return false;
            return (_copiedUaNodeModel.NodeClass == "Object" && IsAddObjectEnabled(uaNodeModel)) ||
                   (_copiedUaNodeModel.NodeClass == "Variable" && IsAddVariableEnabled(uaNodeModel)) ||
                   (_copiedUaNodeModel.NodeClass == "Method" && IsAddMethodEnabled(uaNodeModel));
        }
        #endregion

        public EventTypeNotifierFormData GetDefaultEventTypeNotifierFormDataById(string selectedNodeId)
        {
            // The name and node id both come from the last selected event type. Returns null if
            // the stored selection no longer exists in the project.
            var projectModel = CurrentInformationModelProject.GetUaNodeModel(_oldEventTypeNotifierSelection);
            if (projectModel == null)
                return null;
            var formData = new EventTypeNotifierFormData
            {
                SelectedTypeDefinitionNodeId = _oldEventTypeNotifierSelection.ToString(),
                SelectedTypeDefinitionNodeName = projectModel.DisplayName.Current
            };
            return formData;
        }

        /// <summary>
        /// Same asynchronous pattern as PostEditEventTypeNotifierFormData: the returned id travels
        /// with the queued callback, together with this instance.
        /// </summary>
        public string PostEventTypeNotifierFormData(string informationModelNodeId, EventTypeNotifierSelectedFormData formData)
        {
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(delegate { PostEventTypeNotifierFormDataCallback(returnId, this, informationModelNodeId, formData); });
            return returnId;
        }
    }
}

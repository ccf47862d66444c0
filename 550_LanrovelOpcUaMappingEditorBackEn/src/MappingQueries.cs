/*
 * Creates, removes, validates and refreshes the links between information-model nodes and data
 * source nodes, and can create a new variable node and map it in one step. Each public change
 * operation returns a new GUID at once and queues a callback on the thread pool. The callback
 * takes the shared lock from BackEndQueries and opens a backend transaction. It then changes the
 * mapping model, mostly through SetMapping. In its finally block it raises the matching event with
 * that GUID, ends the transaction, and reports model changes only on success. The current projects
 * are read from the repository on each access. The internal static helpers take the instance as a
 * parameter and neither lock nor open a transaction themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.ExtensionObjects;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaModel.InformationModel.InputModels;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    /// <summary>
    /// Every project accessor below reads through to the repository or BackEndQueries on each use,
    /// so a project that is replaced or cleared there is seen at once; either project may be null,
    /// and most entry points check for that before use.
    /// </summary>
    internal class MappingQueries : IMappingQueries
    {
        /// <summary>
        /// Pairs a mapping item with its complete error text, which is the MappingErrorBaseString
        /// prefix followed by the validator's message, as built in CompilerCheckIfMappingIsValid.
        /// </summary>
        public class InvalidMappingItem
        {
            public MappingItem MappingItem { get; }
            public string ErrorMessage { get; }

            public InvalidMappingItem(MappingItem mappingItem, string errorMessage)
            {
                MappingItem = mappingItem;
                ErrorMessage = errorMessage;
            }
        }

        private readonly IRepository _repository;

        private InformationModelProject CurrentInformationModelProject
        {
            get { return _repository.InformationModelProject; }
        }

        private Lanrovel.OpcUaModel.Mapping.Contracts.Project.MappingModelProject CurrentMappingModelProject
        {
            get { return _repository.MappingModelProject; }
        }

        private MessageHandler CurrentMessageHandler
        {
            // The cast to the concrete MessageHandler throws InvalidCastException if
            // BackEndQueries exposes another implementation, so every catch block that reports
            // through this property depends on it.
            get { return (MessageHandler) CurrentBackEndQueries.MessageHandler; }
        }

        private BackEndQueries CurrentBackEndQueries { get; }

        private HostQueries CurrentHostQueries
        {
            get { return CurrentBackEndQueries.HostQueries; }
        }

        /// <summary>
        /// The same object is locked by each change callback here, so mapping changes run one at a
        /// time with any other back-end code that locks it.
        /// </summary>
        private object GlobalChangeModelActionsLockObject
        {
            get { return CurrentBackEndQueries.GlobalChangeModelActionsLockObject; }
        }

        private IMappingInfoProvider DataSourceManager
        {
            get { return CurrentBackEndQueries.DataSourceContainerQueries.DataSourceManager; }
        }

        private readonly InformationModelOperations InformationModelOperations;

        /// <summary>
        /// Keys are upper-case, and both lookups upper-case the data source type first, so "t_bool"
        /// matches "T_BOOL". Several IEC names share one target, e.g. T_BYTE and T_USINT both give
        /// "ns=0;i=3". Only data source types listed here pass CanCreateNodesAndMapAutomatically
        /// and get a data type in the auto-create callback.
        /// </summary>
        private readonly Dictionary<String, String> NodeIdsByIecType = new Dictionary<string, string>
        {
            {"T_BOOL", "ns=0;i=1"},
            {"T_SINT", "ns=0;i=2"},
            {"T_USINT", "ns=0;i=3"},
            {"T_INT", "ns=0;i=4"},
            {"T_UINT", "ns=0;i=5"},
            {"T_DINT", "ns=0;i=6"},
            {"T_UDINT", "ns=0;i=7"},
            {"T_LINT", "ns=0;i=8"},
            {"T_ULINT", "ns=0;i=9"},
            {"T_BYTE", "ns=0;i=3"},
            {"T_WORD", "ns=0;i=5"},
            {"T_DWORD", "ns=0;i=7"},
            {"T_LWORD", "ns=0;i=9"},
            {"T_REAL", "ns=0;i=10"},
            {"T_LREAL", "ns=0;i=11"},
            {"T_STRING", "ns=0;i=12"},
            {"T_WSTRING", "ns=0;i=12"},
            {"T_WCHAR", "ns=0;i=5"},
            {"T_DATE_AND_TIME", "ns=0;i=13"},
            {"T_DATE", "ns=0;i=13"},
            {"T_TIME_OF_DAY", "ns=0;i=7"},
            {"T_TIME", "ns=0;i=8"},
            {"T_LTIME", "ns=0;i=8"},
            {"T_L_IOSP_LOCALIZEDTEXT", "ns=0;i=21"},
            {"T_L_IOSP_NODEID", "ns=0;i=17"},
            {"T_L_IOSP_QUALIFIEDNAME", "ns=0;i=20"},
            {"T_L_IOSP_BYTESTRING", "ns=0;i=15"},
            {"T_L_IOSP_GUID", "ns=0;i=14"}
        };

        #region initialization

        public MappingQueries(
            IRepository repository,
            BackEndQueries backEndQueries
        )
        {
            _repository = repository;
            this.CurrentBackEndQueries = backEndQueries;
            // Each instance owns its own InformationModelOperations, used only to build the
            // variable node in the auto-create callback.
            InformationModelOperations = new InformationModelOperations();
        }

        #endregion

        #region IInfoTreeActionHandler implementation

        /// <summary>
        /// Callers must handle two empty outcomes: an empty array when the host is online, and null
        /// when no information model project is loaded.
        /// </summary>
        public EligibleMappingNode[] GetEligibleInformationModelNodesForMapping(string symbolModelNodeId)
        {
            if (CurrentHostQueries.IsOnline()) // The model is readonly in online mode
            {
                return Array.Empty<EligibleMappingNode>();
            }

            // may happen due to an error somewhere else
            if (CurrentInformationModelProject == null)
                return null;

            return DataSourceManager.GetEligibleInformationModelNodesForMapping(symbolModelNodeId);
        }

        /// <summary>
        /// The returned id only identifies the request; the outcome arrives later as MappingAdded
        /// with the same Id and IsOperationSuccessful set by the callback.
        /// </summary>
        public string PerformMappingOperation(MappingOperationNodes mappingOperationNodes)
        {
            string returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(oo =>
            {
                PerformMappingOperationCallback(returnId, mappingOperationNodes);
            });

            return returnId;
        }

        private void PerformMappingOperationCallback(string returnId,
            MappingOperationNodes mappingOperationNodes)
        {
            // Built before the try so that the finally block always has arguments to raise, even
            // when an early return or an exception happens.
            var args = new NodeChangedEventArgs
            {
                Id = returnId
            };

            // Every return inside the lock still runs the finally block, so MappingAdded fires and
            // EndBackendTransaction(false) is called even when the transaction could not be
            // started or a project is missing.
            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    CurrentHostQueries.BeginBackendTransaction(out var success);

                    if (!success)
                    {
                        return;
                    }

                    // may happen due to an error somewhere else
                    if (CurrentMappingModelProject == null || CurrentInformationModelProject == null)
                    {
                        return;
                    }

                    // Taken before the change, from the selected node's current paths.
                    args.AffectedNodeAddresses =
                        InformationModelHelper.GetNodeIdPaths(CurrentInformationModelProject,
                            mappingOperationNodes.InformationModelSelectedNodeId);
                    // True only when SetMapping actually added an item; any rejection leaves the
                    // flag false and suppresses the model-changed notifications below.
                    args.IsOperationSuccessful = SetMapping(mappingOperationNodes.InformationModelSelectedNodeId,
                        mappingOperationNodes.DataSourceSelectedNodeId);
                }
            }
            catch (Exception ex)
            {
                CurrentMessageHandler.ShowException(nameof(PerformMappingOperationCallback), ex);
            }
            finally
            {
                // Listeners get the event before the transaction ends and before the information
                // and mapping model change notifications.
                MappingAdded?.Invoke(this, args);
                CurrentHostQueries.EndBackendTransaction(args.IsOperationSuccessful);
                if (args.IsOperationSuccessful)
                {
                    CurrentHostQueries.OnInformationModelChanged();
                    CurrentHostQueries.OnMappingModelChanged();
                }
            }
        }

        /// <summary>
        /// Returns true only when an item was added to the mapping model. The order of steps
        /// matters: the node's old mapping is deleted and the data source manager is notified
        /// before the type and duplicate checks. A later false return therefore leaves the previous
        /// mapping removed. Nodes that are neither variables, methods nor event ids get no new item
        /// and return false.
        /// </summary>
        private bool SetMapping(string informationModelNodeId, string dataSourceNodeId)
        {
            bool anyModelChanged = false;

            // do not allow mapping if node already exists
            var nodeId = NodeId.Parse(informationModelNodeId, (AliasTable) null);
            var uaNode = CurrentInformationModelProject.GetUaNodeModel(nodeId);
            if (uaNode == null) return false;

            var mappingItem = new MappingItem();
            // Passed by ref so the data source manager can replace the fresh instance or set it to
            // null; a null result stops here, before anything is deleted.
            DataSourceManager.CreateMappingItem(ref mappingItem, informationModelNodeId, dataSourceNodeId);

            if (mappingItem == null)
            {
                return false;
            }

            if (CurrentMappingModelProject?.MappingItems != null)
            {
                // Deleting by information model node id makes the new item replace, not sit
                // beside, the node's current mapping.
                CurrentMappingModelProject.DeleteItem(informationModelNodeId);
            }

            DataSourceManager.HandleNewMappingItemInsertion(informationModelNodeId, dataSourceNodeId);

            // Variables are added with no duplicate check. Methods are refused when a
            // MethodExecution item already has the same symbol path and UaNodeId.
            if (uaNode is UaVariableModel || uaNode is UaMethodModel)
            {
                if (CurrentMappingModelProject != null)
                {
                    if (uaNode is UaMethodModel && CurrentMappingModelProject.MappingItems
                        .Where(mi => mi.MappingType == MappingType.MethodExecution &&
                                     mi.SymbolPath == mappingItem.SymbolPath &&
                                     mi.UaNodeId == mappingItem.UaNodeId)?.Count() > 0)
                    {
                        return false;
                    }

                    CurrentMappingModelProject.AddItem(mappingItem);
                    anyModelChanged = true;
                }
            }
            else if (InformationModelHelper.IsNodeInfoIdEvent(informationModelNodeId) &&
                     CurrentMappingModelProject != null)
            {
                if (CurrentMappingModelProject.MappingItems
                    .Where(mi => mi.MappingType == MappingType.EventEmitter &&
                                 mi.SymbolPath == mappingItem.SymbolPath &&
                                 mi.EventTypeNodeId == mappingItem.EventTypeNodeId)?.Count() > 0)
                {
                    return false;
                }

                CurrentMappingModelProject.DeleteNotifierMappingItem(mappingItem.UaNodeId, mappingItem.EventTypeNodeId);

                CurrentMappingModelProject.AddItem(mappingItem);
                anyModelChanged = true;
            }

            return anyModelChanged;
        }

        public event EventHandler<NodeChangedEventArgs> MappingAdded;

        /// <summary>
        /// Always returns an object carrying the error title; Message is set only when a check
        /// below produced text. No model is changed, but the shared lock is still taken so the
        /// checks see a consistent mapping model.
        /// </summary>
        public NotMappableInformation GetNotMappableInformation(string symbolPath, string datasourceNodeId)
        {
            var retval = new NotMappableInformation
            {
                Title = Resource.ErrorMappingTitle
            };

            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    // may happen due to an error somewhere else
                    if (CurrentMappingModelProject == null || CurrentInformationModelProject == null)
                    {
                        return retval;
                    }

                    var mappingItem = new MappingItem();
                    DataSourceManager.CreateMappingItem(ref mappingItem, datasourceNodeId, symbolPath);

                    if (mappingItem == null)
                    {
                        return retval;
                    }

                    string errorMessage = string.Empty;

                    // Only method and event mappings block reuse of a symbol path; variable
                    // mappings are not counted here. For example, a symbol already used by an
                    // EventEmitter item yields the "event is already mapped" message.
                    var conflictingMappings = CurrentMappingModelProject.MappingItems
                        .Where(mi =>
                            (mi.MappingType == MappingType.EventEmitter ||
                             mi.MappingType == MappingType.MethodExecution) &&
                            mi.SymbolPath == symbolPath
                        ).ToList();

                    if (conflictingMappings != null && conflictingMappings.Count() > 0)
                    {
                        // When several items conflict, only the first in MappingItems order is
                        // reported.
                        var conflictingMapping = conflictingMappings[0];

                        switch (conflictingMapping.MappingType)
                        {
                            case MappingType.MethodExecution:
                                // The message names the target of the proposed item and the
                                // UaNodeId of the mapping that already holds the symbol.
                                errorMessage = string.Format(Resource.ErrorMethodIsAlreadyMapped,
                                    mappingItem.TargetName, conflictingMapping.UaNodeId);
                                break;
                            case MappingType.EventEmitter:
                                errorMessage = string.Format(Resource.ErrorEventIsAlreadyMapped, mappingItem.TargetName,
                                    conflictingMapping.UaNodeId);
                                break;
                            case MappingType.Variable:
                            default:
                                // Variables may be mapped multiple times, so this cannot happen. Error handling follows in the next step (DataSourceManager.CheckIfSingleMappingItemIsValid)
                                break;
                        }
                    }
                    else
                    {
                        // The validator reports a valid item by setting the message to null, as
                        // CheckIfSingleMappingItemIsValid below also relies on; Message then stays
                        // unset.
                        DataSourceManager.CheckIfSingleMappingItemIsValid(mappingItem, out errorMessage);
                    }

                    if (errorMessage != null)
                    {
                        retval.Message = errorMessage;
                    }
                }
            }
            catch (Exception ex)
            {
                CurrentMessageHandler.ShowException(nameof(PerformMappingOperationCallback), ex);
            }

            return retval;
        }

        /// <summary>
        /// Works like PerformMappingOperation: the returned id matches the MappingRemoved event
        /// raised when the callback finishes.
        /// </summary>
        public string PerformDeleteMappingOperation(string informationModelNodeId)
        {
            string returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(oo =>
            {
                PerformDeleteMappingOperationCallback(returnId, informationModelNodeId);
            });

            return returnId;
        }

        private void PerformDeleteMappingOperationCallback(string returnId, string informationModelNodeId)
        {
            // As in the add callback, every early return below still raises MappingRemoved and
            // ends the transaction with IsOperationSuccessful false.
            var args = new NodeChangedEventArgs {Id = returnId};
            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    CurrentHostQueries.BeginBackendTransaction(out var success);

                    if (!success)
                    {
                        return;
                    }

                    if (CurrentMappingModelProject?.MappingItems == null)
                    {
                        return;
                    }

                    if (CurrentMappingModelProject != null)
                    {
                        // An event mapping is stored against the event's parent notifier and base
                        // event type, not the event id, so both must be resolved first; if they
                        // cannot be, nothing is deleted and the operation reports failure.
                        if (InformationModelHelper.IsNodeInfoIdEvent(informationModelNodeId))
                        {
                            if (
                                !InformationModelHelper.TryGetEventParentEventType(CurrentInformationModelProject,
                                    informationModelNodeId, out var parentNode, out var baseEventType,
                                    out LGeneratesEvent extensionObject)
                            )
                            {
                                return;
                            }

                            CurrentMappingModelProject.DeleteNotifierMappingItem(parentNode.NodeId.ToString(),
                                baseEventType.NodeId.ToString());

                            // Here the paths are collected after the deletion, unlike in the
                            // plain-node branch below.
                            args.AffectedNodeAddresses =
                                InformationModelHelper.GetNodeIdPaths(CurrentInformationModelProject,
                                    informationModelNodeId);

                            // Each path returned for the event id is extended with the last part
                            // of that id, so every affected address ends with the event's own
                            // segment.
                            for (int i = 0; i < args.AffectedNodeAddresses.Length; i++)
                            {
                                args.AffectedNodeAddresses[i] +=
                                    InformationModelHelper.GetLastPartOfNodeInfoIdEvent(informationModelNodeId);
                            }

                            args.IsOperationSuccessful = true;
                        }
                        else
                        {
                            // Paths are taken before DeleteItem, while the node's mapping still
                            // exists.
                            args.AffectedNodeAddresses =
                                InformationModelHelper.GetNodeIdPaths(CurrentInformationModelProject,
                                    informationModelNodeId);

                            CurrentMappingModelProject.DeleteItem(informationModelNodeId);
                            args.IsOperationSuccessful = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CurrentMessageHandler.ShowException(nameof(PerformDeleteMappingOperationCallback), ex);
            }
            finally
            {
                MappingRemoved?.Invoke(this, args);
                CurrentHostQueries.EndBackendTransaction(args.IsOperationSuccessful);
                if (args.IsOperationSuccessful)
                {
                    CurrentHostQueries.OnInformationModelChanged();
                    CurrentHostQueries.OnMappingModelChanged();
                }
            }
        }

        public event EventHandler<NodeChangedEventArgs> MappingRemoved;
        /// <summary>
        /// Raised only by UpdateMappingSymbolConfigChanged, with Guid.Empty as Id, since no caller
        /// request belongs to it.
        /// </summary>
        public event EventHandler<NodeChangedEventArgs> MappingStateChanged;
        /// <summary>
        /// Raised at the end of each auto-create callback, with the GUID returned by
        /// CreateNodesAndMapAutomatically.
        /// </summary>
        public event EventHandler<NodeChangedEventArgs> CreatedNodesAndMappedAutomatically;

        /// <summary>
        /// Rebuilds an existing mapping after the information model node changed, keeping its
        /// symbol path. The caller must have a loaded mapping project, because it is dereferenced
        /// without a null check. If the data source manager cannot build a new item, the node ends
        /// up with no mapping.
        /// </summary>
        internal static void UpdateMappingUaNodeChanged(MappingQueries instance, string uaNodeId)
        {
            var mappingItem = instance.CurrentMappingModelProject.FindItem(uaNodeId);
            if (mappingItem != null)
            {
                instance.CurrentMappingModelProject.DeleteItem(uaNodeId);

                // Starts as null rather than a new instance, so an item exists afterwards only if
                // the data source manager creates one.
                MappingItem newMappingItem = null;
                instance.DataSourceManager.CreateMappingItem(ref newMappingItem, uaNodeId, mappingItem.SymbolPath);
                if (newMappingItem != null)
                {
                    instance.CurrentMappingModelProject.AddItem(newMappingItem);
                }
            }
        }

        /// <summary>
        /// Lets the data source manager update every mapping item in place and collect the node ids
        /// it touched. MappingStateChanged fires only when at least one id was collected. The
        /// finally block still reports ids gathered before an exception, which then propagates
        /// without reaching the return. Returns true when anything was affected.
        /// </summary>
        internal static bool UpdateMappingSymbolConfigChanged(MappingQueries instance)
        {
            var affectedNodeIds = new List<String>();
            NodeChangedEventArgs args = new NodeChangedEventArgs
            {
                Id = Guid.Empty.ToString()
            };
            try
            {
                foreach (var mappingItem in instance.CurrentMappingModelProject.MappingItems)
                {
                    instance.DataSourceManager.UpdateMappingItem(mappingItem, affectedNodeIds);
                }
            }
            finally
            {
                if (affectedNodeIds.Count > 0)
                {
                    args.AffectedNodeAddresses = affectedNodeIds.ToArray();
                    args.IsOperationSuccessful = true;
                    instance?.MappingStateChanged?.Invoke(instance, args);
                }
            }

            return affectedNodeIds.Count > 0;
        }

        internal static bool CheckIfSingleMappingItemIsValid(MappingQueries instance, MappingItem mappingItem,
            InformationModelProject informationModelProject, List<IDataSourceProject> dataSourceProjects,
            out string errorMessage)
        {
            // Set before the early return so the out value is defined when there are no data
            // source projects.
            errorMessage = null;
            // With no data source projects every item counts as valid and the data source manager
            // is not asked.
            if (dataSourceProjects.Count <= 0)
            {
                return true;
            }

            instance.DataSourceManager.CheckIfSingleMappingItemIsValid(mappingItem, out errorMessage);
            return errorMessage == null;
        }

        /// <summary>
        /// Checks every item instead of stopping at the first failure, so errorMessages lists all
        /// invalid items. The method returns true only when that list is empty, in which case
        /// errorMessages is an empty array.
        /// </summary>
        internal static bool CompilerCheckIfMappingIsValid(MappingQueries instance, MappingModel mappingModel,
            InformationModelProject informationModelProject, List<IDataSourceProject> symbolConfigurationProjects,
            out InvalidMappingItem[] errorMessages)
        {
            var invalidMappingItems = new List<InvalidMappingItem>();
            foreach (var mappingItem in mappingModel.MappingItems)
            {
                if (!CheckIfSingleMappingItemIsValid(instance, mappingItem, informationModelProject,
                    symbolConfigurationProjects, out var errorMessage))
                {
                    invalidMappingItems.Add(new InvalidMappingItem(mappingItem,
                        MappingErrorBaseString(mappingItem) + errorMessage));
                }
            }

            errorMessages = invalidMappingItems.ToArray();
            return invalidMappingItems.Count <= 0;
        }

        private static string MappingErrorBaseString(MappingItem mappingItem)
        {
            // Null node id or node values become empty strings, so the prefix can always be
            // formatted and concatenated with the validator text.
            return string.Format(Resource.ErrorMapping, mappingItem.UaNodeId ?? "", mappingItem.UaNode ?? "");
        }

        public AutoCompleteMappingInfo[] GetAutoCompleteMappingSuggestions(string selectedInformationModelNodeId)
        {
            // No suggestions are produced; the result is an empty array for any input.
            return Array.Empty<AutoCompleteMappingInfo>();
        }

        #endregion

        #region IMappingQueries Members

        /// <summary>
        /// Uses exact, case-sensitive string comparison against each item's UaNodeId, and returns
        /// false when no mapping project or item list is present.
        /// </summary>
        public bool IsMapped(string nodeId)
        {
            return CurrentMappingModelProject?.MappingItems != null &&
                   CurrentMappingModelProject.MappingItems.Any(q => q.UaNodeId == nodeId);
        }

        /// <summary>
        /// Checks the same conditions the auto-create callback needs. The host must be offline and
        /// the data source node must resolve. The information-tree context menu for the target must
        /// offer "addinstance", and the upper-cased data source type must be a key in
        /// NodeIdsByIecType.
        /// </summary>
        public bool CanCreateNodesAndMapAutomatically(string informationModelNodeId, string dataSourceNodeId)
        {
            if (CurrentHostQueries.IsOnline()) // The model is readonly in online mode
            {
                return false;
            }

            DataSourceNodeInfo dataSourceNode =
                CurrentBackEndQueries.DataSourceContainerQueries.DataSourceQueries.GetDataSourceSpecificNode(
                    dataSourceNodeId);

            if (dataSourceNode == null)
            {
                return false;
            }

            return CurrentBackEndQueries.InformationModelQueries.GetInfoTreeContextMenuApplicableOptions(
                       informationModelNodeId)
                       .Contains("addinstance")
                   && NodeIdsByIecType.ContainsKey(dataSourceNode.Type.ToUpperInvariant());
        }

        /// <summary>
        /// The GUID is kept as a Guid so the callback can format it for the event Id; the returned
        /// string is that same value.
        /// </summary>
        public string CreateNodesAndMapAutomatically(string informationModelNodeId, string dataSourceQualifiedName)
        {
            Guid returnId = Guid.NewGuid();

            ThreadPool.QueueUserWorkItem(oo =>
            {
                PerformCreateNodesAndMapAutomaticallyCallback(returnId, informationModelNodeId, dataSourceQualifiedName);
            });

            return returnId.ToString();
        }

        private void PerformCreateNodesAndMapAutomaticallyCallback(Guid returnId, string informationModelNodeId,
            string dataSourceNodeId)
        {
            // IsOperationSuccessful starts false, so any exception or early return reports failure
            // through CreatedNodesAndMappedAutomatically and EndBackendTransaction.
            var args = new NodeChangedEventArgs {Id = returnId.ToString(), IsOperationSuccessful = false};
            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    CurrentHostQueries.BeginBackendTransaction(out var success);

                    if (!success)
                    {
                        return;
                    }

                    DataSourceNodeInfo selectedDataSourceNode =
                        CurrentBackEndQueries.DataSourceContainerQueries.DataSourceQueries.GetDataSourceSpecificNode(
                            dataSourceNodeId);
                    AddInstanceFormData defaultAddInstanceFormData =
                        CurrentBackEndQueries.InformationModelQueries.GetDefaultAddInstanceFormDataByNodeId(
                            informationModelNodeId);

                    // The default form data is restricted to the variable node class, since only a
                    // variable is created and mapped here.
                    defaultAddInstanceFormData.IsVariableNodeClassEnabled = true;
                    defaultAddInstanceFormData.IsMethodNodeClassEnabled = false;
                    defaultAddInstanceFormData.IsObjectNodeClassEnabled = false;

                    UaNodeModel parentNode = CurrentInformationModelProject.GetUaNodeModel(informationModelNodeId);
                    // An unresolved data source node, or an empty or null name, throws here and
                    // ends in the catch below, so no node is created.
                    string name = FindUniqueName(parentNode, selectedDataSourceNode.Name);
                    defaultAddInstanceFormData.Name = name;
                    // The new variable always uses BaseDataVariableType as its type definition; only the
                    // data type comes from the IEC type.
                    defaultAddInstanceFormData.VariableTypeFormData.SelectedTypeDefinitionNodeId = "ns=0;i=63";
                    defaultAddInstanceFormData.VariableTypeFormData.SelectedTypeDefinitionNodeName = "BaseDataVariableType";

                    // The data type is taken from the table, and the upper-cased IEC name is used
                    // as its display name, e.g. "t_real" becomes "T_REAL" with "ns=0;i=10".
                    if (NodeIdsByIecType.ContainsKey(selectedDataSourceNode.Type.ToUpperInvariant()))
                    {
                        string nodeId = NodeIdsByIecType[selectedDataSourceNode.Type.ToUpperInvariant()];
                        defaultAddInstanceFormData.VariableTypeFormData.SelectedDatatypeNodeId = nodeId;
                        defaultAddInstanceFormData.VariableTypeFormData.SelectedDatatypeNodeName =
                            selectedDataSourceNode.Type.ToUpperInvariant();
                    }
                    else
                    {
                        // Thrown inside the lock, this is caught below, so the failure is shown by
                        // the message handler and the event reports IsOperationSuccessful false.
                        throw new Exception("Mapping is impossible. The data source's data type is not a known base " +
                                            "data type.");
                    }

                    // Copies the adjusted defaults into the creation form. Optional components and
                    // value fields are set to null, so the new variable gets none of them.
                    VariableTypeSelectedFormData addInstanceFormData = new VariableTypeSelectedFormData
                    {
                        Name = name,
                        ParentNodeId = informationModelNodeId,
                        SelectedNamespace = defaultAddInstanceFormData.SelectedNamespace,
                        SelectedNodeIdType = defaultAddInstanceFormData.SelectedNodeIdType,
                        NodeIdValue = defaultAddInstanceFormData.NodeIdValue,
                        DisplayNameLocale = defaultAddInstanceFormData.DisplayNameLocale,
                        DisplayNameValue = defaultAddInstanceFormData.DisplayNameValue,
                        SelectedBrowseNameNsIndex = defaultAddInstanceFormData.SelectedBrowseNameNsIndex,
                        BrowseNameValue = defaultAddInstanceFormData.BrowseNameValue,
                        DescriptionLocale = defaultAddInstanceFormData.DescriptionLocale,
                        DescriptionValue = defaultAddInstanceFormData.DescriptionValue,
                        SelectedTypeDefinitionNodeId =
                            defaultAddInstanceFormData.VariableTypeFormData.SelectedTypeDefinitionNodeId,
                        SelectedNodeIdsOfOptionalComponents = null,
                        ParentReferenceNodeId =
                            defaultAddInstanceFormData.VariableTypeFormData.ParentReferenceNodeId,
                        SelectedDatatypeNodeId =
                            defaultAddInstanceFormData.VariableTypeFormData.SelectedDatatypeNodeId,
                        IsValueNull = defaultAddInstanceFormData.VariableTypeFormData.ValueFieldMetadata.IsValueNull,
                        ValueFields = null,
                        SelectedValueRank = defaultAddInstanceFormData.VariableTypeFormData.SelectedValueRank.ValueRank,
                        ArrayDimensionValue = defaultAddInstanceFormData.VariableTypeFormData.ArrayDimensionValue,
                        SelectedAccessLevel = defaultAddInstanceFormData.VariableTypeFormData.SelectedAccessLevel,
                        SelectedUserAccessLevel =
                            defaultAddInstanceFormData.VariableTypeFormData.SelectedUserAccessLevel,
                        MinimumSamplingInterval =
                            defaultAddInstanceFormData.VariableTypeFormData.MinimumSamplingInterval,
                        CanHistorize = defaultAddInstanceFormData.VariableTypeFormData.CanHistorize
                    };

                    NodeInstance newInformationModelNode =
                        InformationModelOperations.CreateNodeVariable(CurrentInformationModelProject,
                            addInstanceFormData);
                    // The node is added to the information model before the mapping is attempted,
                    // so SetMapping can find it by its new node id.
                    UaNodeModel newNode = CurrentInformationModelProject.AddVariable(newInformationModelNode);

                    // The success flag is SetMapping's result alone, and it is what
                    // EndBackendTransaction receives.
                    bool anyModelsChanged = SetMapping(newNode.NodeId.ToString(), dataSourceNodeId);

                    // The addresses come from the parent's paths, since the new node sits under
                    // that parent.
                    args.AffectedNodeAddresses =
                        InformationModelHelper.GetNodeIdPaths(CurrentInformationModelProject, parentNode.NodeId.ToString());
                    args.IsOperationSuccessful = anyModelsChanged;
                }
            }
            catch (Exception ex)
            {
                CurrentMessageHandler.ShowException(nameof(PerformCreateNodesAndMapAutomaticallyCallback), ex);
            }
            finally
            {
                CreatedNodesAndMappedAutomatically?.Invoke(this, args);
                CurrentHostQueries.EndBackendTransaction(args.IsOperationSuccessful);
                if (args.IsOperationSuccessful)
                {
                    CurrentHostQueries.OnInformationModelChanged();
                    CurrentHostQueries.OnMappingModelChanged();
                }
            }
        }

        /// <summary>
        /// Returns newName if no child of the parent has it as SymbolicName, otherwise appends
        /// "_1", "_2" and so on. For example, with children "Speed" and "Speed_1", "Speed" gives
        /// "Speed_2". Matching is case-sensitive. A null parent returns the name unchanged, and a
        /// null or empty name throws ArgumentNullException.
        /// </summary>
        private string FindUniqueName(UaNodeModel parentNode, string newName)
        {
            if (string.IsNullOrEmpty(newName))
                throw new ArgumentNullException(nameof(newName));

            if (parentNode == null)
                return newName;

            string currentName = newName;

            HashSet<String> names = new HashSet<string>();
            foreach (UaNodeModel childNode in parentNode.ChildNodes)
            {
                names.Add(childNode.SymbolicName);
            }

            ulong tempCount = 0;
            // The suffix is always added to the original name, not the previous candidate, so
            // names grow to "Speed_2" and not "Speed_1_1".
            while (names.Contains(currentName))
            {
                //It is highly unlikely that this is overflow, but just to check if infinite loop!
                tempCount += 1;
                currentName = String.Format("{0}_{1}", newName, tempCount);
                if (tempCount == UInt64.MaxValue)
                {
                    throw new Exception("A unique name is not determinable.");
                }
            }

            return currentName;
        }
        #endregion
    }
}

/*
 * Backs the node-editing actions of the information model editor: it builds a pre-filled edit form
 * for an Object, Variable or Method node, applies submitted edits, deletes nodes or event
 * notifiers, marks optional components and lists context-menu options. Reads run on the caller's
 * thread. Edits and deletions are queued on the thread pool and report back through
 * onInstanceEdited, onInstanceDeleted or EventTypeNotifierRemoved, with a generated GUID as the
 * request id. Each queued change takes GlobalChangeModelActionsLockObject, opens a backend
 * transaction, changes CurrentInformationModelProject and removes stale entries from
 * CurrentMappingModelProject. In a finally block it then raises its event and ends the transaction
 * with the success flag. Model-changed notifications are sent only when the operation succeeded.
 */
namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Xml;
    using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.ExtensionObjects;
    using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries;
    using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers;
    using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models;
    using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
    using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
    using Lanrovel.OpcUaModel.InformationModel.InformationModel;
    using Lanrovel.OpcUaModel.InformationModel.InputModels;
    using Lanrovel.OpcUaModel.InformationModel.Nodeset;
    using Lanrovel.OpcUaModel.InformationModel.Project;
    using Lanrovel.OpcUaModel.Mapping.Contracts.Project;
    using NodeClassType = Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models.NodeClassType;

    /// <summary>
    /// InformationModelQueries for the Lanrovel.OpcUaModel.InformationModel.
    /// </summary>
    internal partial class InformationModelQueries : IInformationModelQueries
    {
        #region public methods

        /// <summary>
        /// Gets the data that is to show in a form to edit a node.
        /// </summary>
        /// <param name="selectedNodeId">The node id that points to the node you want to have the data.</param>
        /// <returns>The FormData.</returns>
        public AddInstanceFormData GetEditNodeFormData(string selectedNodeId)
        {
            // The result is filled in place and returned only if every step below completes
            // without an exception.
            AddInstanceFormData result = new AddInstanceFormData();
            try
            {
                // A malformed id makes Parse throw, and the catch at the end then turns that into
                // a null result.
                NodeId uaNodeId = NodeId.Parse(selectedNodeId);
                UaNodeModel node = this.CurrentInformationModelProject?.GetUaNodeModel(uaNodeId);

                // An id that parses but names no node in the current project, or no loaded project
                // at all, also yields null rather than an empty form.
                if (node == null)
                {
                    return null;
                }

                // NodeClass is compared as a string. Any other class, for example a type node,
                // sets no flag, so none of the class-specific sections below run and only the
                // common fields are filled.
                switch (node.NodeClass)
                {
                    case "Object":
                        result.IsObjectNodeClassEnabled = true;
                        result.IsObjectNodeClassVisible = true;
                        break;
                    case "Variable":
                        result.IsVariableNodeClassEnabled = true;
                        result.IsVariableNodeClassVisible = true;
                        break;
                    case "Method":
                        result.IsMethodNodeClassEnabled = true;
                        result.IsMethodNodeClassVisible = true;
                        break;
                }

                // The editable name prefers the symbolic name and falls back to the browse name
                // when SymbolicName is null.
                result.Name = node.SymbolicName ?? node.BrowseName.Name;
                // Accepts 1 to 1000 ASCII letters, digits or underscores. For example, "Motor_1"
                // matches, while "Motor 1" fails on the space and an empty name fails the length.
                result.NameValidationRegEx = "^[a-zA-Z0-9_]{1,1000}$";
                result.DisplayNameValueValidationRegEx = RegExInstanceDisplayName;
                result.BrowseNameValueValidationRegEx = "^[a-zA-Z0-9_]{1,1000}$";
                // The parent lookup has no null guard, so if it throws, the whole form comes back
                // as null through the catch.
                result.ParentNodeName = this.CurrentInformationModelProject.GetUaNodeModel(node.ParentId).DisplayName.Current;
                result.ParentNodeId = node.ParentId.ToString();

                // SelectedNamespace stays an empty string when no namespace entry has the node's
                // namespace index.
                result.SelectedNamespace = string.Empty;
                foreach (UaNamespaceModel uaNamespaceModel in this.CurrentInformationModelProject.Model.Namespaces)
                {
                    // The first namespace whose index matches wins, and the loop stops there.
                    if (uaNamespaceModel.Index == node.NodeId.NamespaceIndex)
                    {
                        result.SelectedNamespace = uaNamespaceModel.Uri;
                        break;
                    }
                }

                // Only the node's current namespace is offered, so the edit form gives exactly one
                // namespace choice.
                result.AvailableNamespaces = new string[]
                    {
                        result.SelectedNamespace
                    };

                result.SelectedNodeIdType = node.NodeId.Type.ToString();
                // The list of id types and whether the id type may be changed come from shared
                // helpers, not from this node.
                result.AvailableNodeIdType = GetAvailableNodeIdType();
                result.IsEditingNodeIdTypeAllowed = IsEditingNodeIdTypeAllowed();
                result.NodeIdValue = node.NodeId.IdPart;
                // GetLocal extracts the locale part of the localized display name. The same helper
                // is applied to the description below.
                result.DisplayNameLocale = GetLocal(node.DisplayName);
                result.DisplayNameValue = node.DisplayName.Current;

                result.DisplayNameValue = node.DisplayName.Current;
                result.SelectedBrowseNameNsIndex = node.BrowseName.NamespaceIndex.ToString();
                result.AvailableBrowseNameNsIndex = AvailableBrowseNameNsIndex();
                result.BrowseNameValue = node.BrowseName.Name;
                result.DescriptionLocale = GetLocal(node.Description);
                result.DescriptionValue = node.Description.Current;

                // Only one of these branches runs, chosen by the flags set in the switch above.
                // SelectedNodeClass is set only inside the branch that runs.
                if (result.IsObjectNodeClassEnabled)
                {
                    result.SelectedNodeClass = NodeClassType.Object;
                    ObjectTypeFormData uaObjectTypeFormData = new ObjectTypeFormData();
                    UaNodeModel baseUaObject = this.CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.BaseObjectType);
                    // The type definition name uses null-conditional access, so an unresolvable
                    // type definition leaves the name null. The parent reference name lookup just
                    // below has no such guard.
                    uaObjectTypeFormData.SelectedTypeDefinitionNodeId = node.TypeDefinition.ToString();
                    uaObjectTypeFormData.SelectedTypeDefinitionNodeName = this.CurrentInformationModelProject.GetUaNodeModel(node.TypeDefinition)?.DisplayName?.Current;
                    uaObjectTypeFormData.ParentReferenceNodeId = node.ParentReference.ToString();
                    uaObjectTypeFormData.ParentReferenceNodeName = this.CurrentInformationModelProject.GetUaNodeModel(node.ParentReference).DisplayName.Current;
                    uaObjectTypeFormData.AvailableEventNotifiers = this.GetAvailableEventNotifiers();

                    // Selected event notifiers are filled only when the node really is a
                    // UaObjectModel. GetFieldNames turns the stored EventNotifier value into names
                    // by way of the EventNotifierType node.
                    if (node is UaObjectModel uaObject)
                    {
                        uaObjectTypeFormData.SelectedEventNotifiers = this.GetFieldNames(uaObject.EventNotifier, StandardNodeIds.EventNotifierType);
                    }

                    result.ObjectTypeFormData = uaObjectTypeFormData;
                }
                else if (result.IsVariableNodeClassEnabled)
                {
                    // The variable form is built only for a UaVariableModel. Otherwise
                    // VariableTypeFormData stays unset and SelectedNodeClass keeps its default.
                    if (node is UaVariableModel uaVariableModel)
                    {
                        // The 'as' cast yields null when the data type node is missing or is not a
                        // data type, which leaves SelectedDatatypeNodeName null.
                        UaDataTypeModel currentDatatype = this.CurrentInformationModelProject.GetUaNodeModel(uaVariableModel.DataType) as UaDataTypeModel;

                        result.SelectedNodeClass = NodeClassType.Variable;
                        VariableTypeFormData variableTypeFormData = new VariableTypeFormData();
                        UaNodeModel baseUaVariable = this.CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.BaseDataVariableType);
                        variableTypeFormData.SelectedTypeDefinitionNodeId = node.TypeDefinition.ToString();
                        variableTypeFormData.SelectedTypeDefinitionNodeName = this.CurrentInformationModelProject.GetUaNodeModel(node.TypeDefinition)?.DisplayName?.Current;
                        variableTypeFormData.SelectedDatatypeNodeId = uaVariableModel.DataType.ToString();
                        variableTypeFormData.SelectedDatatypeNodeName = currentDatatype?.DisplayName.Current;
                        variableTypeFormData.ParentReferenceNodeId = node.ParentReference.ToString();
                        variableTypeFormData.ParentReferenceNodeName = this.CurrentInformationModelProject.GetUaNodeModel(node.ParentReference).DisplayName.Current;
                        // The value field layout is derived from the data type id string and
                        // decides how the stored value is read back below.
                        variableTypeFormData.ValueFieldMetadata = this.GetValueFieldsForDatatype(variableTypeFormData.SelectedDatatypeNodeId);

                        // When the metadata marks the null option as disabled, IsValueNull is
                        // forced to true whatever the stored value is. Otherwise it mirrors
                        // whether Value is null.
                        if (variableTypeFormData.ValueFieldMetadata.IsValueNullDisabled)
                        {
                            variableTypeFormData.ValueFieldMetadata.IsValueNull = true;
                        }
                        else
                        {
                            variableTypeFormData.ValueFieldMetadata.IsValueNull = uaVariableModel.Value == null;
                        }

                        // The stored value is copied into the fields only when it is not treated
                        // as null.
                        if (!variableTypeFormData.ValueFieldMetadata.IsValueNull)
                        {
                            if (variableTypeFormData.ValueFieldMetadata.ValueFields != null)
                            {
                                // The single-field case is checked first, so a LocalizedText
                                // layout with exactly one field is read by ReadStaticValue rather
                                // than ReadLocalizedTextStaticValue.
                                if (variableTypeFormData.ValueFieldMetadata.ValueFields.Length == 1)
                                {
                                    ReadStaticValue(uaVariableModel.Value, variableTypeFormData.ValueFieldMetadata.ValueFields);
                                }
                                else if (variableTypeFormData.SelectedDatatypeNodeId == BaseNodesetInfo.BaseDataTypes.LocalizedText.ToString())
                                {
                                    ReadLocalizedTextStaticValue(uaVariableModel.Value, variableTypeFormData.ValueFieldMetadata.ValueFields);
                                }
                                else if (variableTypeFormData.ValueFieldMetadata.ValueFields.Length > 1)
                                {
                                    variableTypeFormData.ValueFieldMetadata.IsValueNullDisabled = true;
                                }
                            }
                        }

                        // Every known value rank is offered. The selected one is the entry whose
                        // Value equals the variable's ValueRank; a later match overwrites an
                        // earlier one, and with no match SelectedValueRank stays unset.
                        List<ValueRankMetadata> valueRanksList = new List<ValueRankMetadata>();

                        foreach (InformationModelHelper.ValueRankDefEntry valueRank in InformationModelHelper.CreateValueRankList())
                        {
                            valueRanksList.Add(valueRank.ValueRankMetadata);
                            if (valueRank.Value == uaVariableModel.ValueRank)
                            {
                                variableTypeFormData.SelectedValueRank = valueRank.ValueRankMetadata;
                            }
                        }

                        variableTypeFormData.AvailableValueRanks = valueRanksList.ToArray();
                        variableTypeFormData.ArrayDimensionValue = uaVariableModel.ArrayDimensions;

                        // Available access level names are the field names of the AccessLevelType
                        // definition. The list stays empty if that node is missing or is not a
                        // UaDataTypeModel.
                        UaDataTypeModel accessLevelType = this.CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.AccessLevelType) as UaDataTypeModel;
                        List<string> availableAccessLevels = new List<string>();
                        if (accessLevelType is not null)
                        {
                            foreach (UaDataTypeFieldModel field in accessLevelType.Definition.Fields)
                            {
                                availableAccessLevels.Add(field.Name);
                            }
                        }

                        variableTypeFormData.AvailableAccessLevel = availableAccessLevels.ToArray();
                        // Both the access level and the user access level are converted to field
                        // names against the same AccessLevelType node.
                        variableTypeFormData.SelectedAccessLevel = this.GetFieldNames(uaVariableModel.AccessLevel, StandardNodeIds.AccessLevelType);
                        // The user access level choices reuse the very same array instance as the
                        // access level choices.
                        variableTypeFormData.AvailableUserAccessLevel = variableTypeFormData.AvailableAccessLevel;
                        variableTypeFormData.SelectedUserAccessLevel = this.GetFieldNames(uaVariableModel.UserAccessLevel, StandardNodeIds.AccessLevelType);
                        variableTypeFormData.MinimumSamplingInterval = uaVariableModel.MinimumSamplingInterval;
                        variableTypeFormData.CanHistorize = uaVariableModel.Historizing;
                        result.VariableTypeFormData = variableTypeFormData;
                    }
                }
                else if (result.IsMethodNodeClassEnabled)
                {
                    // A method's edit form carries only its parent reference.
                    if (node is UaMethodModel uaMethodModel)
                    {
                        result.SelectedNodeClass = NodeClassType.Method;
                        MethodTypeFormData methodTypeFormData = new MethodTypeFormData();
                        methodTypeFormData.ParentReferenceNodeId = node.ParentReference.ToString();
                        methodTypeFormData.ParentReferenceNodeName = this.CurrentInformationModelProject.GetUaNodeModel(node.ParentReference).DisplayName.Current;
                        result.MethodTypeFormData = methodTypeFormData;
                    }
                }
            }
            catch
            {
                // Every failure yields null, so a caller cannot tell an unknown node from an error
                // while reading it.
                return null;
            }

            return result;
        }

        /// <summary>
        /// Accepts the Form data.
        /// </summary>
        /// <param name="selectedNodeId">The selected node id.</param>
        /// <param name="formData">The submitted form data.</param>
        /// <returns>An id that identifies the ongoing edit process.</returns>
        public string PostObjectTypeEditNodeFormData(string selectedNodeId, ObjectTypeSelectedFormData formData)
        {
            // The GUID is returned at once, before any work is done. The outcome arrives later as
            // the Id of the onInstanceEdited event args, which is how callers match the result to
            // their request.
            string returnId = Guid.NewGuid().ToString();
            // The closure captures formData and selectedNodeId, which are read later on a
            // thread-pool thread.
            ThreadPool.QueueUserWorkItem((_) => this.PostObjectTypeEditNodeFormDataCallback(returnId, selectedNodeId, formData));
            return returnId;
        }

        /// <summary>
        /// Is called by PostObjectTypeEditNodeFormData.
        /// </summary>
        /// <param name="returnId">An id that identifies the ongoing edit process.</param>
        /// <param name="selectedNodeId">The selected node id.</param>
        /// <param name="formData">The submitted form data.</param>
        private void PostObjectTypeEditNodeFormDataCallback(string returnId, string selectedNodeId, ObjectTypeSelectedFormData formData)
        {
            // The args start out as a failure and are switched to success only after every step
            // has passed. The finally block relies on this flag.
            NodeChangedEventArgs args = new NodeChangedEventArgs
            {
                Id = returnId,
                IsOperationSuccessful = false,
            };

            try
            {
                // The lock serializes this edit with every other model-changing callback that uses
                // the same lock object.
                lock (this.GlobalChangeModelActionsLockObject)
                {
                    // If no transaction starts, the method returns early. The finally block still
                    // runs, raising onInstanceEdited with a failure and ending the transaction
                    // with false.
                    this.CurrentHostQueries.BeginBackendTransaction(out bool isTransactionStarted);
                    if (isTransactionStarted == false)
                    {
                        return;
                    }

                    // The replacement node description is built from the submitted form only.
                    var nodeObject = this.CreateNodeObject(formData);
                    var uaNodeId = Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId.Parse(selectedNodeId);
                    // The 'as' cast yields null for a node that is not an object. Reading
                    // Extensions then throws, the catch reports it and the edit counts as failed.
                    var uaObjectDbSource = this.CurrentInformationModelProject.GetUaNodeModel(uaNodeId) as UaObjectModel;
                    // The existing node's extensions are carried over onto the replacement, so the
                    // edit keeps them even though the form does not contain them.
                    nodeObject.Extensions = uaObjectDbSource.Extensions;

                    // EditInstance returns the ids of nodes whose mappings must go; null means
                    // there is nothing to remove.
                    var removedMappingsForNodes = this.CurrentInformationModelProject.EditInstance(uaNodeId, nodeObject);

                    if (removedMappingsForNodes != null)
                    {
                        foreach (string nodeId in removedMappingsForNodes)
                        {
                            this.DeleteMappingsForUaNode(nodeId);
                        }
                    }

                    // Mappings that refer to the edited node are updated only after the stale
                    // mappings have been deleted.
                    MappingQueries.UpdateMappingUaNodeChanged((MappingQueries)this.CurrentBackEndQueries.MappingQueries, selectedNodeId);

                    args.IsOperationSuccessful = true;
                    // The affected paths are computed after the edit, so they describe the node in
                    // its edited state.
                    args.AffectedNodeAddresses = InformationModelHelper.GetNodeIdPaths(this.CurrentInformationModelProject, selectedNodeId);
                }
            }
            catch (Exception x)
            {
                this.CurrentMessageHandler.ShowException("PostObjectTypeEditNodeFormDataCallback", x);
            }
            finally
            {
                // The order is fixed: first the event, then the end of the transaction with the
                // success flag, then the change notifications, sent only on success. Subscribers
                // run on the thread-pool thread.
                this.onInstanceEdited?.Invoke(this, args);
                this.CurrentHostQueries.EndBackendTransaction(args.IsOperationSuccessful);
                if (args.IsOperationSuccessful)
                {
                    this.CurrentHostQueries.OnInformationModelChanged();
                    this.CurrentHostQueries.OnMappingModelChanged();
                }
            }
        }

        /// <summary>
        /// Accepts the Variable type Form data.
        /// </summary>
        /// <param name="selectedNodeId">The selected node id.</param>
        /// <param name="formData">The submitted form data.</param>
        /// <returns>An id that identifies the ongoing edit process.</returns>
        public string PostVariableTypeEditNodeFormData(string selectedNodeId, VariableTypeSelectedFormData formData)
        {
            // As with the object edit, the id is returned immediately and reappears as the Id of
            // the onInstanceEdited args.
            string returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem((_) => this.PostVariableTypeEditNodeFormDataCallback(returnId, selectedNodeId, formData));
            return returnId;
        }

        /// <summary>
        /// Is called by PostVariableTypeEditNodeFormData.
        /// </summary>
        /// <param name="returnId">An id that identifies the ongoing edit process.</param>
        /// <param name="selectedNodeId">The selected node id.</param>
        /// <param name="formData">The submitted form data.</param>
        private void PostVariableTypeEditNodeFormDataCallback(string returnId, string selectedNodeId, VariableTypeSelectedFormData formData)
        {
            NodeChangedEventArgs args = new NodeChangedEventArgs
            {
                Id = returnId,
                IsOperationSuccessful = false,
            };

            try
            {
                lock (this.GlobalChangeModelActionsLockObject)
                {
                    // A failed transaction start returns early, and the finally block still
                    // reports the failure and ends the transaction.
                    this.CurrentHostQueries.BeginBackendTransaction(out bool isTransactionStarted);
                    if (isTransactionStarted == false)
                    {
                        return;
                    }

                    // Unlike the object path, no extensions are copied from the existing node; the
                    // replacement comes from the form alone.
                    var nodeObject = this.CreateNodeVariable(formData);
                    var uaNodeId = Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId.Parse(selectedNodeId);

                    // The ids returned here have their mappings deleted one by one. A null result
                    // skips that step.
                    var removedMappingsForNodes = this.CurrentInformationModelProject.EditInstance(uaNodeId, nodeObject);
                    if (removedMappingsForNodes != null)
                    {
                        foreach (string nodeId in removedMappingsForNodes)
                        {
                            this.DeleteMappingsForUaNode(nodeId);
                        }
                    }

                    // Mappings of the edited variable are updated after the stale ones have been
                    // removed.
                    MappingQueries.UpdateMappingUaNodeChanged((MappingQueries)this.CurrentBackEndQueries.MappingQueries, selectedNodeId);

                    args.IsOperationSuccessful = true;
                    args.AffectedNodeAddresses = InformationModelHelper.GetNodeIdPaths(this.CurrentInformationModelProject, selectedNodeId);
                }
            }
            catch (Exception x)
            {
                this.CurrentMessageHandler.ShowException("PostVariableTypeEditNodeFormDataCallback", x);
            }
            finally
            {
                // The same ordering as in the object callback applies: event, transaction end,
                // then notifications on success.
                this.onInstanceEdited?.Invoke(this, args);
                this.CurrentHostQueries.EndBackendTransaction(args.IsOperationSuccessful);
                if (args.IsOperationSuccessful)
                {
                    this.CurrentHostQueries.OnInformationModelChanged();
                    this.CurrentHostQueries.OnMappingModelChanged();
                }
            }
        }

        /// <summary>
        /// Is raised when an instance was edited. Needed by the frontend.
        /// </summary>
        public event EventHandler<NodeChangedEventArgs> onInstanceEdited;

        /// <summary>
        /// Gets all available optional components for a type.
        /// </summary>
        /// <param name="selectedNodeId">The node id that points to the node you want to have the optional components for.</param>
        /// <returns>The list of optional components.</returns>
        public OptionalComponentNode[] GetEditOptionalComponentNodes(string selectedNodeId)
        {
            // Both paths below assign the array, and each marks the components the node already
            // has.
            OptionalComponentNode[] components = null;

            // An event id under a parent event type is handled through its event extension. The
            // component tree then comes from the event's type, and matching is done by node id.
            if (InformationModelHelper.TryGetEventParentEventType(this.CurrentInformationModelProject, selectedNodeId, out var node, out var parentNode, out LGeneratesEvent eventExtension))
            {
                // The optional property ids stored in the extension become the set of components
                // to mark as selected.
                HashSet<string> optionalPropertyNodeIds = new HashSet<string>(eventExtension.OptionalPropertyNodeIds);
                components = this.GetOptionalComponentNodesByTypeDefinitionNodeId(eventExtension.NodeId);
                this.SelectOptionalComponentByIdRecursive(components, optionalPropertyNodeIds);
                return components;
            }

            // For an ordinary node, the tree comes from its type definition, and matching is done
            // by browse name.
            UaNodeModel selectedNode = this.CurrentInformationModelProject.GetUaNodeModel(selectedNodeId);

            // The set holds the browse names of every optional, optional-placeholder or
            // exposes-its-array descendant, at any depth.
            HashSet<string> optionalChildComponent = this.GetAllSelectedChildNodesRecursive(selectedNode);
            components = this.GetOptionalComponentNodesByTypeDefinitionNodeId(selectedNode.TypeDefinition.ToString());

            // Because matching is by name across all depths, a component is marked whenever any
            // such descendant anywhere shares its browse name.
            this.SelectOptionalComponentByNameRecursive(components, optionalChildComponent);

            return components;
        }

        /// <summary>
        /// The list is turned into a set, so repeated browse names from different branches collapse
        /// into one entry.
        /// </summary>
        private  HashSet<string> GetAllSelectedChildNodesRecursive(UaNodeModel uaNode)
        {
            List<string> optionalChildComponent = new List<string>();
            this.CollectChildNodes(uaNode, optionalChildComponent);
            return new HashSet<string>(optionalChildComponent);
        }

        /// <summary>
        /// Walks the tree depth first. For example, child A (Optional) holding B (Mandatory), which
        /// holds C (Optional), yields {A, C}.
        /// </summary>
        private void CollectChildNodes(UaNodeModel uaNode, List<string> optionalChildComponent)
        {
            optionalChildComponent.AddRange(uaNode.ChildNodes
                .Where(child =>
                                child.ModellingRule == StandardNodeIds.OptionalModellingRule ||
                                child.ModellingRule == StandardNodeIds.OptionalPlaceholderModellingRule ||
                                child.ModellingRule == StandardNodeIds.ExposesItsArrayModellingRule)
                .Select(node => node.BrowseName.Name)
                );

            // The walk descends into every child, whatever its modelling rule, so optional nodes
            // below mandatory ones are still found.
            foreach (var child in uaNode.ChildNodes)
            {
                this.CollectChildNodes(child, optionalChildComponent);
            }
        }

        /// <summary>
        /// Only sets IsSelected and never clears it. Every Children array must be non-null, and an
        /// empty array ends the recursion.
        /// </summary>
        private void SelectOptionalComponentByIdRecursive(OptionalComponentNode[] optionalComponents, HashSet<string> optionalPropertyNodeIds)
        {
            foreach (OptionalComponentNode optionalComponent in optionalComponents)
            {
                if (optionalPropertyNodeIds.Contains(optionalComponent.Id))
                {
                    optionalComponent.IsSelected = true;
                }

                this.SelectOptionalComponentByIdRecursive(optionalComponent.Children, optionalPropertyNodeIds);
            }
        }

        /// <summary>
        /// Works like the id-based variant but compares Name, and it has the same requirement of
        /// non-null Children arrays.
        /// </summary>
        private void SelectOptionalComponentByNameRecursive(OptionalComponentNode[] optionalComponents, HashSet<string> optionalChildComponent)
        {
            foreach (OptionalComponentNode node in optionalComponents)
            {
                if(optionalChildComponent.Contains(node.Name))
                {
                    node.IsSelected = true;
                }

                this.SelectOptionalComponentByNameRecursive(node.Children, optionalChildComponent);
            }
        }

        /// <summary>
        /// Gets a value indicating whether an extra confirmation of deletion is needed as it has high impact.
        /// </summary>
        /// <param name="selectedNodeId">The node id that points to the node you want to check.</param>
        /// <returns>A confirmation is needed or not.</returns>
        public bool IsConfirmationOnDeleteNeeded(string selectedNodeId)
        {
            // Event notifier ids never need an extra confirmation; every other id does.
            if (InformationModelHelper.IsNodeInfoIdEvent(selectedNodeId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the given information node.
        /// </summary>
        /// <param name="selectedNodeId">The node id that points to the node you want to delete.</param>
        public void DeleteInformationNode(string selectedNodeId)
        {
            // The generated id only travels inside the event args, because this method returns
            // nothing to the caller.
            string returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem((_) => this.DeleteInformationNodeCallback(returnId, selectedNodeId));
        }

        /// <summary>
        /// Runs on a thread-pool thread. It removes either one event notifier from an object or a
        /// whole node, depending on the kind of id.
        /// </summary>
        private void DeleteInformationNodeCallback(string returnId, string selectedNodeId)
        {
            var args = new NodeChangedEventArgs
            {
                Id = returnId,
                IsOperationSuccessful = false,
            };

            try
            {
                lock (this.GlobalChangeModelActionsLockObject)
                {
                    // The transaction flag is checked inside each branch rather than by returning
                    // early, so a failed start simply leaves the operation marked as failed.
                    this.CurrentHostQueries.BeginBackendTransaction(out bool isTransactionStarted);

                    if (InformationModelHelper.IsNodeInfoIdEvent(selectedNodeId))
                    {
                        if (isTransactionStarted && InformationModelHelper.TryGetEventParentEventType(this.CurrentInformationModelProject, selectedNodeId, out var node, out var parentNode, out LGeneratesEvent eventExtension))
                        {
                            // The event at position i is assumed to sit at the same position i in
                            // the object's Extensions, which is the element removed below.
                            if (InformationModelHelper.TryGetEventsFromUaObject(this.CurrentInformationModelProject, node, out LGeneratesEvent[] events))
                            {
                                for (int i = 0; i < events.Length; i++)
                                {
                                    if (events[i].NodeId == eventExtension.NodeId)
                                    {
                                        // A copy of the extensions is made without the matching
                                        // event; the node's own array is left untouched until
                                        // EditInstance writes the new one.
                                        List<XmlElement> eventExtensions = new List<XmlElement>(((UaObjectModel)node).Extensions);
                                        eventExtensions.RemoveAt(i);
                                        UaNodeModel parentUaNode = this.CurrentInformationModelProject.GetUaNodeModel(node.ParentId);
                                        // A node instance is rebuilt from the node under its
                                        // parent, given the reduced extensions, and written back
                                        // through EditInstance.
                                        NodeInstance parentInstance = this.CurrentInformationModelProject.GetNodeInstanceFromNode(node, parentUaNode, parentUaNode.NodeId);
                                        parentInstance.Extensions = eventExtensions.ToArray();
                                        this.CurrentInformationModelProject.EditInstance(node.NodeId, parentInstance);

                                        if (eventExtensions.Count == 0)
                                        {
                                            // Remove Notifier-Reference, if all event extensions are already removed, to enable deletion of object,
                                            // which is enabled by EventSource property.
                                            foreach (var reference in node.References)
                                            {
                                                // Only the first HasNotifier reference that points
                                                // to the Server object is deleted.
                                                if (reference.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasNotifier &&
                                                    reference.Value == BaseNodesetInfo.ServerObjects.Server)
                                                {
                                                    this.CurrentInformationModelProject.DeleteReference(node, BaseNodesetInfo.ReferenceTypes.HasNotifier, BaseNodesetInfo.ServerObjects.Server);
                                                    break;
                                                }
                                            }
                                        }

                                        // The notifier mapping is keyed by both the object's id
                                        // and the parent event's id.
                                        this.CurrentMappingModelProject.DeleteNotifierMappingItem(node.NodeId.ToString(), parentNode.NodeId.ToString());

                                        args.IsOperationSuccessful = true;
                                        args.AffectedNodeAddresses = InformationModelHelper.GetNodeIdPaths(this.CurrentInformationModelProject, node.NodeId.ToString());
                                        // Only the first matching event is removed, and only that
                                        // removal marks the operation as successful.
                                        break;
                                    }
                                }
                            }
                        }

                        // The event path announces an information model change only. The
                        // notification is sent inside the lock, before the transaction ends.
                        if (args.IsOperationSuccessful)
                        {
                            this.CurrentHostQueries.OnInformationModelChanged();
                        }
                    }
                    else
                    {
                        if (isTransactionStarted)
                        {
                            var nodeId = Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId.Parse(selectedNodeId);

                            // A node that no longer exists ends the method here; the finally block
                            // still raises onInstanceDeleted with a failure.
                            UaNodeModel deletedNode = this.CurrentInformationModelProject?.GetUaNodeModel(nodeId);
                            if (deletedNode == null)
                            {
                                return; // User tries to remove a node that's not available anymore
                            }

                            // The paths are collected while the node still exists, before
                            // DeleteNode removes it.
                            string[] affectedNodeAddresses = InformationModelHelper.GetNodeIdPaths(this.CurrentInformationModelProject, nodeId?.ToString());

                            for (int i = 0; i < affectedNodeAddresses.Length; ++i)
                            {
                                // Remove the variable reference
                                var refPath = affectedNodeAddresses[i];
                                // Each path is cut at its last slash, so a path such as a/b/c
                                // becomes a/b and points to the parent. A path without a slash is
                                // left as it is.
                                var refIndex = refPath.LastIndexOf('/');
                                if (refIndex != -1)
                                {
                                    affectedNodeAddresses[i] = refPath.Substring(0, refIndex);
                                }
                            }

                            // DeleteNode returns the ids whose mappings must be deleted as well;
                            // null means none.
                            IEnumerable<string> mappingNodesToDelete = this.CurrentInformationModelProject?
                                .DeleteNode(nodeId, deletedNode?.ParentId);

                            if (mappingNodesToDelete != null)
                            {
                                foreach (var nodeIdToDelete in mappingNodesToDelete)
                                {
                                    this.DeleteMappingsForUaNode(nodeIdToDelete);
                                }
                            }

                            args.IsOperationSuccessful = true;
                            args.AffectedNodeAddresses = affectedNodeAddresses;
                        }

                        // Both notifications are sent inside the lock, before
                        // EndBackendTransaction runs in the finally block.
                        if (args.IsOperationSuccessful)
                        {
                            this.CurrentHostQueries.OnInformationModelChanged();
                            this.CurrentHostQueries.OnMappingModelChanged();
                        }
                    }
                }
            }
            catch (Exception x)
            {
                this.CurrentMessageHandler.ShowException("DeleteInformationNodeCallback", x);
            }
            finally
            {
                // The event is chosen by the kind of id, not by the outcome, so failed deletions
                // are reported through the same event.
                if (InformationModelHelper.IsNodeInfoIdEvent(selectedNodeId))
                {
                    this.EventTypeNotifierRemoved?.Invoke(this, args);
                }
                else
                {
                    this.onInstanceDeleted?.Invoke(this, args);
                }

                // The transaction is ended last, after subscribers have seen the result.
                this.CurrentHostQueries.EndBackendTransaction(args.IsOperationSuccessful);
            }
        }

        /// <summary>
        /// Will delete all matching mappings for the given information node.
        /// </summary>
        /// <param name="uaNodeModel">The info node which mappings will be deleted.</param>
        private void DeleteMappingsForUaNode(UaNodeModel uaNodeModel)
        {
            // Objects and other node classes return here without touching the mapping project.
            if (!((uaNodeModel is UaVariableModel) || (uaNodeModel is UaMethodModel)))
            {
                // only variables and methods can have mapping entries.
                return;
            }

            this.CurrentMappingModelProject.DeleteItem(uaNodeModel.NodeId.ToString());
        }

        /// <summary>
        /// Will delete all matching mappings for the given information node id.
        /// </summary>
        /// <param name="nodeId">The info node id which mappings will be deleted.</param>
        private void DeleteMappingsForUaNode(string nodeId)
        {
            // This overload deletes by id without checking the node class, which lets it handle
            // ids returned by EditInstance and DeleteNode.
            this.CurrentMappingModelProject.DeleteItem(nodeId);
        }

        /// <summary>
        /// Is raised when an instance was deleted. Needed by the frontend.
        /// </summary>
        public event EventHandler<NodeChangedEventArgs> onInstanceDeleted;

        /// <summary>
        /// Gets the options that can be displayed in a specific context type menu.
        /// </summary>
        /// <param name="selectedNodeId">The node id that points to the node you want to know the options that are applicable for.</param>
        /// <returns>The applicable options.</returns>
        public string[] GetInfoTreeContextMenuApplicableOptions(string selectedNodeId)
        {
            List<string> result = new List<string>();
            // While online, the context menu gets no options at all.
            if (this.CurrentHostQueries.IsOnline())
            {
                return result.ToArray();
            }

            try
            {
                var uaNodeId = Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId.Parse(selectedNodeId);
                UaNodeModel uaNode = this.CurrentInformationModelProject.GetUaNodeModel(uaNodeId);

                if (uaNode == null)
                {
                     // An unknown node also gets an empty option list.
                     return result.ToArray();
                }

                // These three flags describe the node and decide which options the two helpers
                // below add.
                bool isMandatoryUaNode = uaNode.ModellingRule == BaseNodesetInfo.ModellingRule.Mandatory;
                bool isArgumentUaNode = this.IsInputOrOutputArgumentNode(uaNode);
                bool isEventInstance = InformationModelHelper.IsNodeInfoIdEvent(selectedNodeId);

                // Instance options are appended first, then options that depend on the node's own
                // namespace.
                this.AddInstanceOptions(result, uaNode, isArgumentUaNode, isEventInstance);
                this.AddOwnNamespaceOptions(result, uaNode, isMandatoryUaNode, isArgumentUaNode, isEventInstance, selectedNodeId);
            }
            catch (Exception x)
            {
                // After an exception is reported, the options already added before it are still
                // returned.
                this.CurrentMessageHandler.ShowException("GetInfoTreeContextMenuApplicableOptions", x);
            }

            return result.ToArray();
        }
        #endregion
    }
}

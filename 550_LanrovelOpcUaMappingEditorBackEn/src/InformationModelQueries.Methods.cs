/*
 * Builds the context-menu entry keys offered for a selected information-model node, and runs
 * model-changing operations in the background: import, export, settings update, method creation
 * and editing, and adding method arguments. Each public Perform/Post/Add method creates a GUID id,
 * queues a callback on the thread pool and returns the id at once, so callers match the later
 * event by that id. Each callback takes GlobalChangeModelActionsLockObject, begins a backend
 * transaction, makes the change, then in its finally block raises the matching event and ends the
 * transaction with the success flag. Most callbacks that change the model call
 * OnInformationModelChanged only after success, outside the lock. The Get methods are synchronous
 * and build form data for editing method arguments.
 */
namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
    using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;

    using OpcInformationModel = Lanrovel.OpcUaModel.InformationModel;

    #endregion

    internal partial class InformationModelQueries : IInformationModelQueries
    {
        #region Helper methods

        /// <summary>
        /// Adds "addinstance", and "paste" after it, to the entry list. Nothing is added for nodes
        /// flagged by isLGeneratesEvent.
        /// </summary>
        private void AddInstanceOptions(
            List<string> contextMenuEntries,
            OpcInformationModel.InformationModel.UaNodeModel uaNodeModel,
            bool isInputOrOutputArgumentNode,
            bool isLGeneratesEvent)
        {
            if (!isLGeneratesEvent)
            {
                // Because of the grouping, IsAddMethodEnabled alone is enough, even for an
                // argument node. Object or variable adding counts only when the node is not an
                // argument node. Example: an argument node whose only enabled check is
                // IsAddMethodEnabled still gets "addinstance".
                if (((!isInputOrOutputArgumentNode && (IsAddObjectEnabled(uaNodeModel) || IsAddVariableEnabled(uaNodeModel)))) || IsAddMethodEnabled(uaNodeModel))
                {
                    contextMenuEntries.Add("addinstance");

                    // "paste" is only considered once "addinstance" was offered, so paste never
                    // shows without a target for adding.
                    if (this.IsPastePossible(uaNodeModel))
                    {
                        contextMenuEntries.Add("paste");
                    }
                }
            }
        }

        /// <summary>
        /// Appends editing entries only for nodes in the user model namespace. Nodes from other
        /// namespaces get no entries from here. Entries are appended in a fixed order, which is the
        /// order the caller receives them.
        /// </summary>
        private void AddOwnNamespaceOptions(
            List<string> contextMenuEntries,
            OpcInformationModel.InformationModel.UaNodeModel uaNodeModel,
            bool isNodeModelMandatory,
            bool isInputOrOutputArgumentNode,
            bool isLGeneratesEvent,
            string selectedNodeId)
        {
            if (uaNodeModel.NodeId.NamespaceIndex == Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.UserModelNameSpaceIndex)
            {
                // The parent id is compared as its string form, the same form used for
                // selectedNodeId below.
                var isParentNodeMapped = this.CurrentBackEndQueries.MappingQueries.IsMapped(uaNodeModel.ParentId.ToString());
                var isNodeMapped = this.CurrentBackEndQueries.MappingQueries.IsMapped(selectedNodeId);

                // Cut and edit are offered only for object, variable or method nodes. They must
                // also not be arguments or event notifiers, not be mapped, and not be mandatory,
                // so mapped or mandatory nodes cannot be moved or changed from here.
                if (((uaNodeModel is OpcInformationModel.InformationModel.UaObjectModel) || (uaNodeModel is OpcInformationModel.InformationModel.UaVariableModel)) || (uaNodeModel is OpcInformationModel.InformationModel.UaMethodModel))
                {
                    if ((!isInputOrOutputArgumentNode) && (!isLGeneratesEvent) && (!isNodeMapped) && (!isNodeModelMandatory))
                    {
                        contextMenuEntries.Add("cut");
                        contextMenuEntries.Add("editinstance");
                    }
                }

                // Argument nodes can be edited only while their parent is not mapped.
                if (isInputOrOutputArgumentNode && (!isParentNodeMapped))
                {
                    // The ordinal search for ";LMethodeArg" in the id chooses the entries. Without
                    // that marker the node gets add/delete-all entries. With it, the node gets
                    // single edit/delete entries.
                    if (selectedNodeId.IndexOf(";LMethodeArg", StringComparison.Ordinal) < 0)
                    {
                        contextMenuEntries.Add("addargument");
                        contextMenuEntries.Add("deletearguments");
                    }
                    else
                    {
                        contextMenuEntries.Add("editargument");
                        contextMenuEntries.Add("deleteargument");
                    }
                }

                // For a method node, scans its children to learn whether input and output argument
                // children already exist. Only the missing kinds are offered for adding.
                if (uaNodeModel.NodeClass == "Method")
                {
                    var containsInputArguments = false;
                    var containsOutputArguments = false;

                    foreach (var childNode in uaNodeModel.ChildNodes)
                    {
                        // Once a child is found to be an input-argument node, `continue` skips the
                        // output check for that same child, so one child is never counted as both.
                        // The loop does not break early; it only stops testing a flag once that
                        // flag is true.
                        if (!containsInputArguments)
                        {
                            containsInputArguments = Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.IsInputArgumentNode(childNode);
                            if (containsInputArguments)
                            {
                                continue;
                            }
                        }

                        if (!containsOutputArguments)
                        {
                            containsOutputArguments = Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.IsOutputArgumentNode(childNode);
                        }

                    }

                    // Example: children InputArguments and OutputArguments set both flags, so
                    // neither entry is added. With no children, both "addinputarguments" and
                    // "addoutputarguments" are added.
                    if (!containsInputArguments)
                    {
                        contextMenuEntries.Add("addinputarguments");
                    }

                    if (!containsOutputArguments)
                    {
                        contextMenuEntries.Add("addoutputarguments");
                    }
                }

                // Event notifiers can be added only where IsAddEventEnabled allows it, and never
                // from a node that is itself flagged by isLGeneratesEvent.
                if ((!isLGeneratesEvent) && IsAddEventEnabled(uaNodeModel))
                {
                    contextMenuEntries.Add("addeventnotifier");
                }

                // Deleting requires an unmapped node that is not an argument, event notifier or
                // mandatory node. Here the class is tested by the NodeClass string, not by the
                // model type as in the cut/edit check.
                if (!isNodeMapped)
                {
                    if ((!isLGeneratesEvent) && (!isInputOrOutputArgumentNode) && (!isNodeModelMandatory))
                    {
                        if ((uaNodeModel.NodeClass == "Object") || (uaNodeModel.NodeClass == "Variable") || (uaNodeModel.NodeClass == "Method"))
                        {
                            contextMenuEntries.Add("deleteinstance");
                        }
                    }
                }

                // Reference-type nodes in the user namespace always get "deletereference",
                // whatever their mapping state.
                if (uaNodeModel.NodeClass == "ReferenceType")
                {
                    contextMenuEntries.Add("deletereference");
                }

                // Copy is offered for object, variable and method nodes, even mapped or mandatory
                // ones, because copying does not change the source.
                if (!isLGeneratesEvent)
                {
                    if ((uaNodeModel is OpcInformationModel.InformationModel.UaObjectModel) || (uaNodeModel is OpcInformationModel.InformationModel.UaVariableModel) || (uaNodeModel is OpcInformationModel.InformationModel.UaMethodModel))
                    {
                        contextMenuEntries.Add("copy");
                    }
                }

                // Nodes flagged by isLGeneratesEvent get only their own edit/delete pair here, in
                // place of the instance entries above.
                if (isLGeneratesEvent)
                {
                    contextMenuEntries.Add("editeventnotifier");
                    contextMenuEntries.Add("deleteeventnotifier");
                }
            }
        }


        #endregion Helper Methods

        #region Implementation of IInformationModelQueries

        #region Import / Export

        /// <summary>Occurs when the import information model operation is completed.</summary>
        public event EventHandler<OperationResultEventArgs> ImportInformationModelOperationCompleted;

        /// <summary>Performs the import information model operation.</summary>
        /// <returns>The Id of this operation (can be used in the event handler {@see InformationModelQueries#ImportInformationModelOperationCompleted} for determining the operation result).</returns>
        public string PerformImportInformationModelOperation()
        {
            // The GUID is returned to the caller and placed in the event args, letting a listener
            // tell which queued import finished.
            var returnId = Guid.NewGuid().ToString();

            // The static callback receives this instance explicitly. The lambda returns at once,
            // so the import runs later on a pool thread.
            ThreadPool.QueueUserWorkItem(_ => PerformImportInformationModelOperationCallback(returnId, this));
            return returnId;
        }

        /// <summary>Performs the import information model operation.</summary>
        /// <param name="returnId">The return id.</param>
        /// <param name="instance">Instance of the BackEnd InformationModelQueries</param>
        private static void PerformImportInformationModelOperationCallback(string returnId, InformationModelQueries instance)
        {
            // Starts as unsuccessful, so every early return or exception reports failure through
            // the event.
            var eventArgs = new OperationResultEventArgs
            {
                Id = returnId,
                IsOperationSuccessful = false
            };

            try
            {
                // The shared lock serializes import with every other model-changing callback in
                // this class.
                lock (instance.GlobalChangeModelActionsLockObject)
                {
                    // If the host refuses to start a transaction, nothing is imported.
                    instance.CurrentHostQueries.BeginBackendTransaction(out var isTransactionStarted);

                    if (!isTransactionStarted)
                    {
                        // Returning inside the try still runs the finally block, so the event is
                        // raised with failure and EndBackendTransaction(false) is called.
                        return;
                    }

                    // import OPCUA information model
                    eventArgs.IsOperationSuccessful = instance.CurrentHostQueries.ImportUaModel();
                }
            }
            catch (Exception exception)
            {
                // The exception is reported and not rethrown. An unhandled exception on a pool
                // thread would end the process.
                instance.CurrentMessageHandler.ShowException(nameof(PerformImportInformationModelOperationCallback), exception);
            }
            finally
            {
                // raise event that operation was triggered
                instance.ImportInformationModelOperationCompleted?.Invoke(instance, eventArgs);
                // The transaction is ended after listeners have been notified, with the same
                // success flag they received.
                instance.CurrentHostQueries.EndBackendTransaction(eventArgs.IsOperationSuccessful);
            }
        }

        /// <summary>Occurs when the export information model operation is completed.</summary>
        public event EventHandler<OperationResultEventArgs> ExportInformationModelOperationCompleted;

        /// <summary>Performs the export information model operation.</summary>
        /// <returns>The Id of this operation (can be used in the event handler {@see InformationModelQueries#ExportInformationModelOperationCompleted} for determining the operation result).</returns>
        public string PerformExportInformationModelOperation()
        {
            // Same pattern as import: a GUID returned now, with the export run later on a pool
            // thread.
            var returnId = Guid.NewGuid().ToString();

            // This callback is an instance method, so it uses this rather than an explicit
            // instance parameter.
            ThreadPool.QueueUserWorkItem(_ => this.PerformExportInformationModelOperationCallback(returnId));
            return returnId;
        }

        /// <summary>Performs the export information model operation.</summary>
        /// <param name="returnId">The return id.</param>
        private void PerformExportInformationModelOperationCallback(string returnId)
        {
            var eventArgs = new OperationResultEventArgs
            {
                Id = returnId,
                IsOperationSuccessful = false
            };

            try
            {
                lock (this.GlobalChangeModelActionsLockObject)
                {
                    // Export also needs a backend transaction and the shared lock, so it cannot
                    // overlap an import or edit.
                    this.CurrentHostQueries.BeginBackendTransaction(out var isTransactionStarted);

                    if (!isTransactionStarted)
                    {
                        return;
                    }

                    // export OPCUA information model
                    eventArgs.IsOperationSuccessful = this.CurrentHostQueries.ExportUaModel();
                }
            }
            catch (Exception exception)
            {
                // Failures are reported through the message handler; the event still fires from
                // finally with IsOperationSuccessful false.
                this.CurrentMessageHandler.ShowException(nameof(PerformExportInformationModelOperationCallback), exception);
            }
            finally
            {
                // raise event that operation was triggered
                this.ExportInformationModelOperationCompleted?.Invoke(this, eventArgs);
                // Ending the transaction follows the completed event, which mirrors the import
                // callback.
                this.CurrentHostQueries.EndBackendTransaction(eventArgs.IsOperationSuccessful);
            }
        }
        #endregion Import / Export

        #region Extensions

        #region Information Model Settings
        /// <summary>
        ///     Get Indformation Model Settings data (Version, ModelURI and Publication Date of the Nodeset)
        /// </summary>
        /// <returns> Information Model Settings data (Version, ModelURI and Publication Date of the Nodeset) </returns>
        public OpcUaMappingEditor.WebUI.Contracts.ViewDataModel.InformationModelSettingsInfo GetInformationModelSettingsData()
        {
            // Reads the first model of the nodeset, so an empty Models list throws here, and the
            // exception reaches the caller. The date is converted to UTC before formatting.
            var universalPublicationDate = this.CurrentInformationModelProject.UaNodeset.Models[0].PublicationDate.ToUniversalTime();

            return new OpcUaMappingEditor.WebUI.Contracts.ViewDataModel.InformationModelSettingsInfo
            {
                Version = this.CurrentInformationModelProject.UaNodeset.Models[0].Version,
                ModelURI = this.CurrentInformationModelProject.UaNodeset.Models[0].ModelUri,
                PublicationDate = $"{universalPublicationDate.Day:D2}-{universalPublicationDate.Month:D2}-{universalPublicationDate.Year:D4}",
                VersionValidationRegEx = "^\\d{1,5}(\\.\\d{1,5}){1,3}$",
                ModelURIValidationRegEx = "^(http|https|urn)://.*"
            };
        }

        /// <summary>Update Indformation Model Settings data (Version, ModelURI and Publication Date of the Nodeset)</summary>
        /// <param name="dataObject"> Formdata which conatains Version, ModelURI and Publication Date of the Nodeset </param>
        /// <returns> Id of the Update operation </returns>
        public string UpdateInformationModelSettingsData(OpcUaMappingEditor.WebUI.Contracts.ViewDataModel.InformationModelSettingsInfo dataObject)
        {
            // Returns the GUID at once; the listener of onInfoModelSettingsChanged receives it
            // when the update has run.
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => this.UpdateInformationModelSettingsDataCallback(returnId, dataObject));
            return returnId;
        }

        /// <summary> Callback for UpdateInformationModelSettingsData</summary>
        /// <param name="returnId"> Optional return id</param>
        /// <param name="dataObject"> Formdata which conatains Version, ModelURI and Publication Date of the Nodeset </param>
        private void UpdateInformationModelSettingsDataCallback(string returnId, OpcUaMappingEditor.WebUI.Contracts.ViewDataModel.InformationModelSettingsInfo dataObject)
        {
            // Starts as failed, so blank input, a refused transaction or an exception all report
            // failure.
            var eventArgs = new OperationResultEventArgs { Id = returnId, IsOperationSuccessful = false };

            try
            {
                lock (this.GlobalChangeModelActionsLockObject)
                {
                    this.CurrentHostQueries.BeginBackendTransaction(out var isTransactionStarted);

                    if (!isTransactionStarted)
                    {
                        return;
                    }

                    // assert that nothing bad happended. Should never ever be triggered
                    if ((string.IsNullOrWhiteSpace(dataObject.ModelURI)) || (string.IsNullOrWhiteSpace(dataObject.Version)) || (string.IsNullOrWhiteSpace(dataObject.PublicationDate)))
                    {
                        // Blank fields abort before anything in the project is changed.
                        return;
                    }

                    // Matches the format produced by GetInformationModelSettingsData, so an
                    // unchanged form parses back to the same day.
                    var dateFormat = "dd-MM-yyyy";
                    // Kept as a fallback: if the text does not parse, the stored date is written
                    // back unchanged, and the update still succeeds.
                    var publicationDate = this.CurrentInformationModelProject.UaNodeset.Models[0].PublicationDate; // unchanged original PublicationDate

                    // update publication date
                    if (DateTime.TryParseExact(dataObject.PublicationDate, dateFormat, null, System.Globalization.DateTimeStyles.AssumeUniversal, out var newPublicationDate))
                    {
                        // With AssumeUniversal alone, .NET returns the parsed value converted to
                        // local time. ToUniversalTime brings it back to UTC to match the stored
                        // value.
                        publicationDate = newPublicationDate.ToUniversalTime();
                    }

                    // URI and version are written as given; the regexes sent to the form are not
                    // checked again here.
                    this.CurrentInformationModelProject.UpdateModelSetting(dataObject.ModelURI, dataObject.Version, publicationDate);
                    eventArgs.IsOperationSuccessful = true;
                }
            }
            catch (Exception ex)
            {
                this.CurrentMessageHandler.ShowException(nameof(UpdateInformationModelSettingsDataCallback), ex);
            }
            finally
            {
                // This operation reports through onInfoModelSettingsChanged, not through the
                // import or export events.
                this.onInfoModelSettingsChanged?.Invoke(this, eventArgs);
                this.CurrentHostQueries.EndBackendTransaction(eventArgs.IsOperationSuccessful);
            }

            // Model-change notification runs only on success, after the lock is released and the
            // transaction has ended.
            if (eventArgs.IsOperationSuccessful)
            {
                this.CurrentHostQueries.OnInformationModelChanged();
            }
        }

        #endregion Information Model Settings

        /// <summary>Occurs when the information model settings have been changed.</summary>
        public event EventHandler<OperationResultEventArgs> onInfoModelSettingsChanged;

        /// <summary>Fire import information model operation completed event causing a reload of the information model tree view.</summary>
        public void FireImportInformationModelOperationCompleted()
        {
            // Fire import information model operation completed event causing a reload of the information model tree view.
            var eventArgs = new OperationResultEventArgs
            {
                Id = "0",
                IsOperationSuccessful = true
            };

            // The fixed id "0" is not a GUID from any queued operation. Listeners that react to
            // any completion reload the tree, but none can match it to a request.
            ImportInformationModelOperationCompleted?.Invoke(this, eventArgs);
        }

        #region Add / -Edit Method Type Instance functions

        /// <summary>Returns the post method type node information model operation.</summary>
        /// <param name="formData">The form data.</param>
        /// <returns>The Id of this operation (can be used in the event handler {@see InformationModelQueries#onInstanceAdded} for determining the operation result).</returns>
        public string PostMethodTypeNodeData(MethodTypeSelectedFormData formData)
        {
            // Like import, the static callback gets this instance passed in, and the id is
            // returned before the method is created.
            var returnId = Guid.NewGuid().ToString();

            ThreadPool.QueueUserWorkItem(_ => PostMethodTypeNodeDataCallback(returnId, this, formData));
            return returnId;
        }

        /// <summary>Posts the method type node data callback.</summary>
        /// <param name="returnId">The return id.</param>
        /// <param name="instance">The instance.</param>
        /// <param name="formData">The form data.</param>
        private static void PostMethodTypeNodeDataCallback(string returnId, InformationModelQueries instance, MethodTypeSelectedFormData formData)
        {
            // NodeChangedEventArgs also carries AffectedNodeAddresses, which are set only on
            // success.
            var eventArgs = new NodeChangedEventArgs
            {
                Id = returnId,
                IsOperationSuccessful = false,
            };

            try
            {
                lock (instance.GlobalChangeModelActionsLockObject)
                {
                    instance.CurrentHostQueries.BeginBackendTransaction(out var isTransactionStarted);

                    if (!isTransactionStarted)
                    {
                        return;
                    }

                    // CreateNodeMethod returns null when the form data cannot be converted, after
                    // it has already reported the exception.
                    var nodeInstance = instance.CreateNodeMethod(formData);

                    // Add instance to information model
                    var uaNodeModel = instance.CurrentInformationModelProject.AddMethod(nodeInstance);

                    // A null result from AddMethod ends the operation as failed, and no argument
                    // children are created.
                    if (uaNodeModel == null)
                    {
                        return;
                    }

                    // Each new method gets an InputArguments and an OutputArguments property
                    // child, created in that order under the same lock and transaction.
                    CreateAndRegisterArgumentsNode(instance, uaNodeModel, "InputArguments");
                    CreateAndRegisterArgumentsNode(instance, uaNodeModel, "OutputArguments");

                    eventArgs.IsOperationSuccessful = true;

                    // Paths are computed for the parent node, since the new method appears beneath
                    // it in the tree.
                    eventArgs.AffectedNodeAddresses = Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.GetNodeIdPaths(instance.CurrentInformationModelProject, formData.ParentNodeId);
                }
            }
            catch (Exception exception)
            {
                instance.CurrentMessageHandler.ShowException(nameof(PostMethodTypeNodeDataCallback), exception);
            }
            finally
            {
                // Event handler is subscribed in the method "Subscribe()"
                instance.onInstanceAdded?.Invoke(instance, eventArgs);
                // As in the other callbacks, listeners on onInstanceAdded hear the result before
                // the transaction is ended.
                instance.CurrentHostQueries.EndBackendTransaction(eventArgs.IsOperationSuccessful);
            }

            if (eventArgs.IsOperationSuccessful)
            {
                // The change notification is made only after a successful add, once the lock and
                // transaction are done.
                instance.CurrentHostQueries.OnInformationModelChanged();
            }
        }

        /// <summary>Creates the node method.</summary>
        /// <param name="formData">The form data.</param>
        /// <returns>Created node instance method</returns>
        private OpcInformationModel.InputModels.NodeInstance CreateNodeMethod(MethodTypeSelectedFormData formData)
        {
            // Shared by method creation and method editing. Any failure, such as an unparsable
            // parent or reference node id, is reported and turns into a null result.
            try
            {
                // Evaluate namespace index
                var namespaceIndex = this.GetNamespaceIndex(formData.SelectedNamespace);

                // Blank browse or display names fall back to Name; for example, Name "Start" with
                // both blank gives BrowseName and DisplayName "Start". A namespace index of -1
                // becomes 0, and an unparsable browse-name namespace index also becomes 0.
                var nodeInstance = new OpcInformationModel.InputModels.NodeInstance
                {
                    NodeClass = OpcInformationModel.InputModels.NodeClassType.Method,
                    BrowseName = !string.IsNullOrWhiteSpace(formData.BrowseNameValue) ? formData.BrowseNameValue : formData.Name,
                    DisplayName = !string.IsNullOrWhiteSpace(formData.DisplayNameValue) ? formData.DisplayNameValue : formData.Name,
                    SymbolicName = formData.Name,
                    DisplayNameLocale = formData.DisplayNameLocale,
                    Description = formData.DescriptionValue,
                    DescriptionLocale = formData.DescriptionLocale,
                    Namespace = namespaceIndex != -1 ? namespaceIndex : 0,
                    BrowseNameNsIndex = int.TryParse(formData.SelectedBrowseNameNsIndex, out var selectedBrowseNameNsIndex) ? selectedBrowseNameNsIndex : 0,
                    Parent = OpcInformationModel.InformationModel.NodeId.Parse(formData.ParentNodeId),
                    ParentReferenceType = OpcInformationModel.InformationModel.NodeId.Parse(formData.ParentReferenceNodeId)
                };

                return nodeInstance;
            }
            catch (Exception exception)
            {
                this.CurrentMessageHandler.ShowException(nameof(this.CreateNodeMethod), exception);
                return null;
            }
        }


        /// <summary>Creates the and register arguments node.</summary>
        /// <param name="instance">The instance.</param>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="name">The name.</param>
        /// <returns>Created argument node id</returns>
        private static OpcInformationModel.InformationModel.NodeId CreateAndRegisterArgumentsNode(InformationModelQueries instance, OpcInformationModel.InformationModel.UaNodeModel parentNode, string name)
        {
            // The arguments container is a Variable in the parent's namespace, with the argument
            // data type and ValueRank 1. It is attached to the method by HasProperty, and both
            // access levels are 1.
            var createArgumentsNodeData = new OpcInformationModel.InputModels.NodeInstance
            {
                NodeClass = OpcInformationModel.InputModels.NodeClassType.Variable,
                BrowseName = name,
                DisplayName = name,
                DataType = Utilities.BackEndWebQueries.StandardNodeIds.ArgumentType,
                SymbolicName = name,
                TypeDefinition = Utilities.BackEndWebQueries.StandardNodeIds.BaseDataVariableType,
                Namespace = parentNode.NodeId.NamespaceIndex,
                BrowseNameNsIndex = 0,
                Parent = parentNode.NodeId,
                ParentReferenceType = Utilities.BackEndWebQueries.StandardNodeIds.HasProperty,
                AccessLevel = 1,
                UserAccessLevel = 1,
                ValueRank = 1,
            };

            // The created variable model is needed for the reference below and for returning its
            // id.
            var argumentsNode = instance.CurrentInformationModelProject.AddVariable(createArgumentsNodeData);

            // A HasTypeDefinition reference to PropertyType is added after creation, besides the
            // BaseDataVariableType set in TypeDefinition above.
            instance.CurrentInformationModelProject.AddReference(
                    argumentsNode,
                    Utilities.BackEndWebQueries.StandardNodeIds.HasTypeDefinition,
                    Utilities.BackEndWebQueries.StandardNodeIds.PropertyType);

            // Both callers in this class discard this id.
            return argumentsNode.NodeId;
        }

        /// <summary>Edits the method type node formdata.</summary>
        /// <param name="selectedNodeId">The selected node id.</param>
        /// <param name="formData">The form data.</param>
        /// <returns>Edited Instance node</returns>
        public string PostMethodTypeEditNodeFormData(string selectedNodeId, MethodTypeSelectedFormData formData)
        {
            // Queues the edit on the pool and returns its id, with the result delivered through
            // onInstanceEdited.
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => this.PostMethodTypeEditNodeFormDataCallback(returnId, selectedNodeId, formData));
            return returnId;
        }

        /// <summary>Edits the method type node formdata callback.</summary>
        /// <param name="returnId">The return id.</param>
        /// <param name="selectedNodeId">The selected node id.</param>
        /// <param name="formData">The form data.</param>
        public void PostMethodTypeEditNodeFormDataCallback(string returnId, string selectedNodeId, MethodTypeSelectedFormData formData)
        {
            // Starts as failed, so a refused transaction or an exception is reported as an
            // unsuccessful edit.
            var eventArgs = new NodeChangedEventArgs
            {
                Id = returnId,
                IsOperationSuccessful = false
            };

            try
            {
                lock (this.GlobalChangeModelActionsLockObject)
                {
                    this.CurrentHostQueries.BeginBackendTransaction(out var isTransactionStarted);

                    if (!isTransactionStarted)
                    {
                        return;
                    }

                    // The same conversion as creation is used, so blank names fall back to Name
                    // here too.
                    var nodeInstance = this.CreateNodeMethod(formData);

                    var nodeId = OpcInformationModel.InformationModel.NodeId.Parse(selectedNodeId);

                    // EditInstance returns the ids of child nodes its change affected; a null
                    // result skips mapping cleanup.
                    var changedChildNodeIds = this.CurrentInformationModelProject.EditInstance(nodeId, nodeInstance);

                    if (changedChildNodeIds != null)
                    {
                        // Mappings of every affected child are deleted, so no mapping is left
                        // pointing at a changed node.
                        foreach (var changedChildNodeId in changedChildNodeIds)
                        {
                                // Delete all existing mappings for the selected and potentially changed child node.
                                this.DeleteMappingsForUaNode(changedChildNodeId);
                        }
                    }

                    // Rename Mapping for the edited Node
                    MappingQueries.UpdateMappingUaNodeChanged((MappingQueries)this.CurrentBackEndQueries.MappingQueries, selectedNodeId);
                    // Success is set only after mapping cleanup and renaming have both run without
                    // throwing.
                    eventArgs.IsOperationSuccessful = true;

                    // Paths here are for the edited node itself, unlike creation, which uses the
                    // parent.
                    eventArgs.AffectedNodeAddresses = Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.GetNodeIdPaths(this.CurrentInformationModelProject, selectedNodeId);
                }
            }
            catch (Exception exception)
            {
                this.CurrentMessageHandler.ShowException(nameof(this.PostMethodTypeEditNodeFormDataCallback), exception);
            }
            finally
            {
                // onInstanceEdited fires from finally whatever the outcome, before the transaction
                // ends.
                this.onInstanceEdited?.Invoke(this, eventArgs);
                this.CurrentHostQueries.EndBackendTransaction(eventArgs.IsOperationSuccessful);
            }

            if (eventArgs.IsOperationSuccessful)
            {
                // Both notifications are raised because an edit can delete and rename mappings as
                // well as change the model.
                this.CurrentHostQueries.OnInformationModelChanged();
                this.CurrentHostQueries.OnMappingModelChanged();
            }
        }
        #endregion Add / -Edit Method Node functions

        #region Add / Edit Method Argument functions

        /// <summary>Adds the method type input argument.</summary>
        /// <param name="selectedMethodNodeId">The selected method node id.</param>
        /// <returns>Id of the added node</returns>
        public string AddMethodInputArgument(string selectedMethodNodeId)
        {
            // The fixed name "InputArguments" decides which container the shared callback creates.
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => AddMethodInputOrOutputArgumentCallback(returnId, this, selectedMethodNodeId, "InputArguments"));
            return returnId;
        }

        /// <summary>Adds the method type output argument.</summary>
        /// <param name="selectedMethodNodeId">The selected method node id.</param>
        /// <returns>Id of the added node</returns>
        public string AddMethodOutputArgument(string selectedMethodNodeId)
        {
            // Same as the input variant, but the created container is named "OutputArguments".
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => AddMethodInputOrOutputArgumentCallback(returnId, this, selectedMethodNodeId, "OutputArguments"));
            return returnId;
        }

        /// <summary>Adds the method input or output argument callback.</summary>
        /// <param name="returnId">The return id.</param>
        /// <param name="instance">The instance.</param>
        /// <param name="selectedMethodNodeId">The selected method node id.</param>
        /// <param name="name">The name.</param>
        private static void AddMethodInputOrOutputArgumentCallback(string returnId, InformationModelQueries instance, string selectedMethodNodeId, string name)
        {
            // Starts as failed; it stays so if the selected node is not a method.
            var eventArgs = new NodeChangedEventArgs
            {
                Id = returnId,
                IsOperationSuccessful = false,
            };

            try
            {
                lock (instance.GlobalChangeModelActionsLockObject)
                {
                    instance.CurrentHostQueries.BeginBackendTransaction(out var isTransactionStarted);

                    if (!isTransactionStarted)
                    {
                        return;
                    }

                    // With `?.`, a null project makes the pattern test fail, as does a node that
                    // is missing or not a UaMethodModel; then nothing is added and the event
                    // reports failure.
                    if (instance.CurrentInformationModelProject?.GetUaNodeModel(OpcInformationModel.InformationModel.NodeId.Parse(selectedMethodNodeId)) is OpcInformationModel.InformationModel.UaMethodModel parentNode)
                    {
                        // The container is created with the method's namespace, under the same
                        // lock and transaction as other edits.
                        _ = CreateAndRegisterArgumentsNode(instance, parentNode, name);
                        eventArgs.IsOperationSuccessful = true;

                        // Paths are for the parent method, which is where the new container
                        // appears in the tree.
                        eventArgs.AffectedNodeAddresses = Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.GetNodeIdPaths(instance.CurrentInformationModelProject, parentNode.NodeId.ToString());
                    }
                }
            }
            catch (Exception exception)
            {
                instance.CurrentMessageHandler.ShowException(nameof(AddMethodInputOrOutputArgumentCallback), exception);
            }
            finally
            {
                // Event handler is subscribed in the method "Subscribe()"
                instance.onInstanceAdded?.Invoke(instance, eventArgs);
                instance.CurrentHostQueries.EndBackendTransaction(eventArgs.IsOperationSuccessful);
            }

            if (eventArgs.IsOperationSuccessful)
            {
                // The model-change notification is made only when a container was created.
                instance.CurrentHostQueries.OnInformationModelChanged();
            }
        }

        /// <summary>Gets the specific argument formdata.</summary>
        /// <param name="selectedNodeId">The selected node id.</param>
        /// <returns>Updated specific Argument formdata or null because of invalid selectedNodeId</returns>
        public OpcUaMappingEditor.WebUI.Contracts.ViewDataModel.MethodArgumentTypeFormData GetSpecificArgumentFormData(string selectedNodeId)
        {
            // A null result for an invalid id is passed on, letting the form show nothing.
            var argumentNodeData = GetArgumentFromId(this, selectedNodeId);

            if (argumentNodeData == null)
            {
                return null;
            }

            // The data type display name is looked up from the type's node id, and stays null if
            // that node or its display name is absent. Argument names are limited to 1–1000
            // letters, digits or underscores.
            var formData = new OpcUaMappingEditor.WebUI.Contracts.ViewDataModel.MethodArgumentTypeFormData
            {
                DescriptionValue = argumentNodeData.Description.Text,
                DescriptionLocale = argumentNodeData.Description.Locale,
                Name = argumentNodeData.Name,
                SelectedDatatypeNodeId = argumentNodeData.DataType.Identifier,
                SelectedDatatypeNodeName = this.CurrentInformationModelProject.GetUaNodeModel(OpcInformationModel.InformationModel.NodeId.Parse(argumentNodeData.DataType.Identifier))?.DisplayName?.Current,
                ArrayDimensionValue = CreateArrayDimensionsAsString(argumentNodeData.ArrayDimensions),
                NameValidationRegEx = "^[a-zA-Z0-9_]{1,1000}$"
            };

            // ok we have to evaluate the valueRank list
            var valueRanks = Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.CreateValueRankList();
            // Every available value rank is offered as metadata, in the order CreateValueRankList
            // returns them.
            formData.AvailableValueRanks = valueRanks.Select(valueRank => valueRank.ValueRankMetadata).ToArray();
            // The first entry whose Value equals the argument's ValueRank is selected. If none
            // matches, SelectedValueRank stays unset.
            foreach (var valueRank in valueRanks)
            {
                if (valueRank.Value == argumentNodeData.ValueRank)
                {
                    formData.SelectedValueRank = valueRank.ValueRankMetadata;
                    break;
                }
            }

            return formData;
        }

        /// <summary>Converts an array dimension as string.</summary>
        /// <param name="arrayDimensions">The array dimensions.</param>
        /// <returns>Array dimension as a string</returns>
        private static string CreateArrayDimensionsAsString(IReadOnlyCollection<uint> arrayDimensions)
        {
            // Null or empty dimensions give an empty string, which is the same value a new
            // argument form starts with.
            if ((arrayDimensions == null) || (arrayDimensions.Count == 0))
            {
                return string.Empty;
            }

            // Joins the dimensions with ";" and no leading separator; for example, [2, 3] gives
            // "2;3", and [5] gives "5".
            var istFirst = true;
            var arrayDimensionsAsString = string.Empty;

            foreach (var currentArrayDimension in arrayDimensions)
            {
                if (istFirst)
                {
                    arrayDimensionsAsString += $"{currentArrayDimension}";
                    istFirst = false;
                }
                else
                {
                    arrayDimensionsAsString += $";{currentArrayDimension}";
                }
            }

            return arrayDimensionsAsString;
        }

        /// <summary>Gets the default add argument formdata.</summary>
        /// <param name="selectedNodeId">The selected node id.</param>
        /// <returns>Default Arguments formdataor null because of invalid selectedNodeId</returns>
        public OpcUaMappingEditor.WebUI.Contracts.ViewDataModel.MethodArgumentTypeFormData GetDefaultAddArgumentFormDataById(string selectedNodeId)
        {
            // Any exception, such as an unparsable id, makes this return null instead of throwing
            // to the caller.
            try
            {
                // The node is only checked for existence; nothing from it goes into the defaults.
                var selectedNode = this.CurrentInformationModelProject.GetUaNodeModel(OpcInformationModel.InformationModel.NodeId.Parse(selectedNodeId));

                if (selectedNode == null)
                {
                    return null;
                }

                // New arguments start with blank name, description and dimensions.
                var formData = new OpcUaMappingEditor.WebUI.Contracts.ViewDataModel.MethodArgumentTypeFormData
                {
                    Name = string.Empty,
                    DescriptionValue = string.Empty,
                    ArrayDimensionValue = string.Empty,
                };

                // ok we have to evaluate the valueRank list
                var valueRanks = Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.CreateValueRankList();
                formData.AvailableValueRanks = valueRanks.Select(valueRank => valueRank.ValueRankMetadata).ToArray();

                // New arguments default to the Boolean data type, with its display name looked up
                // from the model.
                formData.SelectedDatatypeNodeId = Utilities.BackEndWebQueries.StandardNodeIds.BooleanDataType.ToString();
                formData.SelectedDatatypeNodeName = this.CurrentInformationModelProject.GetUaNodeModel(Utilities.BackEndWebQueries.StandardNodeIds.BooleanDataType)?.DisplayName.Current;

                formData.NameValidationRegEx = "^[a-zA-Z0-9_]{1,1000}$";
                // Picks the first value rank as the default; an empty list would throw here, and
                // the catch would return null.
                formData.SelectedValueRank = formData.AvailableValueRanks[0];

                return formData;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>Gets the argument datatype tree data.</summary>
        /// <returns>The DataTypeTree of an Argument node</returns>
        public DatatypeTree GetArgumentDatatypeTreeData()
        {
            // Node ids for datatypes are defined in the OPCUA specification. http://opcfoundation.org/ua/schemas/1.01/ConstantIds.csv
            return this.GetDatatypeTreeData(Utilities.BackEndWebQueries.StandardNodeIds.BaseDataVariableType.ToString());
        }

        /// <summary>Posts the method type argument formdata.</summary>
        /// <param name="parentNodeId">The parent node id.</param>
        /// <param name="formData">The form data.</param>
        /// <returns>Id of the edited Argument instance</returns>
        public string PostMethodTypeArgumentFormData(string parentNodeId, MethodArgumentTypeSelectedFormData formData)
        {
            // Queues the argument post under the parent node and returns its id at once, for
            // matching the later result.
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => PostMethodTypeArgumentFormDataCallback(returnId, this, parentNodeId, formData));
            return returnId;
        }

        #endregion Add / Edit Method Arguments functions

        #endregion Extensions

        #endregion Implementation of IInformationModelQueries
    }
}

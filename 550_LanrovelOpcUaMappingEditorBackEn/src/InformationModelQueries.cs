/*
 * Keeps a working list of base model entries for the base-model selection dialog and writes the
 * user's choices back into the information model project. GetBaseModelsData builds that list from
 * the controller's models and the project's offline required models, and returns the cached
 * entries while the list is non-empty. The check, uncheck, load-from-file and delete operations
 * each return a GUID at once, then change the list on a thread-pool thread under
 * GlobalChangeModelActionsLockObject. From a finally block they raise ModelStateUpdated carrying
 * that GUID. UseUpdatedBaseModelData adds or removes required models in the project inside a
 * backend transaction and then clears the list, so the next GetBaseModelsData call rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Additional;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.Additional;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels;
using BaseModelData = Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel.BaseModelData;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    internal partial class InformationModelQueries : IInformationModelQueries
    {
        private readonly IRepository _repository;
        private const string IdPartStructureTypeVariable = "StructVar";
        private UaNodeModel? _copiedUaNodeModel;
        private NodeId? _cuttedNodeId;
        /// <summary>
        /// Instance names accept only ASCII letters, digits and underscores, 1 to 1000 characters;
        /// "Motor_1" matches, while "Motor 1" and "" do not.
        /// </summary>
        private const string RegExInstanceName = @"^[a-zA-Z0-9_]{1,1000}$";
        /// <summary>
        /// Same as the instance-name pattern but also allows spaces, so "Motor 1" is a valid
        /// display name.
        /// </summary>
        private const string RegExInstanceDisplayName = @"^[a-zA-Z0-9_ ]{1,1000}$";
        private const string RegExInstanceBrowseName = @"^[a-zA-Z0-9_]{1,1000}$";
        private readonly InformationModelOperations Operations;
        private const string IdPartMethodArgument = "LMethodeArg";


        /// <summary>
        /// Builds the dialog entries in three passes: controller models first, then offline project
        /// models the controller does not offer, then pinning of every model another entry depends
        /// on. Only the BaseModelData part of each entry is returned.
        /// </summary>
        public BaseModelData[] GetBaseModelsData()
        {
            lock (GlobalChangeModelActionsLockObject)
            {
                // A non-empty list means an edit session is in progress, so its current state is
                // returned rather than rebuilt; UseUpdatedBaseModelData clears the list to end the
                // session.
                if (_tempListForBaseModelSelectDialog.Count > 0)
                    return _tempListForBaseModelSelectDialog.Select(entry => entry.BaseModelData).ToArray();
            }

            var loadedBaseModels = CurrentHostQueries.GetBaseModelDataController();

            // Set default SourceBaseModel for all backend returned data to nodeSet, to distinguish the old offline and new online models
            foreach (var baseModeData in loadedBaseModels)
                baseModeData.SourceBaseModel = BaseModelData.SourceBaseModelNodeSet.NodeSet;

            // Models that have to be available when parsing the project
            var offlineNotInternalAvailableModels = new List<RequiredModelInfo>();

            // Each model the project already requires either updates the matching controller entry
            // or is kept for the offline pass below.
            foreach (var availableOfflineModel in CurrentInformationModelProject.GetAvailableRequiredModelInfos())
            {
                // When FindControllerBaseModelData yields a match, a model used in the main model
                // becomes Always (cannot be unchecked) and any other required model becomes
                // InProject.
                if (FindControllerBaseModelData(loadedBaseModels, availableOfflineModel.ModelInfo.ModelUri,
                        out var matchingViewBaseModelData))
                    matchingViewBaseModelData!.Using = availableOfflineModel.UsedInMainModel
                        ? BaseModelData.UsingSource.Always
                        : BaseModelData.UsingSource.InProject;
                else
                    offlineNotInternalAvailableModels.Add(availableOfflineModel);
            }

            // The lock is taken per entry, so the list grows one item at a time; entries that
            // start as Always are flagged as inserted in the main node set, which later blocks
            // their deletion.
            foreach (var baseModelController in loadedBaseModels)
                lock (GlobalChangeModelActionsLockObject)
                {
                    _tempListForBaseModelSelectDialog.Add(new BaseModelChangeEntry()
                    {
                        BaseModelData = baseModelController,
                        RequiredModels = baseModelController.RequiredModels,
                        InsertedAndUsedInMainNodeSet =
                            baseModelController.Using == BaseModelData.UsingSource.Always,
                        FullFileNameForNewSelectedExternalFileBaseModels = baseModelController.FullFileName
                    });
                }

            // Offline models get NodeSetFile as their source, so UseUpdatedBaseModelData treats
            // them differently from controller models when deciding what to add.
            foreach (var offlineBaseModel in offlineNotInternalAvailableModels)
            {
                var offlineModelViewData = new BaseModelData()
                {
                    FileName =new FileInfo(offlineBaseModel.FileName).Name,
                    ModelUri = offlineBaseModel.ModelInfo.ModelUri,
                    Version = offlineBaseModel.ModelInfo.Version
                        .ToString(),
                    ModelId = offlineBaseModel.ModelInfo.ModelUri,
                    SourceBaseModel = BaseModelData.SourceBaseModelNodeSet.NodeSetFile,
                    Using = offlineBaseModel.UsedInMainModel
                        ? BaseModelData.UsingSource.Always
                        : BaseModelData.UsingSource.InProject
                };

                // The offline model's dependencies are turned into URI/version string pairs, the
                // same shape controller entries carry, so the dependency check below works on both
                // kinds.
                var requiredModelsInOffline = offlineBaseModel.ModelInfo.RequiredModels.Select(reqModel => new
                    BaseModelDataWithDependencies.UriVersion()
                    {
                        Uri = reqModel.ModelUri,
                        Version = reqModel.Version.ToString()
                    }).ToList();

                lock (GlobalChangeModelActionsLockObject)
                {
                    _tempListForBaseModelSelectDialog.Add(new BaseModelChangeEntry()
                    {
                        BaseModelData = offlineModelViewData,
                        RequiredModels = requiredModelsInOffline.ToArray(),
                        InsertedAndUsedInMainNodeSet =
                            offlineModelViewData.Using == BaseModelData.UsingSource.Always
                    });
                }
            }

            lock (GlobalChangeModelActionsLockObject)
            {
                // Any model another entry depends on is forced to Always and marked as required,
                // so the dialog cannot uncheck a dependency while a dependent model remains.
                foreach (var baseModelDataWithDependencies in _tempListForBaseModelSelectDialog)
                {
                    if (IsBaseModelUsedInOtherBaseModel(baseModelDataWithDependencies.BaseModelData.ModelUri,
                            _tempListForBaseModelSelectDialog))
                    {
                        baseModelDataWithDependencies.BaseModelData.Using = BaseModelData.UsingSource.Always;
                        baseModelDataWithDependencies.IsUseAsRequiredModel = true;
                    }
                }
            }

            lock (GlobalChangeModelActionsLockObject)
            {
                // ToArray copies the data into a new array, so the caller never enumerates the
                // shared list outside the lock.
                var results = _tempListForBaseModelSelectDialog.Select(entry => entry.BaseModelData).ToArray();

                return results;
            }
        }

        /// <summary>
        /// The returned GUID is the Id of the BaseModelOperationEventArgs later raised through
        /// ModelStateUpdated, so the caller can match the reply to this request.
        /// </summary>
        public string CheckBuiltInModel(string modelId)
        {
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => { CheckBuiltInModelCallback(returnId, modelId); });
            return returnId;
        }


        /// <summary>
        /// Runs on a thread-pool thread; it only moves a NotUsed entry to InProject and never
        /// touches the project itself.
        /// </summary>
        private void CheckBuiltInModelCallback(string returnId, string modelId)
        {
            var eventArgs = new BaseModelOperationEventArgs()
            {
                Id = returnId,
                OperationType = BaseModelOperationTypeEnum.Unknown
            };

            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    // Guards the lock section so a missing list skips straight to the finally
                    // block, which still raises the event.
                    if (_tempListForBaseModelSelectDialog != null)
                    {
                        // Select base model in our list
                        foreach (var baseModelSelectDialog in _tempListForBaseModelSelectDialog)
                        {
                            // Entries are matched by model URI, so modelId must be a URI and not a
                            // file name.
                            if (baseModelSelectDialog.BaseModelData.ModelUri != modelId)
                                continue;

                            // Only change base models which are not used yet
                            if (baseModelSelectDialog.BaseModelData.Using !=
                                BaseModelData.UsingSource.NotUsed)
                                continue;

                            // Only the first matching NotUsed entry changes; entries that are
                            // already InProject or Always stay as they are.
                            baseModelSelectDialog.BaseModelData.Using = BaseModelData.UsingSource.InProject;

                            break;
                        }

                        // After the state has been changed, update the required model list
                        UpdateRequiredBaseModelsForSelectionDialog(_tempListForBaseModelSelectDialog);
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are reported to the user instead of escaping the thread-pool thread; the
                // finally block still notifies the caller.
                CurrentMessageHandler.ShowException("CheckBuiltInModelCallback", exception);
            }
            finally
            {
                // Raised on every path, including failures and early returns, so a caller waiting
                // for this GUID always gets an answer.
                ModelStateUpdated?.Invoke(this, eventArgs);

                if (eventArgs.OperationType == BaseModelOperationTypeEnum.ModelAdded ||
                    eventArgs.OperationType == BaseModelOperationTypeEnum.ModelRemoved)
                    CurrentHostQueries.OnBaseModelChanged();
            }
        }

        public string UncheckBuiltInModel(string modelId)
        {
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => { UncheckBuiltInModelCallback(returnId, modelId); });
            return returnId;
        }

        /// <summary>
        /// Runs on a thread-pool thread and changes a matching InProject entry back to NotUsed;
        /// Always entries, which are required or used in the main model, stop the search unchanged.
        /// </summary>
        private void UncheckBuiltInModelCallback(string returnId, string modelId)
        {
            var eventArgs = new BaseModelOperationEventArgs()
            {
                Id = returnId,
                OperationType = BaseModelOperationTypeEnum.Unknown
            };

            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    if (_tempListForBaseModelSelectDialog != null)
                    {
                        // Select base model in our list
                        foreach (var baseModelSelectDialog in _tempListForBaseModelSelectDialog)
                        {
                            if (baseModelSelectDialog.BaseModelData.ModelUri != modelId)
                                continue;

                            // Only change base models which are used in the project only
                            if (baseModelSelectDialog.BaseModelData.Using != BaseModelData.UsingSource.InProject)
                                break;

                            // After this change the recalculation below may move other entries
                            // too, for example a model that was only needed by this one.
                            baseModelSelectDialog.BaseModelData.Using = BaseModelData.UsingSource.NotUsed;
                        }

                        // After the state has been changed, update the required model list
                        UpdateRequiredBaseModelsForSelectionDialog(_tempListForBaseModelSelectDialog);
                    }
                }
            }
            catch (Exception exception)
            {
                CurrentMessageHandler.ShowException("UncheckBuiltInModelCallback", exception);
            }
            finally
            {
                ModelStateUpdated?.Invoke(this, eventArgs);

                if (eventArgs.OperationType == BaseModelOperationTypeEnum.ModelAdded ||
                    eventArgs.OperationType == BaseModelOperationTypeEnum.ModelRemoved)
                    CurrentHostQueries.OnBaseModelChanged();
            }
        }

        public string PerformLoadingBaseModelFromController(string[] selectedModelIds)
        {
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => { PerformLoadingBaseModelFromControllerCallback(returnId); });
            return returnId;
        }

        private void PerformLoadingBaseModelFromControllerCallback(string returnId)
        {
            var eventArgs = new BaseModelOperationEventArgs()
            {
                Id = returnId,
                OperationType = BaseModelOperationTypeEnum.Unknown
            };

            try
            {
            }
            finally
            {
                ModelStateUpdated?.Invoke(this, eventArgs);

                if (eventArgs.OperationType == BaseModelOperationTypeEnum.ModelAdded ||
                    eventArgs.OperationType == BaseModelOperationTypeEnum.ModelRemoved)
                    CurrentHostQueries.OnBaseModelChanged();
            }
        }

        public event EventHandler<BaseModelOperationEventArgs> ModelStateUpdated;

        public string PerformLoadingBaseModelFromFiles()
        {
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => { PerformPerformLoadingBaseModelFromFilesCallback(returnId); });
            return returnId;
        }

        /// <summary>
        /// Runs the file selection and the checks for a new external base model while holding the
        /// lock, so no other dialog operation can change the list during the dialog.
        /// </summary>
        private void PerformPerformLoadingBaseModelFromFilesCallback(string returnId)
        {
            var eventArgs = new BaseModelOperationEventArgs()
            {
                Id = returnId,
                OperationType = BaseModelOperationTypeEnum.Unknown
            };

            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    // Any result other than SuccessfulInserted, for example a cancelled dialog,
                    // ends the operation; the return still passes through the finally block, so
                    // ModelStateUpdated is raised.
                    if (CurrentHostQueries.GetSelectFileNameLoadNewBaseModel(out var selectedFileName) !=
                        EventArgsSelectFileNameLoadNewBaseModel.State.SuccessfulInserted)
                        return;

                    // A file that cannot be read as a base model gives null and ends the operation
                    // without a message.
                    var selectedModel = Helper.GetBaseModelData(selectedFileName);

                    if (selectedModel == null)
                        return;

                    // Rejects a model whose URI is already in the list or equals the project's
                    // main model URI, because entries are identified by URI everywhere else in
                    // this class.
                    foreach (var baseModelDataWithDependenciesEntry in _tempListForBaseModelSelectDialog)
                        if (baseModelDataWithDependenciesEntry.BaseModelData.ModelUri == selectedModel.ModelUri ||
                            selectedModel.ModelUri == CurrentInformationModelProject.UaInformationModel
                                .MainUaModel.Models[0].ModelUri)
                        {
                            CurrentMessageHandler.DisplayMessageShowError(Resource.ErrorLoadingExternalBaseModelTitle,
                                string.Format(Resource.ErrorLoadingExtBaseModelUriExist,
                                    selectedModel.ModelUri));
                            return;
                        }

                    var errorBeyondStoreBaseModel = new List<string>();

                    // A model chosen from a file is always a NodeSetFile entry in the InProject
                    // state, which makes UseUpdatedBaseModelData add it from
                    // FullFileNameForNewSelectedExternalFileBaseModels.
                    selectedModel.SourceBaseModel = BaseModelData.SourceBaseModelNodeSet.NodeSetFile;
                    selectedModel.Using = BaseModelData.UsingSource.InProject;

                    var newModel = new BaseModelChangeEntry()
                    {
                        BaseModelData = selectedModel,
                        RequiredModels = selectedModel.RequiredModels,
                        FullFileNameForNewSelectedExternalFileBaseModels = selectedFileName
                    };

                    var beyondStoreBaseModelChangeEntries = new List<BaseModelChangeEntry>();
                    // Gathers the new entry's required models into
                    // beyondStoreBaseModelChangeEntries and reports problems through
                    // errorBeyondStoreBaseModel.
                    AddAllRequiredBaseModelsWhenInsertingNewExternalBaseModel(_tempListForBaseModelSelectDialog,
                        beyondStoreBaseModelChangeEntries, errorBeyondStoreBaseModel, newModel);

                    // The collected entries are applied as a whole: with even one error, nothing
                    // is added to the working list.
                    if (errorBeyondStoreBaseModel.Count == 0)
                    {
                        _tempListForBaseModelSelectDialog.AddRange(beyondStoreBaseModelChangeEntries);
                    }
                    else
                    {
                        // Builds one message with each error on its own line; two errors "A" and
                        // "B" give "A\nB\n".
                        var message = "";

                        foreach (var err in errorBeyondStoreBaseModel)
                            message += (err + "\n");

                        CurrentMessageHandler.DisplayMessageShowError(Resource.ErrorLoadingExternalBaseModelTitle,
                            message);
                    }

                    // Recomputed after every load attempt, so any dependencies added by this load
                    // come out Always.
                    UpdateRequiredBaseModelsForSelectionDialog(_tempListForBaseModelSelectDialog);
                }
            }
            catch (Exception exception)
            {
                CurrentMessageHandler.ShowException("PerformPerformLoadingBaseModelFromFilesCallback", exception);
            }

            finally
            {
                ModelStateUpdated?.Invoke(this, eventArgs);

                if (eventArgs.OperationType == BaseModelOperationTypeEnum.ModelAdded ||
                    eventArgs.OperationType == BaseModelOperationTypeEnum.ModelRemoved)
                    CurrentHostQueries.OnBaseModelChanged();
            }
        }

        public string DeleteSelectedModel(string selectedModelName)
        {
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => { DeleteSelectedModelCallback(returnId, selectedModelName); });
            return returnId;
        }

        /// <summary>
        /// Removes one entry from the working list only; the project itself changes only when
        /// UseUpdatedBaseModelData applies the list.
        /// </summary>
        private void DeleteSelectedModelCallback(string returnId, string selectedModelName)
        {
            var eventArgs = new BaseModelOperationEventArgs()
            {
                Id = returnId,
                OperationType = BaseModelOperationTypeEnum.Unknown
            };

            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    // Entries are matched by model URI, so selectedModelName must hold the model
                    // URI.
                    foreach (var baseModelSelectDialog in _tempListForBaseModelSelectDialog)
                    {
                        if (baseModelSelectDialog.BaseModelData.ModelUri != selectedModelName)
                            continue;

                        // Check if base model can be removed
                        if (baseModelSelectDialog.InsertedAndUsedInMainNodeSet ||
                            IsBaseModelUsedInOtherBaseModel(selectedModelName, _tempListForBaseModelSelectDialog))
                            break;

                        // Removing an item from the list being enumerated is safe only because the
                        // break below ends the foreach before it moves to the next item.
                        _tempListForBaseModelSelectDialog.Remove(baseModelSelectDialog);
                        break;
                    }

                    // Runs even when nothing was removed; after a removal it releases the Always
                    // state of models that only the removed entry depended on.
                    UpdateRequiredBaseModelsForSelectionDialog(_tempListForBaseModelSelectDialog);
                }
            }
            catch (Exception exception)
            {
                CurrentMessageHandler.ShowException("DeleteSelectedModelCallback", exception);
            }
            finally
            {
                ModelStateUpdated?.Invoke(this, eventArgs);

                if (eventArgs.OperationType == BaseModelOperationTypeEnum.ModelAdded ||
                    eventArgs.OperationType == BaseModelOperationTypeEnum.ModelRemoved)
                    CurrentHostQueries.OnBaseModelChanged();
            }
        }

        public string PerformModelVersionUpdateOperation(string selectedModelId)
        {
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => { PerformModelVersionUpdateOperationCallback(returnId, selectedModelId); });
            return returnId;
        }

        private void PerformModelVersionUpdateOperationCallback(string returnId, string selectedModelId)
        {
            var eventArgs = new BaseModelOperationEventArgs()
            {
                Id = returnId,
                OperationType = BaseModelOperationTypeEnum.Unknown
            };

            try
            {
            }
            finally
            {
                ModelVersionUpdated?.Invoke(this, eventArgs);
            }
        }

        public event EventHandler<BaseModelOperationEventArgs> ModelVersionUpdated;

        public string UpdateBaseModelVersionFromFile(string selectedModelId)
        {
            return null;
        }

        /// <summary>
        /// Applies (true) or discards (false) the dialog's working list; both paths clear the list
        /// and raise ModelStateUpdated with the returned GUID.
        /// </summary>
        public string UseUpdatedBaseModelData(bool useLatestData)
        {
            var returnId = Guid.NewGuid().ToString();

            ThreadPool.QueueUserWorkItem(_ => { UseUpdatedBaseModelDataCallback(returnId, useLatestData); });

            return returnId;
        }

        /// <summary>
        /// Compares the working list with the project's required models and applies the difference
        /// inside a backend transaction opened by BeginBackendTransaction.
        /// </summary>
        private void UseUpdatedBaseModelDataCallback(string returnId, bool useLatestData)
        {
            var eventArgs = new BaseModelOperationEventArgs()
            {
                Id = returnId,
                OperationType = BaseModelOperationTypeEnum.Unknown
            };

            // Passed to EndBackendTransaction to tell whether the project was changed during the
            // transaction.
            var isAnyModelHasBeenChanged = false;

            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    // Discarding skips all project changes, but the finally block still clears the
                    // list and raises ModelStateUpdated.
                    if (!useLatestData)
                        return;

                    CurrentHostQueries.BeginBackendTransaction(out var isTransactionInProcess);

                    // Without a running transaction nothing is applied; the finally block runs as
                    // for any other return.
                    if (!isTransactionInProcess)
                        return;

                    var newAddedModels = new List<BaseModelChangeEntry>();
                    // The project's required models are read once and used by both the add and the
                    // remove passes, so both compare against the same state.
                    var availableRequiredModels = CurrentInformationModelProject.GetAvailableRequiredModelInfos().ToList();

                    // An entry counts as new unless the project already has its URI and the entry
                    // has no NewVersion; a controller model must also not be NotUsed. For example,
                    // an unchecked controller model not in the project is skipped, while a file
                    // model not in the project is always added.
                    foreach (var baseModelSelectDialog in _tempListForBaseModelSelectDialog)
                    {
                        // New added models
                        if (!availableRequiredModels.Any(reqBaseModel =>
                            reqBaseModel.ModelInfo.ModelUri == baseModelSelectDialog.BaseModelData.ModelUri &&
                            baseModelSelectDialog.NewVersion == null))
                        {
                            // For offline models, only new models implicit model added to information model
                            // Otherwise a model should be added if it was NOT NotUsed, even if it is a new selected model.
                            if (baseModelSelectDialog.BaseModelData.SourceBaseModel == BaseModelData.SourceBaseModelNodeSet.NodeSet)
                            {
                                if (baseModelSelectDialog.BaseModelData.Using != BaseModelData.UsingSource.NotUsed)
                                    newAddedModels.Add(baseModelSelectDialog);
                            }
                            else
                                newAddedModels.Add(baseModelSelectDialog);
                        }
                    }

                    // Removed models
                    var removedModels = new List<RequiredModelInfo>();

                    // A required model is removed when the list has no entry with its URI, or when
                    // its entry is a controller model set to NotUsed.
                    foreach (var availableRequiredModel in availableRequiredModels)
                    {
                        var offlineModelHasBeenFound = false;

                        foreach (var baseModelSelectDialog in _tempListForBaseModelSelectDialog)
                        {
                            if (baseModelSelectDialog.BaseModelData.ModelUri == availableRequiredModel.ModelInfo.ModelUri)
                            {
                                offlineModelHasBeenFound = true;

                                if (baseModelSelectDialog.BaseModelData.SourceBaseModel == BaseModelData.SourceBaseModelNodeSet.NodeSet
                                    && baseModelSelectDialog.BaseModelData.Using == BaseModelData.UsingSource.NotUsed)
                                    removedModels.Add(availableRequiredModel);

                                break;
                            }
                        }

                        if (!offlineModelHasBeenFound)
                            removedModels.Add(availableRequiredModel);
                    }

                    var modelsChanged = false;

                    foreach (var removedModel in removedModels)
                    {
                        // Models used in the main model are never removed here, even when they
                        // appear in removedModels.
                        if (!removedModel.UsedInMainModel)
                        {
                            CurrentInformationModelProject.RemoveRequiredModel(removedModel);
                            modelsChanged = true;
                        }
                    }

                    // Each new entry is added from its stored file name; only the Added result
                    // changes state, and every other result leaves the entry as it is.
                    foreach (var change in newAddedModels)
                        switch (CurrentInformationModelProject.AddRequiredModel(
                            change.FullFileNameForNewSelectedExternalFileBaseModels))
                        {
                            case AddRequiredModelResult.Added:
                                eventArgs.OperationType = BaseModelOperationTypeEnum.ModelAdded;
                                CurrentHostQueries.NewBaseModelAdded();
                                // Clearing NewVersion marks the entry as current, so the new-entry
                                // test above would not pick it again.
                                change.NewVersion = null;
                                modelsChanged = true;
                                break;

                            case AddRequiredModelResult.AlreadyAdded:
                                break;

                            case AddRequiredModelResult.MainUriNotExists:
                                break;

                            case AddRequiredModelResult.RequiredModelUriAddedTwiceButWithDifferentUris:
                                break;

                            case AddRequiredModelResult.RequiredModelAlreadyAddedInProject:
                                break;

                            case AddRequiredModelResult.NoModelOwnerHasBeenAddedSuccessful:
                                break;
                        }

                    // Any change, including removals only, is reported as ModelAdded, which makes
                    // the finally block call OnBaseModelChanged.
                    if (modelsChanged)
                    {
                        eventArgs.OperationType = BaseModelOperationTypeEnum.ModelAdded;
                        isAnyModelHasBeenChanged = true;
                    }
                }
            }
            catch (Exception exception)
            {
                CurrentMessageHandler.ShowException("UseUpdatedBaseModelDataCallback", exception);
            }
            finally
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    // Clearing the list ends the edit session, so the next GetBaseModelsData call
                    // rebuilds it from the controller and the project.
                    _tempListForBaseModelSelectDialog.Clear();
                }

                ModelStateUpdated?.Invoke(this, eventArgs);

                // The transaction is ended here, in the finally block, so it is ended even when
                // applying the changes throws.
                if (useLatestData)
                    CurrentHostQueries.EndBackendTransaction(isAnyModelHasBeenChanged);

                if (eventArgs.OperationType == BaseModelOperationTypeEnum.ModelRemoved ||
                    eventArgs.OperationType == BaseModelOperationTypeEnum.ModelAdded)
                    CurrentHostQueries.OnBaseModelChanged();
            }
        }

        /// <summary>
        /// Recomputes the Using state of every entry from the whole list. A required entry, or one
        /// inserted in the main node set, becomes Always. Any other entry that is Always or
        /// InProject becomes InProject, and NotUsed stays NotUsed. So when model A depends on B, B
        /// is Always; once A is deleted, B drops back to InProject.
        /// </summary>
        private static void UpdateRequiredBaseModelsForSelectionDialog(List<BaseModelChangeEntry> baseModelChangeChangeList)
        {
            // Update "Required" state
            foreach (var baseModelChangeEntry in baseModelChangeChangeList)
            {
                // Entries without BaseModelData have no URI to check and are left unchanged.
                if (baseModelChangeEntry.BaseModelData != null)
                {
                    baseModelChangeEntry.IsUseAsRequiredModel =
                        IsBaseModelUsedInOtherBaseModel(baseModelChangeEntry.BaseModelData.ModelUri, baseModelChangeChangeList);

                    if (baseModelChangeEntry.IsUseAsRequiredModel ||
                        baseModelChangeEntry.InsertedAndUsedInMainNodeSet)
                    {
                        baseModelChangeEntry.BaseModelData.Using = BaseModelData.UsingSource.Always;
                    }
                    else
                    {
                        if (baseModelChangeEntry.BaseModelData.Using != BaseModelData.UsingSource.NotUsed)
                            baseModelChangeEntry.BaseModelData.Using = BaseModelData.UsingSource.InProject;
                    }
                }
            }
        }
    }
}

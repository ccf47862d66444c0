/*
 * Drives the editor for an OPC UA symbol publishing object: it connects view events and tree-table
 * models to the stored object, and runs user edits through an undo manager. A typical edit builds
 * an undoable action that is given this presenter and a model, hands it to the undo service, and
 * the presenter's Add/Remove/Change methods write the object through
 * ModifyOpcUaSymbolPublishingObject, which fetches a modifiable copy, applies a lambda, stores it
 * with SetObject and optionally refreshes both lists. The MetaObject property caches the object
 * for reads and writes until Save, Reload or SetObject clears it. SetObject must run before the
 * other members, since it sets the project handle and object GUID they use and creates the view
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaSymbolPublishing.Application;
using ELREVIA.OpcUaSymbolPublishing.Domain.Events;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using ELREVIA.OpcUaSymbolPublishing.UI.Actions;
using ELREVIA.OpcUaSymbolPublishing.UI.Model;
using ELREVIA.OpcUaSymbolPublishing.UI.View;
using ELREVIA.OpcUaSymbolPublishing.Utils;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Presenter
{
    internal class OpcUaSymbolPublishingPresenter : IEditor
    {
        /// <summary>
        /// Subscriptions to the view's root-node and user-management observables; SetObject
        /// replaces them and ViewClosing disposes them.
        /// </summary>
        [NotNull]
        private IDisposable _subscriptions;
        /// <summary>
        /// Owns the undo manager; every user edit goes through it, and its undo/redo events move
        /// focus back to the affected editor area.
        /// </summary>
        [NotNull]
        private readonly UndoRepoSupportService _undoRedoService;
        /// <summary>
        /// Root node last chosen while refreshing, initially the service's default candidate;
        /// RootNodeChanged passes it to the undoable action as the value to restore.
        /// </summary>
        private IAddressSpaceNode _selectedRootNode;
        /// <summary>
        /// Validates names and event ids as IEC identifiers before any change reaches the stored
        /// object.
        /// </summary>
        [NotNull]
        private readonly IIecIdentifierCreator _iecIdentifierCreator;

        /// <summary>
        /// Installs empty tree-table models and hooks the view events; the data is filled in on the
        /// first refresh, not here.
        /// </summary>
        internal OpcUaSymbolPublishingPresenter([NotNull] OpcUaSymbolPublishingEditorView view)
        {
            View = view;

            View.SymbolsTreeTableView.Model = new SymbolsTreeTableModel();
            View.EventsTreeTableView.Model = new EventsTreeTableModel();

            View.SearchForSymbols += ViewOnSearchForSymbols;
            View.CreateSymbol += ViewOnCreateSymbol;
            View.SearchEvents += ViewOnSearchEvents;

            View.SymbolsTreeTableView.KeyUp += SymbolsTreeTableViewKeyUp;
            View.EventsTreeTableView.KeyUp += EventsTreeTableViewKeyUp;

            // The event search and event type areas are enabled only when an alarm configuration
            // object can be created in the environment.
            bool bHasAlarmConfiguration = APEnvironment.TryCreateAlarmConfigurationObject() != null;
            View.SetEnabled(EEditorPosition.SearchEvents, bHasAlarmConfiguration);
            View.SetEnabled(EEditorPosition.EventTypes, bHasAlarmConfiguration);

            _undoRedoService = new UndoRepoSupportService();
            _undoRedoService.UndoManager.ActionRedone += OnActionUndoneOrRedone;
            _undoRedoService.UndoManager.ActionUndone += OnActionUndoneOrRedone;

            _iecIdentifierCreator = APEnvironment.CreateIecIdentifierCreator();
        }

        /// <summary>
        /// Decides per notification whether the lists must be rebuilt: after lazy loading only if
        /// the symbols model reports errors, after a compound action always, and after an object
        /// change only when the changed object is a POU or GVL. Nothing is refreshed if the symbols
        /// view does not hold a SymbolsTreeTableModel.
        /// </summary>
        internal void EventOccurred(EEventNotification eWhichEvent, Guid gdObject)
        {
            bool refresh = false;
            var symbolsTreeTableView = View.SymbolsTreeTableView.Model as SymbolsTreeTableModel;
            switch (eWhichEvent)
            {
                case EEventNotification.LazyLoadFinished:
                    refresh = symbolsTreeTableView?.HasErrors() == true;
                    break;
                case EEventNotification.CompoundActionFinished:
                    refresh = true;
                    break;
                case EEventNotification.ObjectModified:
                    ILanguageModelProvider lmProvider;
                    if (CanDeclareVariable(gdObject, out lmProvider))
                    {
                        refresh = true;
                        // Hands the changed object's language model to the language model service
                        // before the refresh reads the declarations again.
                        APEnvironment.LMServiceProvider.LanguageModelProviderService.PutLanguageModel(lmProvider, false);
                    }

                    break;
            }

            if (refresh && symbolsTreeTableView is object)
            {
                RefreshSymbolsAndEventsListView();
            }
        }

        /// <summary>
        /// Reports whether the object is a POU or a GVL, and also returns it as a language model
        /// provider, which is null when the object does not implement that interface.
        /// </summary>
        private bool CanDeclareVariable(Guid gdObject, out ILanguageModelProvider lmProvider)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, gdObject);
            lmProvider = mo.Object as ILanguageModelProvider;
            return mo.Object is IPOUObject || mo.Object is IGVLObject;
        }

        /// <summary>
        /// Splits the position with PositionHelper, keeps only the unique id and uses it, cast to
        /// int, to find the symbol node; the length is not used. Nothing happens if the node or its
        /// view node is not found.
        /// </summary>
        internal void Select(long nPosition, int nLength)
        {
            PositionHelper.SplitPosition(nPosition, out var uniqueId, out _);
            var symbolTreeTableNode = (View.SymbolsTreeTableView.Model as SymbolsTreeTableModel)?.FindNode((int)uniqueId) as SymbolTreeTableNode;
            if (symbolTreeTableNode is object)
            {
                TreeTableViewNode treeTableViewNode = View.SymbolsTreeTableView.GetViewNode(symbolTreeTableNode);
                if (treeTableViewNode is object)
                {
                    View.SymbolsTreeTableView.Focus();
                    treeTableViewNode.Selected = true;
                }
            }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return _undoRedoService.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _undoRedoService.ExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// An undone or redone action reports where to go through e.Result: an editor position
        /// focuses that area, and a tree-table position description selects a row in the symbols
        /// view. The two checks are independent.
        /// </summary>
        private void OnActionUndoneOrRedone(object sender, UndoEventArgs e)
        {
            if (e.Result is EEditorPosition editorPosition)
            {
                View.SetFocus(editorPosition);
            }

            (e.Result as ITreeTableViewPositionDescription)?.Select(View.SymbolsTreeTableView);
        }

        /// <summary>
        /// Central write path: gets a modifiable copy, runs the action and always stores the object
        /// through SetObject, committing only when the action did not throw. Exceptions from the
        /// action are swallowed, and the lists are refreshed only when the action returned true.
        /// </summary>
        private void ModifyOpcUaSymbolPublishingObject([NotNull] GenericOpcUaSymbolPublishingObjectModifyingAction action)
        {
            IMetaObject metaObject = GetObjectToModify();
            bool failed = false;
            bool refresh = false;
            try
            {
                var object2 = (OpcUaSymbolPublishingObject)metaObject.Object;
                refresh = action(object2);
            }
            catch
            {
                failed = true;
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(metaObject, !failed, this);

                if (refresh)
                {
                    RefreshSymbolsAndEventsListView();
                }
            }
        }

        /// <summary>
        /// Runs the action only when the object, the symbols model and the events model are all
        /// present, so handlers do not have to check for null themselves.
        /// </summary>
        private void PrepareModifyOpcUaSymbolPublishingObject(
            [NotNull] GenericOpcUaSymbolPublishingObjectModifyPreparingAction action)
        {
            var object2 = GetObjectToRead()?.Object as OpcUaSymbolPublishingObject;
            var symbolsModel = View.SymbolsTreeTableView.Model as SymbolsTreeTableModel;
            var eventsModel = View.EventsTreeTableView.Model as EventsTreeTableModel;

            if (object2 is object && symbolsModel is object && eventsModel is object)
            {
                action(object2, symbolsModel, eventsModel);
            }
        }

        /// <summary>
        /// An invalid name is rejected with an error message and the object is not touched. For a
        /// valid name the lambda renames only if the name differs, e.g. "Motor1" to "Motor1" leaves
        /// the symbol unchanged, yet it still returns true, so the object is stored and the lists
        /// are refreshed in both cases.
        /// </summary>
        internal void ChangeName([NotNull] SymbolTreeTableNode node, [NotNull] SymbolsTreeTableModel model, string stName)
        {
            if (_iecIdentifierCreator.IsIECIdentifier(stName))
            {
                ModifyOpcUaSymbolPublishingObject(opcUaSymbolPublishingObject =>
                {
                    var symbol = opcUaSymbolPublishingObject.SymbolRepository.ForId(node.Symbol.Id);
                    if (symbol.Name != stName)
                    {
                        symbol.Rename(stName);
                        model.RaiseChanged(new TreeTableModelEventArgs(null, -1, node));
                    }

                    return true;
                });
            }
            else
            {
                APEnvironment.MessageService.Error(string.Format(Strings.NoIecIdentifier_Error, stName), "NoIecIdentifier_Error");
            }
        }

        /// <summary>
        /// Same pattern as ChangeName, applied to a published event's event id.
        /// </summary>
        internal void ChangeEventId(EventsTreeTableNode node, EventsTreeTableModel model, string stEventId)
        {
            if (_iecIdentifierCreator.IsIECIdentifier(stEventId))
            {
                ModifyOpcUaSymbolPublishingObject(opcUaSymbolPublishingObject =>
                {
                    var eventEntity = opcUaSymbolPublishingObject.EventRepository.ForId(node.Event.Id);
                    if (eventEntity.EventId != stEventId)
                    {
                        eventEntity.SetEventId(stEventId);
                        model.RaiseChanged(new TreeTableModelEventArgs(null, -1, node));
                    }

                    return true;
                });
            }
            else
            {
                APEnvironment.MessageService.Error(string.Format(Strings.NoIecIdentifier_Error, stEventId), "NoIecIdentifier_Error");
            }
        }

        /// <summary>
        /// On Delete, builds one RemoveSymbolAction per selected symbol row and passes them to the
        /// undo service in one call; rows that are not symbol nodes are skipped, and an empty
        /// selection passes an empty list.
        /// </summary>
        private void SymbolsTreeTableViewKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (System.Windows.Forms.Keys.Delete == e.KeyCode)
            {
                PrepareModifyOpcUaSymbolPublishingObject((opcUaSymbolPublishingObject, symbolsModel, eventsModel) =>
                {
                    // Suspends redrawing while the actions change the model; the finally block
                    // resumes it even if an action throws.
                    View.SymbolsTreeTableView.BeginUpdate();
                    try
                    {
                        LList<IUndoableAction> actions = new LList<IUndoableAction>();
                        foreach (TreeTableViewNode viewNode in View.SymbolsTreeTableView.SelectedNodes)
                        {
                            var treeTableNode = View.SymbolsTreeTableView.GetModelNode(viewNode) as SymbolTreeTableNode;
                            if (treeTableNode is object)
                            {
                                var publishedSymbol = opcUaSymbolPublishingObject.SymbolRepository.ForId(treeTableNode.Symbol.Id);
                                actions.Add(new RemoveSymbolAction(this, symbolsModel, publishedSymbol));
                            }
                        }

                        _undoRedoService.ExecuteUndoableActions(actions);
                    }
                    finally
                    {
                        View.SymbolsTreeTableView.EndUpdate();
                    }
                });
            }
        }


        /// <summary>
        /// Event-list counterpart of the Delete handler above, building RemoveEventAction objects
        /// for the selected event rows.
        /// </summary>
        private void EventsTreeTableViewKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (System.Windows.Forms.Keys.Delete == e.KeyCode)
            {
                PrepareModifyOpcUaSymbolPublishingObject((opcUaSymbolPublishingObject, symbolsModel, eventsModel) =>
                {
                    View.EventsTreeTableView.BeginUpdate();
                    try
                    {
                        LList<IUndoableAction> actions = new LList<IUndoableAction>();
                        foreach (TreeTableViewNode viewNode in View.EventsTreeTableView.SelectedNodes)
                        {
                            var treeTableNode = View.EventsTreeTableView.GetModelNode(viewNode) as EventsTreeTableNode;
                            if (treeTableNode is object)
                            {
                                var publishedEvent = opcUaSymbolPublishingObject.EventRepository.ForId(treeTableNode.Event.Id);
                                actions.Add(new RemoveEventAction(this, eventsModel, publishedEvent));
                            }
                        }

                        _undoRedoService.ExecuteUndoableActions(actions);
                    }
                    finally
                    {
                        View.EventsTreeTableView.EndUpdate();
                    }
                });
            }
        }

        /// <summary>
        /// The following Add/Remove methods are the write operations that undoable actions can
        /// call; each returns true so the lists are refreshed after the object is stored.
        /// </summary>
        internal void AddSymbol(PublishedSymbol symbol)
        {
            ModifyOpcUaSymbolPublishingObject(opcUaSymbolPublishingObject =>
            {
                opcUaSymbolPublishingObject.SymbolRepository.Add(symbol);
                return true;
            });
        }

        internal void RemoveSymbol(PublishedSymbol symbol)
        {
            ModifyOpcUaSymbolPublishingObject(opcUaSymbolPublishingObject =>
            {
                opcUaSymbolPublishingObject.SymbolRepository.Remove(symbol);
                return true;
            });
        }

        internal void AddEvent(PublishedEvent @event)
        {
            ModifyOpcUaSymbolPublishingObject(opcUaSymbolPublishingObject =>
            {
                opcUaSymbolPublishingObject.EventRepository.Add(@event);
                return true;
            });
        }

        /// <summary>
        /// Removing an event also removes it from the alarm configuration, through the same undo
        /// service; AddEvent has no matching alarm step.
        /// </summary>
        internal void RemoveEvent(PublishedEvent @event)
        {
            ModifyOpcUaSymbolPublishingObject(opcUaSymbolPublishingObject =>
            {
                opcUaSymbolPublishingObject.EventRepository.Remove(@event);
                AlarmConfigurationCreatorService.Instance.RemoveEventsFromAlarmConfiguration(opcUaSymbolPublishingObject, new[] { @event }, _undoRedoService);
                return true;
            });
        }

        internal void AddEvents(IEnumerable<PublishedEvent> events)
        {
            ModifyOpcUaSymbolPublishingObject(opcUaSymbolPublishingObject =>
            {
                foreach (var eventEntity in events)
                {
                    opcUaSymbolPublishingObject.EventRepository.Add(eventEntity);
                }

                return true;
            });
        }

        internal void RemoveEvents(IEnumerable<PublishedEvent> events)
        {
            ModifyOpcUaSymbolPublishingObject(opcUaSymbolPublishingObject =>
            {
                foreach (var eventEntity in events)
                {
                    opcUaSymbolPublishingObject.EventRepository.Remove(eventEntity);
                }

                AlarmConfigurationCreatorService.Instance.RemoveEventsFromAlarmConfiguration(opcUaSymbolPublishingObject, events, _undoRedoService);
                return true;
            });
        }

        /// <summary>
        /// Finds the application that owns this object and the IEC instances there whose types map
        /// to the object's information model.
        /// </summary>
        private void ViewOnSearchForSymbols(object sender, EventArgs e)
        {
            var owningApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(ProjectHandle, ObjectGuid, typeof(IApplicationObject));

            var publishingObject = GetObjectToRead().Object as OpcUaSymbolPublishingObject;
            var symbols = SymbolSearchingService.Instance.SearchIecInstancesMappedToUaTypesInApplication(owningApplication.ObjectGuid, publishingObject.InformationModelId);

            IEnumerable<SymbolMappedToExisting> newSymbols = null;
            // The modifiable copy is used only to build symbol entities against the current
            // repository; returning false skips the refresh because the symbols are added
            // afterwards by an undoable action.
            ModifyOpcUaSymbolPublishingObject(opcUaSymbolPublishingObject =>
            {
                var publishedSymbolRepository = opcUaSymbolPublishingObject.SymbolRepository;
                newSymbols = SymbolService.Instance.CreateMappedToExistingIecSymbols(symbols, publishedSymbolRepository);
                return false;
            });

            var model = View.SymbolsTreeTableView.Model as SymbolsTreeTableModel;
            _undoRedoService.ExecuteUndoableAction(new AddExistingSymbolsAction(this, model, newSymbols));
        }

        /// <summary>
        /// Starts the interactive instance creation, giving it the object's project handle and
        /// GUID, the undo manager and the information model id.
        /// </summary>
        private void ViewOnCreateSymbol(object sender, EventArgs args)
        {
            PrepareModifyOpcUaSymbolPublishingObject((opcUaSymbolPublishingObject, symbolsModel, eventsModel) =>
            {
                OpcUaInstanceCreator instanceCreator = new OpcUaInstanceCreator();
                instanceCreator.AddInstance(View, opcUaSymbolPublishingObject.MetaObject.ProjectHandle,
                    opcUaSymbolPublishingObject.MetaObject.ObjectGuid, _undoRedoService.UndoManager,
                    opcUaSymbolPublishingObject.InformationModelId, String.Empty);
            });
        }

        /// <summary>
        /// Searches mapped function blocks in the owning application and its libraries, keeps those
        /// that the information model treats as events, builds published events from them using the
        /// existing event repository, adds them through an undoable action and then adds matching
        /// alarm configuration.
        /// </summary>
        private void ViewOnSearchEvents(object sender, EventArgs e)
        {
            PrepareModifyOpcUaSymbolPublishingObject((opcUaSymbolPublishingObject, symbolsModel, eventsModel) =>
            {
                var informationModel = APEnvironment.InformationModelService.LoadForUri(opcUaSymbolPublishingObject.InformationModelId);

                var owningApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle,
                    MetaObject.ObjectGuid, typeof(IApplicationObject));
                var mappedFbsInAppAndLibs = SymbolSearchingService.Instance.SearchMappedFunctionBlocksInApplicationAndLibraries(
                    owningApplication.ObjectGuid, opcUaSymbolPublishingObject.InformationModelId, String.Empty);
                var mappedFbsFilteredForEvents = SymbolSearchingService.Instance.FilterEvents(mappedFbsInAppAndLibs, informationModel);

                var publishedEventRepository = opcUaSymbolPublishingObject.EventRepository;
                var newEvents = EventService.Instance.CreatePublishedEvents(mappedFbsFilteredForEvents, publishedEventRepository);
                var actions = new List<IUndoableAction>();
                actions.Add(new AddNewEventsAction(this, eventsModel, newEvents));
                _undoRedoService.ExecuteUndoableActions(actions);
                AlarmConfigurationCreatorService.Instance.AddAlarmConfiguration(MetaObject, owningApplication.ObjectGuid, newEvents, _undoRedoService);
            });
        }

        /// <summary>
        /// Rebuilds the whole editor from the stored object: symbols with view metadata, root node
        /// candidates and selection, the access-rights flag and both lists.
        /// </summary>
        private void RefreshSymbolsAndEventsListView()
        {
            IMetaObject metaObject = GetObjectToRead();
            var opcUaSymbolPublishingObject = (OpcUaSymbolPublishingObject)metaObject.Object;
            var informationModel = APEnvironment.InformationModelService.LoadForUri(opcUaSymbolPublishingObject.InformationModelId);

            var symbols = SymbolsViewService.Instance.EnrichMappedSymbolsWithMetaDataForView(
                opcUaSymbolPublishingObject.SymbolRepository,
                informationModel,
                opcUaSymbolPublishingObject.MetaObject);

            // The service returns the candidates and sets _selectedRootNode to its default choice;
            // that default is kept only when the object has no root node stored yet.
            var rootNodeCandidates = APEnvironment.InformationModelService.AllFolderCandidates(informationModel, out _selectedRootNode);
            View.ShowRootNodes(rootNodeCandidates);

            var currentRootNodeNotDefined = false;
            IMetaObject mo = GetObjectToRead();
            if (mo?.Object is OpcUaSymbolPublishingObject object2)
            {
                // No stored root node: SelectRootNode is told to write the default candidate into
                // the object. Otherwise the stored node id is matched against the candidates, and
                // no match yields null, which shows the missing-root-node error.
                if (object2.RootNodeIdentification is null)
                {
                    currentRootNodeNotDefined = true;
                }
                else
                {
                    _selectedRootNode = rootNodeCandidates.FirstOrDefault(asn =>
                        asn.NodeIdFormatted == object2.RootNodeIdentification);
                }
            }

            SelectRootNode(_selectedRootNode, currentRootNodeNotDefined);
            UseUserMgmtForAccessRights(opcUaSymbolPublishingObject.UseUsermanagmentForAccessRights);
            RefreshSymbolsListView(symbols);
            RefreshEventsListView(opcUaSymbolPublishingObject.EventRepository.All());
        }

        /// <summary>
        /// Refills the symbols model between BeginUpdate and EndUpdate; the model also receives the
        /// undo service and this presenter.
        /// </summary>
        private void RefreshSymbolsListView(IEnumerable<SymbolDisplayItem> symbols)
        {
            var model = (SymbolsTreeTableModel) View.SymbolsTreeTableView.Model;
            try
            {
                View.SymbolsTreeTableView.BeginUpdate();

                model.Refresh(symbols, _undoRedoService, this);
            }
            finally
            {
                View.SymbolsTreeTableView.EndUpdate();
            }
        }

        /// <summary>
        /// Refills the events model in the same way.
        /// </summary>
        private void RefreshEventsListView(IEnumerable<PublishedEvent> events)
        {
            var model = (EventsTreeTableModel) View.EventsTreeTableView.Model;
            try
            {
                View.EventsTreeTableView.BeginUpdate();

                model.Refresh(events, _undoRedoService, this);
            }
            finally
            {
                View.EventsTreeTableView.EndUpdate();
            }
        }

        /// <summary>
        /// Called from the view subscription; the change is applied through an undoable action that
        /// records the previous and the new root node.
        /// </summary>
        private void RootNodeChanged(IAddressSpaceNode asn)
        {
            _undoRedoService.ExecuteUndoableAction(new ChangeRootNodeAction(this, _selectedRootNode, asn));
        }

        /// <summary>
        /// Shows the node and an error tooltip when it is null. With bModifyObject the node id, or
        /// null, is written to the object.
        /// </summary>
        internal void SelectRootNode(IAddressSpaceNode asn, bool bModifyObject = false)
        {
            View.SelectRootNode(asn);
            string toolTipText = asn == null
                ? Strings.NoRootNodeSelected_Error
                : string.Empty;
            View.ShowError(EEditorPosition.RootNode, toolTipText);
            if (bModifyObject)
            {
                ModifyOpcUaSymbolPublishingObject(opcUaSymbolPublishingObject =>
                {
                    opcUaSymbolPublishingObject.RootNodeIdentification = asn?.NodeIdFormatted;
                    // Returning false avoids a refresh, which would itself call SelectRootNode
                    // again while the stored root node is still null.
                    return false;
                });
            }
        }

        /// <summary>
        /// Called from the view subscription; wraps the new flag in an undoable action.
        /// </summary>
        private void UserMgmtForAccessRightsChanged(bool bUseUserMgmtForAccessRights)
        {
            _undoRedoService.ExecuteUndoableAction(new ChangeUseUserMgmtForAccessRightsAction(this, bUseUserMgmtForAccessRights));
        }

        /// <summary>
        /// Updates the view and, only with bModifyObject, writes the flag to the object without a
        /// refresh.
        /// </summary>
        internal void UseUserMgmtForAccessRights(bool bUseUserMgmtForAccessRights, bool bModifyObject = false)
        {
            View.ShowUseUserMgmtForAccessRights(bUseUserMgmtForAccessRights);
            if (bModifyObject)
            {
                ModifyOpcUaSymbolPublishingObject(object2 =>
                {
                    object2.UseUsermanagmentForAccessRights = bUseUserMgmtForAccessRights;
                    return false;
                });
            }
        }

        /// <summary>
        /// Disposes the view subscriptions and removes the event handlers added in the constructor.
        /// </summary>
        internal void ViewClosing()
        {
            _subscriptions.Dispose();
            View.SearchForSymbols -= ViewOnSearchForSymbols;
            View.CreateSymbol -= ViewOnCreateSymbol;
            View.SearchEvents -= ViewOnSearchEvents;
            View.SymbolsTreeTableView.KeyUp -= SymbolsTreeTableViewKeyUp;
            View.EventsTreeTableView.KeyUp -= EventsTreeTableViewKeyUp;
        }

        public int ProjectHandle { get; private set; }
        public Guid ObjectGuid { get; private set; }
        /// <summary>
        /// Cached object; it can be a read or a modifiable instance, and null makes the next access
        /// fetch it again.
        /// </summary>
        private IMetaObject MetaObject { get; set; }
        public OpcUaSymbolPublishingEditorView View { get; }

        /// <summary>
        /// Reuses the cache when it is already modifiable; otherwise fetches a modifiable copy and
        /// caches it. Any exception from the object manager yields null.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                if (MetaObject is object && MetaObject.IsToModify)
                {
                    return MetaObject;
                }

                MetaObject = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);

                return MetaObject;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the cached object when there is one, which can be the modifiable copy, so reads
        /// see pending changes.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            return MetaObject ?? (MetaObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid));
        }

        /// <summary>
        /// Drops the cache so the refresh reads the object from the object manager again.
        /// </summary>
        public void Reload()
        {
            MetaObject = null;
            RefreshSymbolsAndEventsListView();
        }

        /// <summary>
        /// Stores the cached object only when it is held for modification, committing or discarding
        /// by bCommit, and then drops the cache so later reads fetch it again.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (MetaObject is object && APEnvironment.ObjectMgr.IsObjectToModify(MetaObject))
            {
                APEnvironment.ObjectMgr.SetObject(MetaObject, bCommit, this);
                MetaObject = null;
            }
        }

        /// <summary>
        /// Binds the presenter to another object: clears the cache and replaces the view
        /// subscriptions, disposing the old ones so handlers are not attached twice.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            MetaObject = null;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            _subscriptions?.Dispose();
            _subscriptions = new CompositeDisposable
            {
                View.RootNodeChanged.Subscribe(RootNodeChanged),
                View.UserMgmtForAccessRightsChanged.Subscribe(UserMgmtForAccessRightsChanged),
            };
        }
        
        /// <summary>
        /// Two presenters are equal when they edit the same object, i.e. same project handle and
        /// object GUID.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is OpcUaSymbolPublishingPresenter presenter &&
                   ProjectHandle == presenter.ProjectHandle &&
                   ObjectGuid.Equals(presenter.ObjectGuid);
        }

        /// <summary>
        /// Combines the same two fields as Equals by multiply-and-add, so equal presenters get
        /// equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -378101773;
            hashCode = hashCode * -1521134295 + ProjectHandle.GetHashCode();
            hashCode = hashCode * -1521134295 + ObjectGuid.GetHashCode();
            return hashCode;
        }
    }
}

/*
 * Connects the OPC UA data model editor view to a project object that holds a PLC information
 * model, and to an OPC UA information model loaded through the information model service. The
 * constructor wires the two tree tables, the view events, the repository alias event and an undo
 * manager; SetObject then subscribes the view's reactive streams and loads the information model;
 * ViewClosing undoes that wiring. Every edit of the PLC model goes through
 * ModifyPlcInformationModel, which obtains the object for modification, runs a lambda on it and
 * then refreshes the PLC tree or hands the object back on failure. The project object is cached in
 * MetaObject until Save or SetObject drops it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaDataModel.Application;
using ELREVIA.OpcUaDataModel.Domain;
using ELREVIA.OpcUaDataModel.UI.Actions;
using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
using ELREVIA.OpcUaDataModel.UI.Model.UaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.IecObjectCreation;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using ELREVIA.OpcUaDataModel.Infrastructure;
using ELREVIA.OpcUaDataModel.UI.View;
using ELREVIA.OpcUaInformationModelRepository;
using Opc.Ua;
using TD.SandBar;

namespace ELREVIA.OpcUaDataModel.UI.Presenter
{
    /// <summary>
    /// Editor for one project object; two presenters count as equal when they share project handle
    /// and object guid.
    /// </summary>
    public class OpcUADataModelPresenter : IEditor
    {
        /// <summary>
        /// Handlers hooked here are removed again in ViewClosing. The type navigator gets its
        /// information model only later, in SetObject.
        /// </summary>
        internal OpcUADataModelPresenter(OpcUaDataModelEditorView view)
        {
            View = view;
            InformationModelTreeTableModel.AssignTableModel(View.InformationModelTreeTableView);
            PlcInformationModelTreeTableModel.AssignTableModel(View.PlcInformationModelTreeTableView, this);
            View.PlcInformationModelTreeTableView.KeyUp += PlcInformationModelViewKeyUp;
            ((AbstractTreeTableModel)View.PlcInformationModelTreeTableView.Model).Changed += PlcInformationModelOnChanged;
            View.PlcInformationModelTreeTableView.MouseUp += PlcInformationModelTreeTableViewMouseUp;
            // Add EventHandler for use case "InformationModel variables are initially inaccessible because of: The Alias value is not registered in the NamespaceUris table of the server"
            APEnvironment.OpcUaInformationModelRepository.AliasChanged += OpcUaInformationModelRepository_AliasChanged;
            _typeNavigator = new OpcUaTypeNavigator(this);
            SetupUndoMgr();
        }

        /// <summary>
        /// Stays null until SetObject loads a model for an OpcUaDataModelObject. It is replaced
        /// when an alias change hits this model or one it references, and it is read by the
        /// navigator, the context menu and both tree fills.
        /// </summary>
        internal InformationModel InformationModel { get; private set; }

        /// <summary>
        /// Undo and redo share one handler, which reselects the tree row that the undone or redone
        /// action reports.
        /// </summary>
        private void SetupUndoMgr()
        {
            _undoMgr = APEnvironment.CreateUndoMgr();
            _undoMgr.ActionRedone += OnActionUndoneOrRedone;
            _undoMgr.ActionUndone += OnActionUndoneOrRedone;
        }

        /// <summary>
        /// Mirrors the wiring done by the constructor, SetupUndoMgr and SetObject. Removing the
        /// repository handler stops alias changes from reloading models for a closed editor.
        /// </summary>
        internal void ViewClosing()
        {
            _subscriptions?.Dispose();
            View.PlcInformationModelTreeTableView.KeyUp -= PlcInformationModelViewKeyUp;
            View.PlcInformationModelTreeTableView.MouseUp -=  PlcInformationModelTreeTableViewMouseUp;
            ((AbstractTreeTableModel)View.PlcInformationModelTreeTableView.Model).Changed -= PlcInformationModelOnChanged;
            APEnvironment.OpcUaInformationModelRepository.AliasChanged -= OpcUaInformationModelRepository_AliasChanged;
            _undoMgr.ActionRedone -= OnActionUndoneOrRedone;
            _undoMgr.ActionUndone -= OnActionUndoneOrRedone;
        }

        /// <summary>
        /// Clearing MetaObject first makes GetObjectToRead fetch the object for the new handle and
        /// guid instead of the cached one. Old subscriptions are disposed so repeated calls do not
        /// stack handlers. If the object is not an OpcUaDataModelObject, the method returns with no
        /// subscriptions and leaves the previous InformationModel in place.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            MetaObject = null;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            _subscriptions?.Dispose();
            if (!(GetObjectToRead().Object is OpcUaDataModelObject plcModel))
            {
                return;
            }
            // All five subscriptions are combined so that one Dispose, in ViewClosing or the next
            // SetObject, ends them together.
            var eventStream = new CompositeDisposable(
                View
                    .NamespaceUriChanged
                    .Subscribe(ShowInformationModel),
                View
                   .GenerateIecObjects
                   .Subscribe(GenerateIecObjects),
                View
                    .NavigateBack
                    .Subscribe(_typeNavigator.NavigateBack),
                View
                    .NavigateForward
                    .Subscribe(_typeNavigator.NavigateForward),
                View
                    .FilterChanged
                    .Subscribe(ApplyFilter)
            );
            _subscriptions = eventStream;
            // The model is loaded before it is passed to the navigator, so the navigator sees the
            // freshly loaded InformationModel rather than the previous one.
            LoadInformationModelAndPassToView(plcModel.PlcInformationModel.InformationModelId);
            _typeNavigator.SetInformationModel(InformationModel);
        }

        /// <summary>
        /// Answers only for undo and redo; any other command guid, or a missing undo manager,
        /// yields false.
        /// </summary>
        internal bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (!(_undoMgr is null))
            {
                if (Guids.EDIT_UNDO == commandGuid)
                {
                    return _undoMgr.CanUndo;
                }
                if (Guids.EDIT_REDO == commandGuid)
                {
                    return _undoMgr.CanRedo;
                }
            }
            return false;
        }

        /// <summary>
        /// Commands other than undo and redo are ignored without error.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (!(_undoMgr is null))
            {
                if (Guids.EDIT_UNDO == commandGuid)
                {
                    _undoMgr.Undo();
                    return;
                }
                if (Guids.EDIT_REDO == commandGuid)
                {
                    _undoMgr.Redo();
                    return;
                }
            }
        }

        /// <summary>
        /// Redo is what applies the action the first time; the action is recorded only after it
        /// succeeds. The finally block closes the compound action and clears the wait cursor even
        /// when Redo throws, and in that case the action is not added to the undo history.
        /// </summary>
        internal void ExecuteUndoableAction(IUndoableAction undoableAction)
        {
            if(undoableAction is null)
            {
                return;
            }
            try
            {
                View.SetWaitState();
                _undoMgr?.BeginCompoundAction(string.Empty);
                undoableAction.Redo();
                _undoMgr?.AddAction(undoableAction);
            }
            finally
            {
                _undoMgr?.EndCompoundAction();
                View.ResetWaitState();
            }
        }

        /// <summary>
        /// Groups every action into one compound step, so a multi-selection delete is undone with a
        /// single undo. Without an undo manager, the actions are only applied. If one Redo throws,
        /// the later actions do not run, while the earlier ones stay recorded in the closed
        /// compound.
        /// </summary>
        internal void ExecuteUndoableActions(ICollection<IUndoableAction> undoableActions)
        {
            if (undoableActions is null)
            {
                return;
            }
            if (_undoMgr is null)
            {
                foreach (var undoableAction in undoableActions)
                {
                    undoableAction.Redo();
                }
                return;
            }
            try
            {
                _undoMgr.BeginCompoundAction(string.Empty);
                foreach (var undoableAction in undoableActions)
                {
                    undoableAction.Redo();
                    _undoMgr.AddAction(undoableAction);
                }
            }
            finally
            {
                _undoMgr.EndCompoundAction();
            }       
        }

        /// <summary>
        /// Only results that describe a tree position move the selection; any other result leaves
        /// the selection unchanged.
        /// </summary>
        private void OnActionUndoneOrRedone(object sender, UndoEventArgs e)
        {
            if (e.Result is ITreeTableViewPositionDescription treeTableViewDescription)
            {
                treeTableViewDescription.Select(View.PlcInformationModelTreeTableView);
            }
        }

        private void SelectNamespaceUriFor(IOpcUaInformationModelIdentification modelId)
        {
            View.SelectInformationModel(modelId);
        }

        /// <summary>
        /// The own model comes first, followed by its referenced models; a model A that references
        /// B and C lists A, B, C.
        /// </summary>
        private void UpdateNamespaceUris()
        {
            var allModels = new[] { InformationModel.Id}.Concat(InformationModel.ReferencedModelIds);
            View.ShowInformationModels(allModels);
        }

        /// <summary>
        /// The repository lookup runs first so that loading, listing and selection all use the
        /// identification the repository holds for this model.
        /// </summary>
        private void LoadInformationModelAndPassToView(IOpcUaInformationModelIdentification modelId)
        {
            var loadedModelId = LoadInformationModelFromRepository(modelId);
            LoadInformationModel(loadedModelId);
            UpdateNamespaceUris();
            SelectNamespaceUriFor(loadedModelId);
        }

        /// <summary>
        /// When the repository does not know the model, the given identification is returned
        /// unchanged and used as is.
        /// </summary>
        private IOpcUaInformationModelIdentification LoadInformationModelFromRepository(IOpcUaInformationModelIdentification modelId)
        {
            var loadedModelId = modelId;
            var foundModel = APEnvironment.OpcUaInformationModelRepository.FindInformationModel(loadedModelId);
            if (!(foundModel is null))
            {
                loadedModelId = foundModel.Identification;
            }
            return loadedModelId;
        }

        /// <summary>
        /// The direct cast throws InvalidCastException if the service returns some other
        /// implementation of the model type.
        /// </summary>
        private void LoadInformationModel(IOpcUaInformationModelIdentification modelId)
        {
            var infoModelService = InformationModelService.Instance;
            var foundModel = infoModelService.LoadForUri(modelId);
            InformationModel = (InformationModel)foundModel;
        }

        /// <summary>
        /// Called from NamespaceUriChanged. It only redraws the address-space tree for the chosen
        /// namespace within the already loaded InformationModel and does not reload it.
        /// </summary>
        private void ShowInformationModel(IOpcUaInformationModelIdentification modelId)
        {
            UpdateInformationModelView(modelId);
        }

        /// <summary>
        /// The finally block ensures the PLC tree is never left in update mode if SetFilter throws.
        /// </summary>
        private void ApplyFilter(string stFilter)
        {
            try
            {
                View.PlcInformationModelTreeTableView.BeginUpdate();
                ((PlcInformationModelTreeTableModel) View.PlcInformationModelTreeTableView.Model).SetFilter(stFilter);
            }
            finally
            {
                View.PlcInformationModelTreeTableView.EndUpdate();
            }
        }

        /// <summary>
        /// On Delete, builds one removal action per selected PLC tree node. Type nodes get a
        /// RemoveRootNodeAction; member nodes get whatever RemoveMemberNodeAction.CreateAction
        /// returns, with a null result skipped. Nodes of any other kind are ignored. All collected
        /// actions then run as a single undo step.
        /// </summary>
        private void PlcInformationModelViewKeyUp(object sender, KeyEventArgs e)
        {
            if (Keys.Delete == e.KeyCode)
            {
                View.PlcInformationModelTreeTableView.BeginUpdate();
                try
                {
                    var removalActions = new LList<IUndoableAction>();
                    foreach (TreeTableViewNode selectedNode in View.PlcInformationModelTreeTableView.SelectedNodes)
                    {
                        var node = View.PlcInformationModelTreeTableView.GetModelNode(selectedNode);
                        var modelTypeNode = node as PlcInformationModelTypeNode;
                        var plcInformationModelTypeMemberNode = node as PlcInformationModelTypeMemberNode;
                        var model = View.PlcInformationModelTreeTableView.Model as PlcInformationModelTreeTableModel;
                        if (!(modelTypeNode is null))
                        {
                            removalActions.Add(new RemoveRootNodeAction(this, modelTypeNode.TypeNode));               
                        }
                        else if (!(plcInformationModelTypeMemberNode is null))
                        {
                            var action = RemoveMemberNodeAction.CreateAction(this, plcInformationModelTypeMemberNode, plcInformationModelTypeMemberNode.Parent as PlcInformationModelTypeNode, model);
                            if(!(action is null))
                            {
                                removalActions.Add(action);
                            }
                        }
                    }
                    // The actions run only after every selected node has been examined, and they
                    // run as one compound undo step.
                    ExecuteUndoableActions(removalActions);
                }
                finally
                {
                    View.PlcInformationModelTreeTableView.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Opens a one-item context menu for creating an instance. This happens only for a button
        /// other than the left one, when no menu is already open, when exactly one node is
        /// selected, when that node is a PLC type node, and when its type maps to no IEC type kind.
        /// </summary>
        private void PlcInformationModelTreeTableViewMouseUp(object sender, MouseEventArgs e)
        {
            if (MouseButtons.Left == e.Button)
            {
                return;
            }
            if (_bCurrentlyDiplayingContextMenu)
            {
                return;
            }
            if (!(sender is TreeTableView view))
            {
                return;
            }
            if(1 != view.SelectedNodes.Count)
            {
                return;
            }
            if (!(view.GetModelNode(view.SelectedNodes[0]) is PlcInformationModelTypeNode plcInformationModelTypeNode))
            {
                return;
            }
            // Types that IecTypeMappingService classifies as any IEC kind other than None get no
            // instance menu.
            var ioTypesService =  IecTypeMappingService.Instance;
            var kindOfIecType = ioTypesService.KindOf(InformationModel, plcInformationModelTypeNode.TypeInformationProvidingNode);
            if(kindOfIecType != KindOfIecType.None)
            {
                return;
            }
            var toolBar = new MenuBar();
            var mbi = new MenuBarItem(String.Empty);
            toolBar.Items.Add(mbi);
            var contextMenu = new MenuButtonItem(Strings.CreateNewInstanceDotDotDot);
            contextMenu.Icon = Icons.CreateNewVariable;
            mbi.Items.Add(contextMenu);
            // This is necessary because show of context menu triggers a PlcInformationModelTreeTableViewMouseUp
            // which results an endless loop popping up always new context menus.
            _bCurrentlyDiplayingContextMenu = true;
            var point = new Point(e.X, e.Y);
            // A null result is treated as the menu being dismissed without a choice.
            var result = mbi.Show(sender as Control, point);
            if(!(result is null))
            {
                var creator = APEnvironment.CreateOpcUaInstanceCreator();
                var metaObject = GetObjectToRead();
                // The instance is created beside this object, under its parent guid, for the type
                // node's information model id and its type node id as text. The presenter's undo
                // manager is passed along.
                creator.AddInstance(View, metaObject.ProjectHandle, metaObject.ParentObjectGuid, _undoMgr, plcInformationModelTypeNode.PlcModel.InformationModelId, plcInformationModelTypeNode.TypeNode.TypeNodeId.ToString());
            }
            _bCurrentlyDiplayingContextMenu = false;
        }

        /// <summary>
        /// The lambda returns true when its change should trigger a refresh of the PLC tree.
        /// </summary>
        private delegate bool GenericPlcInformationModelModifyingAction(PlcInformationModel plcInformationModel);

        /// <summary>
        /// Central path for every PLC model edit. It takes the object for modification and runs the
        /// action on its PlcInformationModel. An exception is swallowed and the object is passed
        /// back to the object manager with commit set to false; otherwise a true result refreshes
        /// the tree. Callers are never told about a failure, so values they collect inside the
        /// lambda simply keep their initial contents.
        /// </summary>
        private void ModifyPlcInformationModel(GenericPlcInformationModelModifyingAction action)
        {
            var metaObject = GetObjectToModify();
            var bHasException = false;
            var bModified = false;
            try
            {
                var pinfModel = ((OpcUaDataModelObject)metaObject.Object).PlcInformationModel;
                bModified = action(pinfModel);
            }
            catch
            {
                bHasException = true;
            }
            finally
            {
                if (bHasException)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, false, this);
                }
                else if(bModified)
                {
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// C# forbids using out parameters inside lambdas, so the added nodes are gathered in local
        /// lists and copied out afterwards. If the edit fails, the caller receives empty lists
        /// rather than null.
        /// </summary>
        internal void AddNodeToPlcInformationModel(AdressSpaceNode item, out IEnumerable<PlcModelTypeNode> addedTypeNodes, out IEnumerable<PlcModelTypeMemberNode> addedTypeMemberNodes)
        {
            addedTypeNodes = null;
            addedTypeMemberNodes = null;
            var lstAddedTypeNodes = new List<PlcModelTypeNode>();
            var lstAddedTypeMemberNodes = new List<PlcModelTypeMemberNode>();
            ModifyPlcInformationModel(plcModel =>
            {
                var affectedNodes = PlcInformationModelViewService.Instance.AddTypeNode(plcModel, InformationModel, item.NodeForExpansion);
                lstAddedTypeNodes.AddRange(affectedNodes.Types);
                lstAddedTypeMemberNodes.AddRange(affectedNodes.Members);
                // Type references are repaired after the new types and members are inserted.
                plcModel.FixInvalidTypeReferencesIfNecessary();
                return true;
            } );
            addedTypeNodes = lstAddedTypeNodes;
            addedTypeMemberNodes = lstAddedTypeMemberNodes;
        }

        /// <summary>
        /// Inserts a ready-made type node and then its members, in that order, in one edit.
        /// </summary>
        internal void AddNodeToPlcInformationModel(PlcModelTypeNode plcModelTypeNode, ICollection<PlcModelTypeMemberNode> members)
        {
            ModifyPlcInformationModel(plcModel =>
            {
                plcModel.AddTypeNode(plcModelTypeNode);
                foreach (var member in members)
                {
                    plcModel.AddMemberNode(member);
                }
                return true;
            } );
        }

        internal void AddNodesToPlcInformationModel(IEnumerable<PlcModelTypeNode> plcModelTypeNodes, IEnumerable<PlcModelTypeMemberNode> members)
        {
            ModifyPlcInformationModel(plcModel =>
            {
                foreach (var plcModelTypeNode in plcModelTypeNodes)
                {
                    plcModel.AddTypeNode(plcModelTypeNode);
                }
                foreach (var member in members)
                {
                    plcModel.AddMemberNode(member);
                }
                return true;
            });       
        }

        /// <summary>
        /// An unknown member id is skipped by the null-conditional call, but the lambda still
        /// returns true, so the tree refreshes anyway.
        /// </summary>
        internal void ChangeIecTypeAssociation(int iTypeMemberNodeId, int iTypeId)
        {
            ModifyPlcInformationModel(plcModel =>
            {
                var memberNode = plcModel.MemberNodeForId(iTypeMemberNodeId);
                memberNode?.ChangeIecTypeAssociation(iTypeId);
                return true;
            } );
        }

        internal void ChangeIecVariableTypeAssociation(int iTypeMemberNodeId, int iTypeId)
        {
            ModifyPlcInformationModel(plcModel =>
            {
                var memberNode = plcModel.MemberNodeForId(iTypeMemberNodeId);
                memberNode?.ChangeVariableIecTypeAssociation(iTypeId);
                return true;
            } );
        }

        internal void ChangePlaceholderInstanceName(int iTypeMemberNodeId, string newName)
        {
            ModifyPlcInformationModel(plcModel =>
            {
                var memberNode = plcModel.MemberNodeForId(iTypeMemberNodeId);
                memberNode?.Rename(newName);
                return true;
            } );
        }

        /// <summary>
        /// The optional flag is stored in the member node's IsEnabled; an unknown id leaves the
        /// model unchanged.
        /// </summary>
        internal void ChangeOptionalFlag(int iTypeMemberNodeId, bool bOptionalFlag)
        {
            ModifyPlcInformationModel(plcModel =>
            {
                var memberNode = plcModel.MemberNodeForId(iTypeMemberNodeId);
                if (memberNode != null)
                {
                    memberNode.IsEnabled = bOptionalFlag;
                }
                return true;
            } );
        }

        /// <summary>
        /// Returns the id of the first member the service added for the placeholder, or -1 when it
        /// added none.
        /// </summary>
        internal int AddPlaceholderInstanceToPlcInformationModel(int iTypeMemberNodeId, int iParentTypeNodeId, int iTypeNodeId)
        {
            IEnumerable<PlcModelTypeMemberNode> addedTypeMemberNodes = null;
            ModifyPlcInformationModel(plcModel =>
            {
                var parentModelTypeNode = plcModel.TypeNodeForId(iParentTypeNodeId);
                var affectedNodes = PlcInformationModelService.Instance.AddMemberForPlaceholderToType(plcModel, parentModelTypeNode, iTypeMemberNodeId, iTypeNodeId);
                addedTypeMemberNodes = affectedNodes.Members;                             
                return true;
            } );
            if (!addedTypeMemberNodes.Any())
            {
                return -1;
            }
            return addedTypeMemberNodes.First().Id;
        }

        /// <summary>
        /// The service supplies the new member's id; -1 remains if the edit fails before the id is
        /// assigned.
        /// </summary>
        internal int AddMemberNodeToPlcInformationModel(
            int iParentTypeNodeId, 
            int iMemberTypeNodeId, 
            int iMemberPosition,
            string stMemberName,
            TypeClass typeClass,
            NodeClass nodeClass,
            ExpandedNodeId nodeId,
            OpcDimensionality dimensionality
        ) {
            var iMemberId = -1;
            ModifyPlcInformationModel(plcModel =>
            {
                var pinfTypeNode = plcModel.TypeNodeForId(iParentTypeNodeId);
                iMemberId = PlcInformationModelService.Instance.AddMember(plcModel, pinfTypeNode, iMemberTypeNodeId, iMemberPosition, stMemberName, typeClass, nodeClass, nodeId, dimensionality);
                return true;
            } );
            return iMemberId;
        }

        /// <summary>
        /// The removed types and members are reported only when bDeterminedAddedNodes is true;
        /// otherwise both out lists come back empty. Type references are repaired after the
        /// removal, as they are after an addition.
        /// </summary>
        internal void RemoveTypeNodeFromPlcInformationModel(PlcModelTypeNode typeNode, bool bDeterminedAddedNodes, out IEnumerable<PlcModelTypeNode> removedTypeNodes, out IEnumerable<PlcModelTypeMemberNode> removedTypeMemberNodes)
        {
            removedTypeNodes = null;
            removedTypeMemberNodes = null;
            var lstRemovedTypeNodes = new List<PlcModelTypeNode>();
            var lstRemovedTypeMemberNodes = new List<PlcModelTypeMemberNode>();
            ModifyPlcInformationModel(plcModel =>
            {
                var affectedNodes = PlcInformationModelService.Instance.RemoveType(plcModel, typeNode.Id);
                if (bDeterminedAddedNodes)
                {
                    lstRemovedTypeNodes.AddRange(affectedNodes.Types);
                    lstRemovedTypeMemberNodes.AddRange(affectedNodes.Members);                         
                }
                plcModel.FixInvalidTypeReferencesIfNecessary();
                return true;
            } );
            removedTypeNodes = lstRemovedTypeNodes;
            removedTypeMemberNodes = lstRemovedTypeMemberNodes;
        }

        /// <summary>
        /// Removes the given members first and the given types afterwards, all by id, in one edit.
        /// </summary>
        internal void RemoveTypeNodesFromPlcInformationModel(IEnumerable<PlcModelTypeNode> typeNodes, IEnumerable<PlcModelTypeMemberNode> typeMemberNodes)
        {
            ModifyPlcInformationModel(plcModel =>
            {
                foreach (var typeMemberNode in typeMemberNodes)
                {
                    plcModel.RemoveMemberNode(typeMemberNode.Id);
                }
                foreach (var typeNode in typeNodes)
                {
                    plcModel.RemoveTypeNode(typeNode.Id);
                }
                return true;
            } );
        }

        /// <summary>
        /// Returns the member's position before removal as the service reports it, or -1 if the
        /// edit fails.
        /// </summary>
        internal int RemoveMemberNodeFromPlcInformationModel(int iParentTypeNodeId, int iTypeMemberNodeId)
        {
            var iPositionBeforeRemoval = -1;
            ModifyPlcInformationModel(plcModel =>
            {
                iPositionBeforeRemoval = PlcInformationModelService.Instance.RemoveTypeMember(plcModel, iParentTypeNodeId, iTypeMemberNodeId);
                return true;
            } );
            return iPositionBeforeRemoval;
        }

        /// <summary>
        /// Copies edits made in the PLC tree back into the model. A type node is renamed only when
        /// its name differs, and the tree is then refreshed directly. A member node gets the view's
        /// optional flag and IEC type id, with no refresh because the view already shows those
        /// values. The lambda returns false so ModifyPlcInformationModel does not refresh a second
        /// time; change events for other node kinds are ignored.
        /// </summary>
        private void PlcInformationModelOnChanged(object sender, TreeTableModelEventArgs e)
        {
            var typeViewNode = e.Child as PlcInformationModelTypeNode;
            var memberViewNode = e.Child as PlcInformationModelTypeMemberNode;
            if(typeViewNode is null && memberViewNode is null)
            {
                return;
            }
            ModifyPlcInformationModel(plcModel =>
            {
                if (!(typeViewNode is null))
                {
                    var plcModelTypeNode = plcModel.TypeNodeForId(typeViewNode.TypeNode.Id);
                    if(plcModelTypeNode.Name != typeViewNode.Name)
                    {
                        plcModelTypeNode.Rename(typeViewNode.Name);
                        RefreshView();
                    }
                }
                else
                {
                    var plcModelTypeMemberNode = plcModel.MemberNodeForId(memberViewNode.TypeMemberNode.Id);
                    plcModelTypeMemberNode.IsEnabled = memberViewNode.IsOptionalEnabled;
                    plcModelTypeMemberNode.ChangeIecTypeAssociation(memberViewNode.TypeMemberNode.PlcModelTypeId);
                }
                return false;
            } );
        }

        /// <summary>
        /// Reloads only when the changed identification is the loaded model or one of its
        /// references. With model A referencing B, an alias change on B reloads A under A's own id,
        /// which also refreshes the namespace list and its selection.
        /// </summary>
        private void OpcUaInformationModelRepository_AliasChanged(object sender, RepositorySourceInformationModelIdentificationEventArgs e)
        {
            if (InformationModel != null)
            {
                if (InformationModel.Id.Equals(e.Identification) ||
                    InformationModel.ReferencedModelIds.Any(ident => ident.Equals(e.Identification)))
                {
                    LoadInformationModelAndPassToView(InformationModel.Id);
                }
            }
        }

        /// <summary>
        /// Holds the back and forward history; entries come from AdressSpaceNodeSelected and
        /// NavigateTo, and steps come from the view's navigation streams.
        /// </summary>
        private readonly OpcUaTypeNavigator _typeNavigator;
        private bool _bCurrentlyDiplayingContextMenu;

        /// <summary>
        /// The boolean from the view stream is not used. Declarations are generated from the
        /// read-only object. A failure is reported as an error message whose details callback shows
        /// the exception text, and it is not rethrown, so the subscription stays alive.
        /// </summary>
        private void GenerateIecObjects(bool a)
        {
            try
            {
                var metaObject = GetObjectToRead();
                var plcModel = ((OpcUaDataModelObject)metaObject.Object).PlcInformationModel;
                PlcModelToIecObjectConverter.CreateObjectDeclarationsInProject(InformationModel, plcModel, metaObject);
            }
            catch (Exception ex)
            {
                ((PELTELOR.ElreVia.Core.IMessageServiceWithKeys2)APEnvironment.MessageService).ErrorWithDetails(Strings.GenerateIecObjectsFailed, delegate (object detailsSender, EventArgs detailsArgs) { APEnvironment.MessageService.Information(ex.ToString(), "GenerateIecObjectsFailed_Info"); }, null, "GenerateIecObjectsFailed");
            }
        }

        /// <summary>
        /// The model is cleared and refilled inside one update block; sorting runs only after
        /// EndUpdate.
        /// </summary>
        private void UpdateInformationModelView(IOpcUaInformationModelIdentification modelId)
        {
            var treeTableModel = (InformationModelTreeTableModel)View.InformationModelTreeTableView.Model;
            try
            {
                View.InformationModelTreeTableView.BeginUpdate();
                treeTableModel.Clear();
                treeTableModel.Fill(InformationModel, modelId, this);
            }
            finally
            {
                View.InformationModelTreeTableView.EndUpdate();
            }
            treeTableModel.ReSort();
        }

        /// <summary>
        /// Rebuilds the PLC tree from scratch and resets the filter to empty, unlike RefreshView,
        /// which refreshes the tree in place.
        /// </summary>
        private void InitializePlcInformationModelView()
        {
            var treeTableModel = (PlcInformationModelTreeTableModel)View.PlcInformationModelTreeTableView.Model;
            try
            {
                var plcModel = ((OpcUaDataModelObject)GetObjectToRead().Object).PlcInformationModel;
                View.PlcInformationModelTreeTableView.BeginUpdate();
                treeTableModel.Clear();
                treeTableModel.Fill(plcModel, InformationModel);
                treeTableModel.SetFilter(string.Empty);
            }
            finally
            {
                View.PlcInformationModelTreeTableView.EndUpdate();
            }
        }

        /// <summary>
        /// Refreshes the PLC tree from the current object while saving the expanded nodes before
        /// the refresh and restoring them afterwards, so the user's open branches survive an edit.
        /// </summary>
        private void RefreshView()
        {
            var treeTableModel = (PlcInformationModelTreeTableModel)View.PlcInformationModelTreeTableView.Model;
            try
            {
                var plcModel = ((OpcUaDataModelObject)GetObjectToRead().Object).PlcInformationModel;
                View.PlcInformationModelTreeTableView.BeginUpdate();
                View.PlcInformationModelTreeTableView.StoreExpandedNodes();
                treeTableModel.Refresh(plcModel, InformationModel);
                View.PlcInformationModelTreeTableView.RestoreExpandedNodes();
            }
            finally
            {
                View.PlcInformationModelTreeTableView.EndUpdate();
            }
        }

        /// <summary>
        /// Records history only when the node carries an OPC UA node and the namespace list's
        /// selection is an InformationModelIdListBoxItem; otherwise nothing is recorded.
        /// </summary>
        internal void AdressSpaceNodeSelected(AdressSpaceNode node)
        {
            var modelId = View.NamespaceUris.SelectedItem as InformationModelIdListBoxItem;
            if (node?.Node != null && modelId != null)
            {
                _typeNavigator.AddToNavigationHistory(node.Node.NodeId, modelId.ModelId);
            }
        }

        /// <summary>
        /// The plain NodeId is cast to an ExpandedNodeId so that both overloads end in the same
        /// navigator call.
        /// </summary>
        internal void NavigateTo(NodeId nodeId)
        {
            _typeNavigator.NavigateTo((ExpandedNodeId)nodeId);
        }

        internal void NavigateTo(ExpandedNodeId typeNodeId)
        {
            _typeNavigator.NavigateTo(typeNodeId);
        }

        internal OpcUaDataModelEditorView View { get; }

        public Guid ObjectGuid { get; private set; }

        public int ProjectHandle { get; private set; }

        private IDisposable _subscriptions;

        private IUndoManager _undoMgr;

        /// <summary>
        /// Caches either a read-only or a modifiable object. GetObjectToRead returns whichever is
        /// cached, so after an edit, reads see the modifiable copy until Save or SetObject clears
        /// the cache.
        /// </summary>
        private IMetaObject MetaObject { get; set; }

        /// <summary>
        /// Fetches again when nothing is cached or the cached object is read-only. Any failure from
        /// the object manager returns null instead of throwing.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                if (MetaObject is null || !MetaObject.IsToModify)
                {
                    MetaObject = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
                }
                return MetaObject;
            }
            catch
            {
                return null;
            }
        }

        public IMetaObject GetObjectToRead()
        {
            return MetaObject ?? (MetaObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid));
        }

        /// <summary>
        /// Rebuilds only the PLC tree; the OPC UA information model is not reloaded.
        /// </summary>
        public void Reload()
        {
            InitializePlcInformationModelView();
        }
     
        /// <summary>
        /// Writes back only a cached object that is still open for modification. Clearing the cache
        /// afterwards makes the next read fetch from the object manager again.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (MetaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(MetaObject))
            {
                APEnvironment.ObjectMgr.SetObject(MetaObject, bCommit, this);
                MetaObject = null;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is OpcUADataModelPresenter other)
            {
                return ObjectGuid.Equals(other.ObjectGuid) && ProjectHandle == other.ProjectHandle;
            }
            return false;
        }

        /// <summary>
        /// Combines the same two fields that Equals compares, so presenters that are equal also
        /// hash equally; the products wrap in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 1978222699;
            hashCode = hashCode * -1521134295 + ObjectGuid.GetHashCode();
            hashCode = hashCode * -1521134295 + ProjectHandle.GetHashCode();
            return hashCode;
        }
    }
}

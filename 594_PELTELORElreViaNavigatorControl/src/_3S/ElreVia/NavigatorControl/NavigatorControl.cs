/*
 * Shows one structured view of a project as a tree table inside a WinForms user control. A
 * TreeTableModel (_model) holds the nodes and a TreeTableView renders them. Selection, checking,
 * expansion and editing pass between view nodes, model ObjectNodes and ISVNodes by way of object
 * GUIDs. Handle creation subscribes to primary-project switches, the model's events, active-view
 * changes in the frame and, once SetContent has run, the project's undo manager. Handle
 * destruction removes those subscriptions and clears the model. A 500 ms timer drains queued node
 * updates, opens a hovered drop target after half a second and moves the options button when the
 * scroll bar appears or disappears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.ObjectsWin;
using Debug = System.Diagnostics.Debug;


namespace _3S.ElreVia.NavigatorControl {
	#region Class NavigatorControl
	/// <summary>
	/// NavigatorControl is an implementation of interface INavigatorControl.
	/// </summary>
	[TypeGuid("{37311807-6228-42fd-8258-23B4C2669F54}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dropdown_menu_in_standard_views.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/core_DefaultNavigators_View_home.htm")]
	[AssociatedOnlineHelpTopic("core.defaultNavigators.View.chm::/home.htm")]
	public class NavigatorControl : System.Windows.Forms.UserControl, INavigatorControl7, IView, IHasAssociatedOnlineHelpTopic2, PELTELOR.ElreVia.Refactoring.IRefactoringCommandContext, INotifyOnVisibilityChanged {
		/// <summary>
		/// Create a NavigatorControl object.
		/// </summary>
		public NavigatorControl() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// InitializeComponent sets ShowRootLines to false. This later assignment overrides it,
			// so root lines are shown.
			_treeTableView.ShowRootLines = true;

			// create TreeTableModel
			_model = new TreeTableModel(this);
			// The lengthy-operation events bracket model work with a wait cursor and
			// BeginUpdate/EndUpdate on the view. During drag and drop the update bracket is
			// skipped; see OnBeginLengthyOperation.
			_model.BeginLengthyOperation += new EventHandler(OnBeginLengthyOperation);
			_model.EndLengthyOperation += new EventHandler(OnEndLengthyOperation);
			// AfterRefill restores the persisted expansion. BeforeSort and AfterSort save and
			// restore expansion and selection under STATEGUID_TEMP, so a sort does not lose them.
			_model.AfterRefill += new EventHandler(OnAfterRefill);
			_model.ObjectNodeAdded += new ObjectNodeEventHandler(OnObjectNodeAdded);
			_model.BeforeSort += new EventHandler(OnBeforeSort);
			_model.AfterSort += new EventHandler(OnAfterSort);
			// attach TreeTableModel to view
			_treeTableView.Model = _model;
			// attach events
			_treeTableView.NodeDrag += new TreeTableViewDragEventHandler(OnTreeTableViewNodeDrag);
			// DragOver and DragDrop are the standard Control events. NodeDrag is the tree view's
			// own event, raised when a drag starts on its nodes.
			_treeTableView.DragOver += new DragEventHandler(OnTreeTableViewDragOver);
			_treeTableView.DragDrop += new DragEventHandler(OnTreeTableViewDragDrop);
			// The auto-property defaults to false, so it is switched on here.
			UpdateGlobalSelection = true;
		} // NavigatorControl

		#region Event Handlers
		// translation
		private void OnTranslationManagerTranslationDone(object sender, PELTELOR.ElreVia.ProjectLocalization.LocalizationDoneEventArgs e) {
			// Refills so node captions reflect the new translation. Every exception is swallowed,
			// so a failing refill never leaves this event handler.
			try {
				_model.Refill();
				Refresh();
			} catch { }
		} // OnTranslationManagerTranslationDone
		#endregion

		#region Self Helpers
		/// <summary>
		/// Compares this NavigatorControl to some other object.
		/// </summary>
		/// <param name="obj">The other object to compare with.</param>
		/// <returns>True if both NavigatorControls represent the same StructuredView, otherwise false.</returns>
		public override bool Equals(object obj) {
			// Two controls are equal when their effective project handle, structured view GUID and
			// persistence GUID all match. A null or a non-NavigatorControl argument gives false.
			NavigatorControl other = obj as NavigatorControl;
			return other == null ? false : (
				_model.GetEffectiveProjectHandle() == other._model.GetEffectiveProjectHandle() &&
				_model.StructuredViewGuid == other._model.StructuredViewGuid &&
				_persistenceGuid == other._persistenceGuid
				);
		} // Equals

		/// <summary>
		/// Computes the hash code for this NavigatorControl.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode() {
			// XORs only the project handle hash and the view GUID hash. Leaving out the
			// persistence GUID still keeps hashes consistent with Equals, because equal controls
			// share both hashed values.
			return _model.GetEffectiveProjectHandle().GetHashCode() ^ _model.StructuredViewGuid.GetHashCode();
		} // GetHashCode

		/// <summary>
		/// Get or set if the view displayed by the NavigatorControl shall be sorted by type.
		/// </summary>
		public bool SortByType {
			get { return _model.SortByType; }
			set { _model.SortByType = value; }
		} // SortByType

		/// <summary>
		/// Get or set if the view displayed by the NavigatorControl shall be sorted ascending.
		/// </summary>
		public bool SortAscending {
			get { return _model.SortAscending; }
			set { _model.SortAscending = value; }
		} // SortAscending

		/// <summary>
		/// Get or set if multiple objects inside the NavigatorControl can be selected.
		/// </summary>
		public bool MultiSelect {
			get { return _treeTableView.MultiSelect; }
			set { _treeTableView.MultiSelect = value; }
		} // MultiSelect

		/// <summary>
		/// Get or set if objects shown by the NavigatorControl are read-only.
		/// </summary>
		public bool ReadOnly {
			get { return _model.ReadOnly; }
			set { _model.ReadOnly = value; }
		} // ReadOnly

		/// <summary>
		/// Get or set if entering a NavigatorControl-related command may perform action on selected object(s).
		/// </summary>
		public bool EnablePerformAction {
			// The only reader of this flag is the options menu, which adds its "perform action"
			// entry only when the flag is set and something is selected.
			get { return _bEnablePerformAction; }
			set { _bEnablePerformAction = value; }
		} // EnablePerformAction

		/// <summary>
		/// Get or sets persistence GUID of NavigatorControl.
		/// </summary>
		public Guid PersistenceGuid {
			// A non-empty persistence GUID keys the expanded-object list that is stored through
			// ProjectOptionsHelper. When it equals GUID_SVDEVICES, OnVisibilityChanged also
			// suspends and resumes device monitoring. It takes part in Equals.
			get { return _persistenceGuid; }
			set { _persistenceGuid = value; }
		} // PersistenceGuid

		/// <summary>
		/// Gets the GUID of the structured view represented by the NavigatorControl.
		/// </summary>
		public Guid StructuredViewGuid {
			get { return _model.StructuredViewGuid; }
		} // StructuredViewGuid

		/// <summary>
		/// Get or set selected SVNode of the NavigatorControl.
		/// </summary>
		public ISVNode[] SelectedSVNodes {
			get {
				// Maps each selected view node to its model ObjectNode and then, through the
				// model's project-model node, to an ISVNode. Nodes that cannot be mapped are
				// skipped.
				LList<ISVNode> selectedSVNodes = new LList<ISVNode>(_treeTableView.SelectedNodes.Count);
				// Records whether any view node was selected at all, even one that maps to no SV
				// node. This decides whether the Guid.Empty fallback below applies.
				bool reallySelectedSomething = false;
				foreach (TreeTableViewNode viewNode in _treeTableView.SelectedNodes) {
					reallySelectedSomething = true;
					ObjectNode objectNode = _treeTableView.GetModelNode(viewNode) as ObjectNode;
					// Selected view nodes that are not ObjectNodes are looked up with Guid.Empty
					// instead of an object GUID.
					IProjectModelNode pmNode = objectNode != null ? _model.GetPMNode(objectNode.ObjectGuid) : _model.GetPMNode(Guid.Empty);
					ISVNode svNode = pmNode != null ? pmNode.SVNode : null;
					if (svNode != null)
						selectedSVNodes.Add(svNode);
				}
				// With no view node selected, the result falls back to the project-model node for
				// Guid.Empty. An empty selection can therefore still return one element.
				if (!reallySelectedSomething && _model != null) {
					IProjectModelNode pmNode = _model.GetPMNode(Guid.Empty);
					ISVNode svNode = pmNode != null ? pmNode.SVNode : null;
					if (svNode != null)
						selectedSVNodes.Add(svNode);
				}
				return selectedSVNodes.ToArray();
			}
			set {
				// While _inSetSelectedSVNodes is set, the view's per-node SelectionChanged
				// notifications are suppressed. The finally block clears the flag and raises a
				// single notification, even if the loop throws. A null value simply clears the
				// selection. Null entries, and objects that are not in this view, are skipped.
				try {
					_inSetSelectedSVNodes = true;
					_treeTableView.BeginUpdate();
					foreach (TreeTableViewNode node in _treeTableView.SelectedNodes)
						node.Selected = false;
					if (value != null) {
						foreach (ISVNode svNode in value) {
							if (svNode != null) {
								ObjectNode objectNode = _model.GetObjectNode(svNode.ObjectGuid);
								if (objectNode != null) {
									TreeTableViewNode viewNode = _treeTableView.GetViewNode(objectNode);
									if (viewNode != null) {
										// Each node is brought into view before it is selected, so
										// the new selection is visible.
										viewNode.EnsureVisible();
										viewNode.Selected = true;
									}
								}
							}
						}
					}
					// Focus moves to the first selected node, so keyboard navigation continues
					// from the new selection.
					if (_treeTableView.SelectedNodes.Count > 0)
						_treeTableView.SelectedNodes[0].Focus();
				} finally {
					_treeTableView.EndUpdate();
					_inSetSelectedSVNodes = false;
					// Goes through the view handler after the flag has been cleared. The handler
					// therefore passes the change on as exactly one SelectionChanged event.
					OnTreeTableViewSelectionChanged(this, EventArgs.Empty);
				}
			}	
		} // SelectedSVNodes

		/// <summary>
		/// Gets all SVNodes contained in the NavigatorControl
		/// </summary>
		public ISVNode[] AllSVNodes {
			// Walks the whole model tree from the sentinel, not only the expanded view nodes. The
			// result is in depth-first pre-order.
			get {
				LList<ISVNode> result = new LList<ISVNode>();
				CollectAllSVNodes(_model.Sentinel, result);
				return result.ToArray();
			}
		} // AllSVNodes

		/// <summary>
		/// Important helper for AllSVNodes
		/// </summary>
		void CollectAllSVNodes(ITreeTableNode node, IList<ISVNode> listToFill) {
			// For each child: if it is an ObjectNode, its SV node (when one is found) is added,
			// then the child's subtree is visited. Parents therefore precede their children, and
			// non-object nodes are still descended into.
			System.Diagnostics.Debug.Assert(node != null);
			System.Diagnostics.Debug.Assert(listToFill != null);
			for (int i = 0; i < node.ChildCount; i++) {
				ITreeTableNode child = node.GetChild(i);
				if (child is ObjectNode) {
					IProjectModelNode pmNode = _model.GetPMNode(((ObjectNode)child).ObjectGuid);
					ISVNode svNode = pmNode != null ? pmNode.SVNode : null;
					if (svNode != null)
						listToFill.Add(svNode);
				}
				CollectAllSVNodes(child, listToFill);
			}
		} // CollectAllSVNodes
		#endregion

		#region Methods
		/// <summary>
		/// Sets the apperance of the NavigatorControl.
		/// </summary>
		/// <param name="smallIcon">The small icon.</param>
		/// <param name="largeIcon">The large icon.</param>
		/// <param name="stCaption">The caption.</param>
		/// <param name="defaultDockingPosition">The default docking position.</param>
		/// <param name="possibleDockingPositions">The possible docking positions.</param>
		/// <param name="renderingCallback">The rendering callback.</param>
		/// <param name="renderingCallbackData">The rendering callback data.</param>
		public void SetAppearance(Icon smallIcon, Icon largeIcon, string stCaption, DockingPosition defaultDockingPosition, DockingPosition possibleDockingPositions,
			NavigatorRenderingCallback renderingCallback, object renderingCallbackData) {
			// Icons, caption and docking positions are only stored here and handed back by the
			// IView properties. The rendering callback is passed on to the model. The control's
			// Name follows the caption.
			_smallIcon = smallIcon;
			_largeIcon = largeIcon;
			_stCaption = stCaption;
			_defaultDockingPosition = defaultDockingPosition;
			_possibleDockingPositions = possibleDockingPositions;
			_model.SetRenderingCallback(renderingCallback, renderingCallbackData);
			this.Name = stCaption;
		} // SetAppearance

		/// <summary>
		/// Sets the content of the NavigatorControl to the given StructuredView and calls a NavigatorControlFilterCallback.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="structuredViewGuid">The StructuredView.</param>
		/// <param name="callback">The NavigatorControlFilterCallback.</param>
		/// <param name="callbackData">The data for the NavigatorControlFilterCallback.</param>
		/// <exception cref="InvalidProjectHandleException">Thrown if the project handle is invalid.</exception>
		/// <exception cref="StructuredViewNotFoundException">Thrown if the StructuredView could not be found.</exception>
		public void SetContent(int nProjectHandle, Guid structuredViewGuid, NavigatorControlFilterCallback callback, object callbackData) {
			// Detaches while the model still holds the old content. This way the undo handlers are
			// removed from the previous project's manager before the effective project handle
			// changes.
			DetachFromUndoMgr();
			// Per the documented contract, throws InvalidProjectHandleException or
			// StructuredViewNotFoundException. In that case the old undo subscription has already
			// been removed.
			_model.SetContent(nProjectHandle, structuredViewGuid, callback, callbackData);
			// Removing before adding keeps exactly one localization subscription, however often
			// SetContent is called.
			if(APEnvironment.LocalizationManagerOrNull != null) {
				APEnvironment.LocalizationManagerOrNull.LocalizationDone -= OnTranslationManagerTranslationDone;
				APEnvironment.LocalizationManagerOrNull.LocalizationDone += OnTranslationManagerTranslationDone;
			}
			// Undo subscriptions are paired with DetachFromUndoMgr in OnHandleDestroyed. Without a
			// handle, the attach is deferred by setting _needToAttachToUndoMgr, which
			// OnHandleCreated consumes.
			if (this.IsHandleCreated) {
				AttachToUndoMgr();
			} else {
				_needToAttachToUndoMgr = true;
			}
		} // SetContent

		/// <summary>
		/// A negative effective handle means there is no project, so nothing is attached. A project
		/// that no longer exists is skipped, and InvalidProjectHandleException is ignored.
		/// </summary>
		void AttachToUndoMgr() {
			int nEffectiveProjectHandle = _model.GetEffectiveProjectHandle();
			if (nEffectiveProjectHandle >= 0) {
				// attach to undo manager
				try {
					if (APEnvironment.ObjectMgr.ExistsProject(nEffectiveProjectHandle)) {
						IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(nEffectiveProjectHandle);
						Debug.Assert(undoManager != null);
						undoManager.ActionUndone += new UndoEventHandler(OnActionUndone);
						undoManager.ActionRedone += new UndoEventHandler(OnActionRedone);
					}
				} catch (InvalidProjectHandleException) { }
			}
		} // AttachToUndoMgr

		/// <summary>
		/// Removal with a fresh delegate instance works because delegate equality compares the
		/// target object and the method.
		/// </summary>
		void DetachFromUndoMgr() {
			int nEffectiveProjectHandle = _model.GetEffectiveProjectHandle();
			if (nEffectiveProjectHandle >= 0) {
				// dettach from undo manager
				try {
					if (APEnvironment.ObjectMgr.ExistsProject(nEffectiveProjectHandle)) {
						IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(nEffectiveProjectHandle);
						Debug.Assert(undoManager != null);
						undoManager.ActionUndone -= new UndoEventHandler(OnActionUndone);
						undoManager.ActionRedone -= new UndoEventHandler(OnActionRedone);
					}
				} catch (InvalidProjectHandleException) { }
			}
		} // DetachFromUndoMgr

		/// <summary>
		/// Gets the ProjectHandle of the project represented by the NavigatorControl.
		/// </summary>
		public int ProjectHandle {
			// Returns the effective handle, which can differ from _model.ProjectHandle. Code here
			// treats a negative _model.ProjectHandle specially: primary-project switches move the
			// undo subscriptions, and expansion persistence is enabled.
			get { return _model.GetEffectiveProjectHandle(); }
		} // ProjectHandle

		/// <summary>
		/// Gets the NavigatorControlFilterCallback.
		/// </summary>
		public NavigatorControlFilterCallback Callback {
			get { return _model.Callback; }
		} // Callback

		/// <summary>
		/// Gets/sets an add object filter callback.
		/// </summary>
		public NavigatorControlAddObjectFilterCallback AddObjectFilterCallback {
			get { return _model.AddObjectFilterCallback; }
			set { _model.AddObjectFilterCallback = value; }
		} // AddObjectFilterCallback

		/// <summary>
		/// Gets the data for the NavigatorControlFilterCallback.
		/// </summary>
		public object CallbackData {
			get { return _model == null ? null : _model.CallbackData; }
		} // CallbackData

		/// <summary>
		/// Gets the NavigatorRenderingCallback.
		/// </summary>
		public NavigatorRenderingCallback RenderingCallback {
			get { return _model.RenderingCallback; }
		} // RenderingCallback

		/// <summary>
		/// Gets the data for the NavigatorRenderingCallback.
		/// </summary>
		public object RenderingCallbackData {
			get { return _model.RenderingCallbackData; }
		} // RenderingCallbackData

		/// <summary>
		/// Gets or sets if the tools of the NavigatorControl must be shown.
		/// </summary>
		public bool ShowTools {
			// The tools are the options button panel in the top-right corner; hiding it removes
			// access to the options menu.
			get { return _optionsButton.Visible; }
			set { _optionsButton.Visible = value; }
		} // ShowTools

		/// <summary>
		/// Recreates and repopulates the TreeTableModel to synchronize it
		/// with the current StructuredView.
		/// </summary>
		public void Refill() {
			// Without a handle the refill is skipped. OnHandleCreated performs the first refill if
			// Refill never got past this check.
			if (!IsHandleCreated)
				return;
			// Set before refilling, so OnHandleCreated does not repeat a refill that has already
			// happened.
			_onceRefilled = true;
			_model.Refill();
		} // Refill

		/// <summary>
		/// Collapses all topl evel nodes.
		/// </summary>
		public void CollapseAll() {
			_treeTableView.CollapseAll();
		} // CollapseAll

		/// <summary>
		/// Collapses the given object node.
		/// </summary>
		/// <param name="objectGuid">Guid of the object.</param>
		public void Collapse(Guid objectGuid) {
			// Maps the object GUID to its model node and then to its view node. Nothing happens if
			// the object is not shown in this view.
			ObjectNode objectNode = _model.GetObjectNode(objectGuid);
			if (objectNode != null)
				_treeTableView.GetViewNode(objectNode).Collapse();
		} // Collapse

		/// <summary>
		/// Expands the given object node.
		/// </summary>
		/// <param name="objectGuid">Guid of the object.</param>
		public void Expand(Guid objectGuid) {
			ObjectNode objectNode = _model.GetObjectNode(objectGuid);
			if (objectNode != null) {
				TreeTableViewNode viewNode = _treeTableView.GetViewNode(objectNode);
				if (viewNode != null)
					viewNode.Expand();
			}
		} // Expand

		/// <summary>
		/// Check for a given object node if it is expanded.
		/// </summary>
		/// <param name="objectGuid">Guid of the object.</param>
		public bool Expanded(Guid objectGuid) {
			// Returns false both when the object is not in this view and when it has no view node,
			// for example because it is hidden under a collapsed parent.
			ObjectNode objectNode = _model.GetObjectNode(objectGuid);
			if (objectNode != null) {
				TreeTableViewNode viewNode = _treeTableView.GetViewNode(objectNode);
				if (viewNode != null)
					return viewNode.Expanded;
			}
			return false;
		} // Expanded

		/// <summary>
		/// Expands all top level nodes.
		/// </summary>
		public void ExpandAll() {
			_treeTableView.ExpandAll();
		} // ExpandAll

		/// <summary>
		/// Returns the number of top-level objects.
		/// </summary>
		public int TopLevelObjectCount {
			// Counts the view's root nodes, whatever kind of model node they represent.
			get { return _treeTableView.Nodes.Count; }
		} // TopLevelObjectCount
		#endregion

		#region INavigatorControl Members
		/// <summary>
		/// The model owns the node data, sorting, check state, clipboard and drag-drop logic. Most
		/// properties of this control forward to it.
		/// </summary>
		private TreeTableModel _model;
		private Icon _smallIcon;
		private Icon _largeIcon;
		#endregion

		#region IView Members
		/// <summary>
		/// Re-entrancy guards. While a restore runs, the expand and select events it triggers must
		/// not store the half-restored state over the saved one.
		/// </summary>
		bool _bInRestoreExpandedObjects;
		bool _bInRestoreSelectedObjects;

		/// <summary>
		/// The drop target hovered during a drag, and the UTC tick at which hovering on it began.
		/// OnTimerTick performs the action on it after half a second.
		/// </summary>
		private TreeTableViewNode _delayedPerformActionNode;
		private long _nDelayedPerformActionTick;
		/// <summary>
		/// The last observed scroll-bar visibility. OnTimerTick compares against it and moves the
		/// options button only when visibility changes.
		/// </summary>
		private bool _bVerticalScrollBarVisible;

		/// <summary>
		/// Maps the six standard edit-command GUIDs to the matching Can* property. Any other
		/// command reports false.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid) {
			if (commandGuid == GUID_EDITUNDO)
				return CanUndo;
			if (commandGuid == GUID_EDITREDO)
				return CanRedo;
			if (commandGuid == GUID_EDITCUT)
				return CanCut;
			if (commandGuid == GUID_EDITCOPY)
				return CanCopy;
			if (commandGuid == GUID_EDITPASTE)
				return CanPaste;
			if (commandGuid == GUID_EDITDELETE)
				return CanDelete;
			return false;
		} // CanExecuteStandardCommand

		/// <summary>
		/// Gets the control representing this view.
		/// </summary>
		public Control Control {
			get { return this; }
		} // Control

		/// <summary>
		/// Gets the panes of this view.
		/// </summary>
		public Control[] Panes {
			get { return new Control[] { _treeTableView }; }
		} // Panes

		/// <summary>
		/// Gets the large icon.
		/// </summary>
		public Icon LargeIcon {
			get { return _largeIcon; }
		} // LargeIcon

		/// <summary>
		/// Gets the caption.
		/// </summary>
		public string Caption {
			get { return _stCaption; }
		} // Caption

		/// <summary>
		/// Gets the description, which equals the caption.
		/// </summary>
		public string Description {
			get { return Caption; }
		} // Description

		/// <summary>
		/// Gets the default docking position.
		/// </summary>
		public DockingPosition DefaultDockingPosition {
			get { return _defaultDockingPosition; }
		} // DefaultDockingPosition

		/// <summary>
		/// Uses the same GUID mapping as CanExecuteStandardCommand. Unknown command GUIDs are
		/// ignored without error.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid) {
			if (commandGuid == GUID_EDITUNDO)
				Undo();
			else if (commandGuid == GUID_EDITREDO)
				Redo();
			else if (commandGuid == GUID_EDITCUT)
				Cut();
			else if (commandGuid == GUID_EDITCOPY)
				Copy();
			else if (commandGuid == GUID_EDITPASTE)
				Paste();
			else if (commandGuid == GUID_EDITDELETE)
				Delete();
		} // ExecuteStandardCommand

		/// <summary>
		/// Gets the small icon.
		/// </summary>
		public Icon SmallIcon {
			get { return _smallIcon; }
		} // SmallIcon

		/// <summary>
		/// Gets the possible docking positions.
		/// </summary>
		public DockingPosition PossibleDockingPositions {
			get { return _possibleDockingPositions; }
		} // PossibleDockingPositions

		/// <summary>
		/// Updates the nodes of the given objects.
		/// </summary>
		/// <param name="objectGuids">Guids of the objects.</param>
		public void UpdateNodes(Guid[] objectGuids) {
			_model.UpdateNodes(objectGuids);
		} // UpdateNodes

		/// <summary>
		/// Gets or sets if the nodes can be checked.
		/// </summary>
		public bool CheckableNodes {
			get { return _model.CheckableNodes; }
			set { _model.CheckableNodes = value; }
		} // CheckableNodes

		/// <summary>
		/// Gets or sets the checked SVNodes.
		/// </summary>
		public ISVNode[] CheckedSVNodes {
			// Walks the whole model tree and collects the SV nodes of checked ObjectNodes.
			get {
				LList<ISVNode> result = new LList<ISVNode>();
				CollectCheckedSVNodes(_model.Sentinel, result);
				return result.ToArray();
			}
			set {
				// Reads the current checked set once, unchecks those nodes non-recursively, then
				// checks the given ones. A null value just clears all checks. CheckChanged is
				// raised exactly once, inside the update bracket.
				try {
					_treeTableView.BeginUpdate();
					foreach (ISVNode svNode in CheckedSVNodes) {
						ObjectNode objectNode = _model.GetObjectNode(svNode.ObjectGuid);
						if (objectNode != null)
							objectNode.SetCheckedNonRecursive(false);
					}
					if (value != null) {
						foreach (ISVNode svNode in value) {
							if (svNode != null) {
								ObjectNode objectNode = _model.GetObjectNode(svNode.ObjectGuid);
								if (objectNode != null)
									objectNode.SetCheckedNonRecursive(true);
							}
						}
					}
					OnCheckChanged(EventArgs.Empty);
				} finally {
					_treeTableView.EndUpdate();
				}
			}
		} // CheckedSVNodes

		/// <summary>
		/// Same walk as CollectAllSVNodes, filtered on Checked. Children of unchecked nodes are
		/// still visited, so a checked grandchild under an unchecked parent is found.
		/// </summary>
		void CollectCheckedSVNodes(ITreeTableNode node, IList<ISVNode> list) {
			Debug.Assert(node != null);
			Debug.Assert(list != null);
			for (int i = 0; i < node.ChildCount; i++) {
				ITreeTableNode child = node.GetChild(i);
				if (child is ObjectNode && ((ObjectNode)child).Checked) {
					Guid objectGuid = ((ObjectNode)child).ObjectGuid;
					IProjectModelNode pmNode = _model.GetPMNode(objectGuid);
					ISVNode svNode = pmNode != null ? pmNode.SVNode : null;
					if (svNode != null)
						list.Add(svNode);
				}
				CollectCheckedSVNodes(child, list);
			}
		} // CollectCheckedSVNodes

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// components owns the timer, so disposing it also stops further ticks.
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		} // Dispose

		/// <summary>
		/// The tree view is the only pane, so focus given to the user control is passed straight on
		/// to it.
		/// </summary>
		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus(e);
			_treeTableView.Focus();
		} // OnGotFocus

		/// <summary>
		/// Each subscription made here is undone in OnHandleDestroyed, so handle re-creation does
		/// not duplicate handlers. The first refill happens here if Refill was skipped earlier for
		/// lack of a handle.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			_model.AttachToEvents();
			if (APEnvironment.Engine.Frame is IFrame8)
				((IFrame8)APEnvironment.Engine.Frame).ActiveViewChanged += new EventHandler(OnFrameActiveViewChanged);
			if (!_onceRefilled)
				Refill();
			if (_needToAttachToUndoMgr) {
				_needToAttachToUndoMgr = false;
				AttachToUndoMgr();
			}
			// The options button can only be placed once the handle exists, because placement
			// hit-tests the scroll bar through a window message.
			PlaceOptionsButton();
		} // OnHandleCreated

		/// <summary>
		/// Besides removing the subscriptions, the model is detached and cleared.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e) {
			base.OnHandleDestroyed(e);
			APEnvironment.Engine.Projects.PrimaryProjectSwitched -= new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			DetachFromUndoMgr();
			_model.DetachFromEvents();
			_model.Clear();
			if (APEnvironment.Engine.Frame is IFrame8)
				((IFrame8)APEnvironment.Engine.Frame).ActiveViewChanged -= new EventHandler(OnFrameActiveViewChanged);
		} // OnHandleDestroyed
			
		/// <summary>
		/// Set once the method "Refill" has been called.
		/// </summary>
		bool _onceRefilled;
		bool _needToAttachToUndoMgr;

		#region Helper for *SelectionChanged*, *InSetSelected*
		bool _inSetSelectedSVNodes;

		/// <summary>
		/// Raises the SelectionChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnSelectionChanged(EventArgs e) {
			// Raised once per selection change. Per-node changes made inside the SelectedSVNodes
			// setter are suppressed.
			if (SelectionChanged != null)
				SelectionChanged(this, e);
		} // OnSelectionChanged
		#endregion

		/// <summary>
		/// Raises the PerformAction event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnPerformAction(EventArgs e) {
			// With exactly one selected node whose object is a folder, the action toggles its
			// expansion and PerformAction is not raised. Multiple selections or non-folder nodes
			// raise the event.
			if (_treeTableView.SelectedNodes.Count == 1) {
				ObjectNode node = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as ObjectNode;
				if ((node != null) && (typeof(IFolderObject).IsAssignableFrom(node.ObjectType))) {
					// toggle folder
					_treeTableView.SelectedNodes[0].Toggle();
					return;
				}
			}

			if (PerformAction != null)
				PerformAction(this, e);
		} // OnPerformAction

		/// <summary>
		/// Raises the PopupContextMenu event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnPopupContextMenu(EventArgs e) {
			if (PopupContextMenu != null)
				PopupContextMenu(this, e);
		} // OnPopupContextMenu
		#endregion

		/// <summary>
		/// Raises the FocusEnter event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnFocusEnter(EventArgs e) {
			if (FocusEnter != null)
				FocusEnter(this, e);
		} // OnFocusEnter

		/// <summary>
		/// Raises the FocusLeave event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnFocusLeave(EventArgs e) {
			if (FocusLeave != null)
				FocusLeave(this, e);
		} // OnFocusLeave

		/// <summary>
		/// Raises the CheckChange event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnCheckChanged(EventArgs e) {
			if (CheckChanged != null)
				CheckChanged(this, e);
		} // OnCheckChanged

		#region IView Members
		#region Undo/Redo
		/// <summary>
		/// False for a negative effective handle and for any exception while fetching the undo
		/// manager.
		/// </summary>
		bool CanUndo {
			get {
				try {
					int nEffectiveProjectHandle = _model.GetEffectiveProjectHandle();
					if (nEffectiveProjectHandle >= 0) {
						IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(nEffectiveProjectHandle);
						Debug.Assert(undoManager != null);
						return undoManager.CanUndo;
					} else
						return false;
				} catch {
					return false;
				}
			}
		} // CanUndo

		/// <summary>
		/// Undo and Redo may return an object GUID. In that case the object is selected in
		/// whichever navigator shows it, this one or another. All exceptions are swallowed.
		/// </summary>
		void Undo() {
			try {
				int nEffectiveProjectHandle = _model.GetEffectiveProjectHandle();
				IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(nEffectiveProjectHandle);
				Debug.Assert(undoManager != null);
				if (undoManager.CanUndo) {
					object result = undoManager.Undo();
					if (result is Guid)
						SelectInAnyNavigatorControl(this, nEffectiveProjectHandle, (Guid) result);
				}
			} catch { }
		} // Undo

		bool CanRedo {
			get {
				try {
					int nEffectiveProjectHandle = _model.GetEffectiveProjectHandle();
					if (nEffectiveProjectHandle >= 0) {
						IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(nEffectiveProjectHandle);
						Debug.Assert(undoManager != null);
						return undoManager.CanRedo;
					} else
						return false;
				} catch {
					return false;
				}
			}
		} // CanRedo

		void Redo() {
			try {
				int nEffectiveProjectHandle = _model.GetEffectiveProjectHandle();
				IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(nEffectiveProjectHandle);
				Debug.Assert(undoManager != null);
				if (undoManager.CanRedo) {
					object result = undoManager.Redo();
					if (result is Guid)
						SelectInAnyNavigatorControl(this, nEffectiveProjectHandle, (Guid) result);
				}
			} catch { }
		} // Redo

		/// <summary>
		/// Scans every view of every registered view factory for a NavigatorControl on the same
		/// project that contains the object. The first match gets the selection and has its view
		/// opened and focused, then the search stops. For Guid.Empty, only the calling control is
		/// opened and focused. With no match, nothing happens.
		/// </summary>
		static void SelectInAnyNavigatorControl(NavigatorControl callingControl, int nProjectHandle, Guid objectGuid) {
			// NavigatorControls may be inside any view.
			Guid[] viewFactories = APEnvironment.Engine.Frame.ViewFactoryManager.ViewFactories;
			Debug.Assert(viewFactories != null);
			foreach (Guid factoryGuid in viewFactories) {
				IView[] views = APEnvironment.Engine.Frame.GetViews(factoryGuid);
				Debug.Assert(views != null);
				foreach (IView view in views) {
					if ((view is NavigatorControl) && ((NavigatorControl) view)._model.GetEffectiveProjectHandle() == nProjectHandle) {
						if (objectGuid != Guid.Empty && ((NavigatorControl) view)._model.GetObjectNode(objectGuid) != null) {
							IProjectModelNode pmNode = ((NavigatorControl)view)._model.GetPMNode(objectGuid);
							ISVNode svNode = pmNode != null ? pmNode.SVNode : null;
							if (svNode != null) {
								((NavigatorControl) view).SelectedSVNodes = new ISVNode[] { svNode };
								APEnvironment.Engine.Frame.OpenView(factoryGuid, null);
								view.Control.Focus();
								return;
							}
						} else if (objectGuid == Guid.Empty && callingControl == view) {
							APEnvironment.Engine.Frame.OpenView(factoryGuid, null);
							view.Control.Focus();
							return;
						}
					}
				}
			}
		} // SelectInAnyNavigatorControl
		#endregion

		#region Cut/Copy/Paste/Delete
		/// <summary>
		/// Requires both a copyable and a deletable selection. Both reduce to AnyObjectSelected.
		/// </summary>
		bool CanCut {
			get { return CanCopy && CanDelete; }
		} // CanCut

		/// <summary>
		/// Runs Copy and then Delete. Both catch and report their own exceptions, so Delete runs
		/// however Copy ended.
		/// </summary>
		void Cut() {
			try {
				Copy();
				Delete();
			} catch (SilentOperationCancelledException) {
			} catch (Exception exc) {
				APEnvironment.Engine.MessageService.Error(exc.Message);
			}
		} // Cut

		bool CanCopy {
			get { return AnyObjectSelected; }
		} // CanCopy

		/// <summary>
		/// Only the selected ObjectNodes are passed to the model; other selected node kinds are
		/// dropped. SilentOperationCancelledException is ignored, and other errors are shown.
		/// </summary>
		void Copy() {
			try {
				Cursor = Cursors.WaitCursor;
				_model.Copy(GetSelectedObjectNodes());
			} catch (SilentOperationCancelledException) {
			} catch (Exception exc) {
				APEnvironment.Engine.MessageService.Error(exc.Message);
			} finally {
				Cursor = Cursors.Default;
			}
		} // Copy

		bool CanPaste {
			get { return _model.CanPaste; }
		} // CanPaste

		/// <summary>
		/// The paste target is the focused node if it is an ObjectNode, otherwise null. The model
		/// decides what null means. A beep signals that nothing was pasted.
		/// </summary>
		void Paste() {
			try {
				Cursor = Cursors.WaitCursor;
				ObjectNode nodeToPasteInto = null;
				if (_treeTableView.FocusedNode != null)
					nodeToPasteInto = _treeTableView.GetModelNode(_treeTableView.FocusedNode) as ObjectNode;
				bool bObjectsWerePasted;
				_model.Paste(nodeToPasteInto, out bObjectsWerePasted);
				if (!bObjectsWerePasted)
					User32.MessageBeep(0u);
			} catch (SilentOperationCancelledException) {
			} catch (Exception exc) {
				APEnvironment.Engine.MessageService.Error(exc.Message);
			} finally {
				Cursor = Cursors.Default;
			}
		} // Paste

		bool CanDelete {
			get { return AnyObjectSelected; }
		} // CanDelete

		/// <summary>
		/// True as soon as one selected view node maps to an ObjectNode. A selection of only
		/// non-object nodes gives false.
		/// </summary>
		bool AnyObjectSelected {
			get {
				foreach (TreeTableViewNode node in _treeTableView.SelectedNodes) {
					if (_treeTableView.GetModelNode(node) is ObjectNode)
						return true;
				}
				return false;
			}
		} // AnyObjectSelected

		/// <summary>
		/// Walks backwards so RemoveAt does not shift entries that have not been visited yet. For
		/// an object of unknown type, No drops just that object. Any answer other than Yes or No
		/// (Cancel) aborts the whole delete, and the finally block still restores the view and
		/// cursor.
		/// </summary>
		void Delete() {
			Exception exceptionToReport = null;
			try {
				Cursor = Cursors.WaitCursor;
				_treeTableView.BeginUpdate();
				LList<ObjectNode> selectedObjectNodes = new LList<ObjectNode>(GetSelectedObjectNodes());
				for (int i = selectedObjectNodes.Count - 1; i >= 0; i--) {
					ObjectNode objectNode = selectedObjectNodes[i];
					if (typeof(IUnknownObject).IsAssignableFrom(objectNode.ObjectType)) {
						string stPrompt = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PromptDeleteUnknownObject"), objectNode.OrgName);
						PromptResult rc = APEnvironment.Engine.MessageService.Prompt(stPrompt, PromptChoice.YesNoCancel, PromptResult.No);
						if (rc == PromptResult.No)
							selectedObjectNodes.RemoveAt(i);
						else if (rc != PromptResult.Yes)
							return;
					}
				}
				_model.Delete(selectedObjectNodes.ToArray());
			} catch (SilentOperationCancelledException) {
			} catch (PELTELOR.ElreVia.UserManagement.PermissionNotGrantedException2 ex) {
				if (!ex.AlreadyReported)
					exceptionToReport = ex;
			} catch (Exception exc) {
				exceptionToReport = exc;
			} finally {
				_treeTableView.EndUpdate();
				Cursor = Cursors.Default;
			}
			// The error is reported only after the finally block, so the view's update bracket is
			// closed and the cursor reset before the message appears.
			if (exceptionToReport != null)
				APEnvironment.Engine.MessageService.Error(exceptionToReport.Message);
		} // Delete
		#endregion

		/// <summary>
		/// cInitial is the typed letter, or '\0' when Find is opened from the menu. The dialog's
		/// position is restored and stored under a fixed GUID, stored whether or not OK was
		/// pressed. On OK the found object is selected and focused, and its action is performed.
		/// </summary>
		void FindObject(char cInitial) {
			FindObjectDialog dialog = new FindObjectDialog();
			dialog.Initialize(_model, cInitial);
			Guid guidPosition = new Guid("{47152275-31EC-490A-892B-5FF9A47AD987}");
			DialogHelper.RestoreStateWithPosition(dialog, guidPosition);
			if (dialog.ShowDialog(this) == DialogResult.OK) {
				ObjectNode node = dialog.SelectedObjectNode;
				IProjectModelNode pmNode = node != null ? _model.GetPMNode(node.ObjectGuid) : null;
				ISVNode svNode = pmNode != null ? pmNode.SVNode : null;
				if (svNode != null) {
					this.SelectedSVNodes = new ISVNode[] {svNode};
					_treeTableView.Focus();
					_treeTableView.Select();
					try {
						OnPerformAction(EventArgs.Empty);
					} catch (SilentOperationCancelledException) {
					} catch (Exception exc) {
						APEnvironment.Engine.MessageService.Error(exc.Message);
					}
				}
			}
			DialogHelper.StoreState(dialog, guidPosition);
		} // FindObject

        /// <summary>
        /// Selected view nodes that do not map to an ObjectNode are left out, so the array can be
        /// shorter than the selection.
        /// </summary>
        ObjectNode[] GetSelectedObjectNodes() {
			LList<ObjectNode> selectedObjectNodes = new LList<ObjectNode>(_treeTableView.SelectedNodes.Count);
			foreach (TreeTableViewNode node in _treeTableView.SelectedNodes) {
				ObjectNode objectNode = _treeTableView.GetModelNode(node) as ObjectNode;
				if (objectNode != null)
					selectedObjectNodes.Add(objectNode);
			}
			return selectedObjectNodes.ToArray();
		} // GetSelectedObjectNodes

		/// <summary>
		/// When selecting, each node is expanded before its children are visited, so their view
		/// nodes exist. The recursion stops at any model node that has no view node.
		/// </summary>
		void SelectRecursively(ITreeTableNode modelNode, bool bSelect) {
			TreeTableViewNode viewNode = _treeTableView.GetViewNode(modelNode);
			if (viewNode == null)
				return;
			if (bSelect)
				viewNode.Expand();
			viewNode.Selected = bSelect;
			for (int i = 0; i < modelNode.ChildCount; i++)
				SelectRecursively(modelNode.GetChild(i), bSelect);
		} // SelectRecursively

		/// <summary>
		/// Event handler raised if something has been selected inside the NavigatorControl.
		/// </summary>
		public event EventHandler SelectionChanged;
		/// <summary>
		/// Event handler raised if 'Enter' has been pressed inside the NavigatorControl.
		/// </summary>
		public event EventHandler PerformAction;
		/// <summary>
		/// Event handler raised if the context menu of the NavigatorControl get activated.
		/// </summary>
		public event EventHandler PopupContextMenu;
		/// <summary>
		/// Event handler raised if the NavigatorControl gets the focus.
		/// </summary>
		public event EventHandler FocusEnter;
		/// <summary>
		/// Event handler raised if the NavigatorControl lost the focus.
		/// </summary>
		public event EventHandler FocusLeave;
		/// <summary>
		/// Event handler raised if in CheckableNodes mode has been checked/unchecked one or more items.
		/// </summary>
		public event EventHandler CheckChanged;
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NavigatorControl));
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._timer = new System.Windows.Forms.Timer(this.components);
			this._optionsButton = new System.Windows.Forms.Panel();
			this._menuBar = new TD.SandBar.MenuBar();
			this.SuspendLayout();
			// 
			// _treeTableView
			// 
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.DoNotShrinkColumnsAutomatically = true;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = true;
			this._treeTableView.ShowRootLines = false;
			this._treeTableView.AfterCollapse += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler(this.OnTreeTableViewAfterCollapse);
			this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
			this._treeTableView.Scroll += new System.EventHandler(this.OnTreeTableViewScroll);
			this._treeTableView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseMove);
			this._treeTableView.MouseLeave += new System.EventHandler(this.OnTreeTableViewMouseLeave);
			this._treeTableView.DoubleClick += new System.EventHandler(this.OnTreeTableViewDoubleClick);
			this._treeTableView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseDown);
			this._treeTableView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseUp);
			this._treeTableView.Enter += new System.EventHandler(this.OnTreeTableViewEnter);
			this._treeTableView.Leave += new System.EventHandler(this.OnTreeTableViewLeave);
			this._treeTableView.BeforeEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this.OnTreeTableViewBeforeEdit);
			this._treeTableView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTreeTableViewKeyDown);
			this._treeTableView.AfterExpand += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler(this.OnTreeTableViewAfterExpand);
			// 
			// _timer
			// 
			this._timer.Enabled = true;
			this._timer.Interval = 500;
			this._timer.Tick += new System.EventHandler(this.OnTimerTick);
			// 
			// _optionsButton
			// 
			resources.ApplyResources(this._optionsButton, "_optionsButton");
			this._optionsButton.Name = "_optionsButton";
			this._optionsButton.MouseLeave += new System.EventHandler(this._optionsButton_MouseLeave);
			this._optionsButton.Paint += new System.Windows.Forms.PaintEventHandler(this._optionsButton_Paint);
			this._optionsButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this._optionsButton_MouseDown);
			this._optionsButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this._optionsButton_MouseUp);
			this._optionsButton.MouseEnter += new System.EventHandler(this._optionsButton_MouseEnter);
			// 
			// _menuBar
			// 
			this._menuBar.Guid = new System.Guid("34cc6f8f-c31f-4ea1-8b56-e2d137495e87");
			resources.ApplyResources(this._menuBar, "_menuBar");
			this._menuBar.Name = "_menuBar";
			this._menuBar.OwnerForm = null;
			// 
			// this
			// 
			this.Controls.Add(this._menuBar);
			this.Controls.Add(this._optionsButton);
			this.Controls.Add(this._treeTableView);
			resources.ApplyResources(this, "$this");
			this.Name = "NavigatorControl";
			this.Enter += new System.EventHandler(this.OnFocusEnter);
			this.ResumeLayout(false);

		}
		#endregion

		#region Implementation
		/// <summary>
		/// While _bInDragDrop is set, the view's update bracket is left to the drag handlers and
		/// the timer. Only the cursor changes here.
		/// </summary>
		private void OnBeginLengthyOperation(object sender, EventArgs e) {
			Cursor = Cursors.WaitCursor;
			if (!_bInDragDrop)
				_treeTableView.BeginUpdate();
		} // OnBeginLengthyOperation

		private void OnEndLengthyOperation(object sender, EventArgs e) {
			if (!_bInDragDrop)
				_treeTableView.EndUpdate();
			Cursor = Cursors.Default;
		} // OnEndLengthyOperation

		/// <summary>
		/// Double-click routes to the same action path as Enter and the menu entry.
		/// SilentOperationCancelledException is ignored, and other errors are shown.
		/// </summary>
		private void OnTreeTableViewDoubleClick(object sender, EventArgs e) {
			try {
				OnPerformAction(EventArgs.Empty);
			} catch (SilentOperationCancelledException) {
			} catch (Exception exc) {
				APEnvironment.Engine.MessageService.Error(exc.Message);
			}
		} // OnTreeTableViewDoubleClick

		/// <summary>
		/// Enter performs the action. Letters A–Z (key codes 65–90) open Find with that letter
		/// preset; pressing M passes 'M'. Only a plain Alt modifier is excluded, so Ctrl+M or
		/// Alt+Shift+M still opens Find.
		/// </summary>
		private void OnTreeTableViewKeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Return) {
				try {
					OnPerformAction(EventArgs.Empty);
				} catch (SilentOperationCancelledException) {
				} catch (Exception exc) {
					APEnvironment.Engine.MessageService.Error(exc.Message);
				}
			} else if (e.Modifiers != Keys.Alt && e.KeyValue >= 65 && e.KeyValue <= 90)
				FindObject((char)e.KeyValue);
		} // OnTreeTableViewKeyDown

		/// <summary>
		/// Per-node changes made inside the SelectedSVNodes setter are dropped here. The setter
		/// raises one combined notification itself.
		/// </summary>
		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e) {
			if (_inSetSelectedSVNodes)
				return;
			OnSelectionChanged(EventArgs.Empty);
		} // OnTreeTableViewSelectionChanged

		/// <summary>
		/// SetHoveredNode reports whether the hovered node changed. The view is repainted only
		/// then, not on every mouse move.
		/// </summary>
		private void OnTreeTableViewMouseMove(object sender, MouseEventArgs e) {
			TreeTableViewNode viewNode = _treeTableView.GetNodeAt(e.X, e.Y);
			ITreeTableNode modelNode = _treeTableView.GetModelNode(viewNode);
			bool hoveredNodeChanged = _model.SetHoveredNode(modelNode);
			if (hoveredNodeChanged)
				_treeTableView.Refresh();
		} // OnTreeTableViewMouseMove

		/// <summary>
		/// Leaving the view clears the hover highlight and repaints only if a node had been
		/// hovered.
		/// </summary>
		private void OnTreeTableViewMouseLeave(object sender, EventArgs e) {
			bool hoveredNodeChanged = _model.SetHoveredNode(null);
			if (hoveredNodeChanged)
				_treeTableView.Refresh();
		} // OnTreeTableViewMouseLeave

		private void OnTreeTableViewEnter(object sender, EventArgs e) {
			OnFocusEnter(EventArgs.Empty);
		} // OnTreeTableViewEnter

		private void OnTreeTableViewLeave(object sender, EventArgs e) {
			OnFocusLeave(EventArgs.Empty);
		} // OnTreeTableViewLeave

		/// <summary>
		/// The four sort handlers set the sort flag on the model and then resort. A null model
		/// skips the resort.
		/// </summary>
		private void OnSortByName(object sender, System.EventArgs e) {
			SortByType = false;
			if (_model != null)
				_model.Sort();
		} // OnSortByName

		private void OnSortByType(object sender, System.EventArgs e) {
			SortByType = true;
			if (_model != null)
				_model.Sort();
		} // OnSortByType

		private void OnSortAscending(object sender, System.EventArgs e) {
			SortAscending = true;
			if (_model != null)
				_model.Sort();
		} // OnSortAscending

		private void OnSortDescending(object sender, System.EventArgs e) {
			SortAscending = false;
			if (_model != null)
				_model.Sort();
		} // OnSortDescending

		/// <summary>
		/// Menu-item handler. The (sender, e) signature sets it apart from the protected
		/// OnPerformAction(EventArgs), which it calls.
		/// </summary>
		private void OnPerformAction(object sender, System.EventArgs e) {
			try {
				OnPerformAction(EventArgs.Empty);
			} catch (SilentOperationCancelledException) {
			} catch (Exception exc) {
				APEnvironment.Engine.MessageService.Error(exc.Message);
			}
		} // OnPerformAction

		/// <summary>
		/// Toggles a shared option. OnFrameActiveViewChanged reads it in every navigator, and the
		/// options menu shows it checked.
		/// </summary>
		private void OnTrackActiveEditor(object sender, System.EventArgs e) {
			OptionsHelper.TrackActiveEditor = !OptionsHelper.TrackActiveEditor;
		} // OnTrackActiveEditor

		private void OnFindObject(object sender, System.EventArgs e) {
			FindObject('\0');
		} // OnFindObject

		private void OnFocusEnter(object sender, System.EventArgs e) {
			_treeTableView.Focus();
		} // OnFocusEnter

		/// <summary>
		/// Undo and redo notifications are handled identically.
		/// </summary>
		private void OnActionUndone(object sender, UndoEventArgs e) {
			SelectUndoRedoTarget(sender, e);
		} // OnActionUndone

		private void OnActionRedone(object sender, UndoEventArgs e) {
			SelectUndoRedoTarget(sender, e);
		} // OnActionRedone

		/// <summary>
		/// Reacts only to events from the undo manager of this control's own project, and only when
		/// the result is a GUID. The object is selected and the view focused if that object has a
		/// view node here. All exceptions are swallowed.
		/// </summary>
		private void SelectUndoRedoTarget(object sender, UndoEventArgs e) {
			try {
				int nEffectiveProjectHandle = _model.GetEffectiveProjectHandle();
				if (APEnvironment.ObjectMgr.GetUndoManager(nEffectiveProjectHandle) == sender && e.Result != null && e.Result is Guid) {
					Guid objectGuid = (Guid)e.Result;
					ObjectNode objectNode = _model.GetObjectNode(objectGuid);
					TreeTableViewNode viewNode = _treeTableView.GetViewNode(objectNode);
					if (viewNode != null) {
						IProjectModelNode pmNode = _model.GetPMNode(objectGuid);
						ISVNode svNode = pmNode != null ? pmNode.SVNode : null;
						if (svNode != null) {
							SelectedSVNodes = new ISVNode[] {svNode};
                            _treeTableView.Focus();
						}
					}
				}
			} catch { }
		} // SelectUndoRedoTarget

		/// <summary>
		/// Only for a model with a negative ProjectHandle: the undo subscriptions move from the old
		/// primary project's manager to the new one's. Errors while unsubscribing from the old
		/// project are ignored; errors while subscribing to the new one propagate.
		/// </summary>
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject) {
			if (_model.ProjectHandle < 0) {
				// from file
				if (oldProject != null && APEnvironment.ObjectMgr.ExistsProject(oldProject.Handle)) {
					try {
						IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(oldProject.Handle);
						Debug.Assert(undoManager != null);
						undoManager.ActionUndone -= new UndoEventHandler(OnActionUndone);
						undoManager.ActionRedone -= new UndoEventHandler(OnActionRedone);
					} catch { }
				}
				if (newProject != null) {
					IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(newProject.Handle);
					Debug.Assert(undoManager != null);
					undoManager.ActionUndone += new UndoEventHandler(OnActionUndone);
					undoManager.ActionRedone += new UndoEventHandler(OnActionRedone);
				}
			}
		} // OnPrimaryProjectSwitched

		/// <summary>
		/// Selects the object of the front editor when tracking is on, the model's ProjectHandle is
		/// -1 and the editor belongs to the same effective project. _trackedObjectGuid is updated
		/// before the presence check. An object missing from this navigator is therefore not looked
		/// up again until a different editor comes to the front.
		/// </summary>
		private void OnFrameActiveViewChanged(object sender, EventArgs e) {
			if (!OptionsHelper.TrackActiveEditor)
				return;
			// from file
			if (_model.ProjectHandle == -1) {
				// from GUI?
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorView == null || editorView.Editor == null)
					return;
				// same project?
				if (editorView.Editor.ProjectHandle != _model.GetEffectiveProjectHandle()) {
					return;
				}
				// changed?
				if (_trackedObjectGuid == editorView.Editor.ObjectGuid)
					return;
				_trackedObjectGuid = editorView.Editor.ObjectGuid;
				// in navigator?
				if (_model.GetObjectNode(editorView.Editor.ObjectGuid) == null) 
					return;
				IProjectModelNode pmNode = _model.GetPMNode(editorView.Editor.ObjectGuid);
				if (pmNode == null) 
					return;
				// select in navigator
				SelectedSVNodes = new ISVNode[] {pmNode.SVNode};
			}
		} // OnFrameActiveViewChanged

		Guid _trackedObjectGuid;

		/// <summary>
		/// State keys: TEMP saves state around a sort, PERSISTENT routes to ProjectOptionsHelper
		/// and DND saves state for undoing a failed drag.
		/// </summary>
		static readonly Guid STATEGUID_TEMP = new Guid("{63EC7FBA-C62C-45fa-9FC9-ABD9C547A510}");
		static readonly Guid STATEGUID_PERSISTENT = new Guid("{7FC814B3-E508-48a1-9314-379229D83017}");
		static readonly Guid STATEGUID_DND = new Guid("{29366A12-7A9D-430c-990E-130262A5E7FC}");
		/// <summary>
		/// Command GUIDs matched in CanExecuteStandardCommand and ExecuteStandardCommand.
		/// </summary>
		private static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		private static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		internal static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		internal static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		internal static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		private static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		private static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

		/// <summary>
		/// Win32 non-client hit-test message and its vertical-scroll-bar result, used by
		/// IsVerticalScrollBarVisible.
		/// </summary>
		private const int WM_NCHITTEST = 0x84;
		private const int HTVSCROLL = 7;

		/// <summary>
		/// After every refill, the persisted expansion (if any) is reapplied.
		/// </summary>
		private void OnAfterRefill(object sender, EventArgs e) {
			RestoreExpandedObjects(STATEGUID_PERSISTENT);
		} // OnAfterRefill

		/// <summary>
		/// Reads the saved list from ProjectOptionsHelper for PERSISTENT (only with a persistence
		/// GUID and a negative model ProjectHandle), otherwise from _expansionStates. 'equal' ends
		/// up true when the saved and current lists differ. Saved [A,B] against current [A] differs
		/// in count, so the saved state is reapplied; identical lists leave the tree untouched. The
		/// comparison is element by element in the post-order produced by CollectExpandedObjects.
		/// </summary>
		private void RestoreExpandedObjects(Guid stateGuid) {
			try {
				_bInRestoreExpandedObjects = true;
				// always expand root level
				if (_model.TopLevelNode != null) {
					TreeTableViewNode topLevelObjectsNode = _treeTableView.GetViewNode(_model.TopLevelNode);
					if (topLevelObjectsNode != null)
						topLevelObjectsNode.Expand();
				}
				Guid[] expandedBefore = null;
				if (stateGuid == STATEGUID_PERSISTENT) {
					if (_persistenceGuid != Guid.Empty && _model.ProjectHandle < 0) {
						// from file
						expandedBefore = ProjectOptionsHelper.GetExpandedObjects(_persistenceGuid);
					}
				} else
					_expansionStates.TryGetValue(stateGuid, out expandedBefore);
				LList<Guid> expandedNow = new LList<Guid>();
				CollectExpandedObjects(_treeTableView.Nodes, expandedNow);
				bool equal = false;
				if (expandedBefore != null) {
					if (expandedNow.Count != expandedBefore.Length)
						equal = true;
					else {
						for (int i = 0; i < expandedNow.Count; i++) {
							if (expandedNow[i] != expandedBefore[i]) {
								equal = true;
								break;
							}
						}
					}
				}
				if (equal) {
					// first collapse all (needed if project is changed since top level objects can have same guid!)
					if (_model.TopLevelNode != null) {
						for (int i = 0; i < _model.TopLevelNode.ChildCount; i++) {
							TreeTableViewNode node = _treeTableView.GetViewNode(_model.TopLevelNode.GetChild(i));
							if (node != null)
								node.CollapseAll();
						}
					}
					// Saved GUIDs whose objects no longer have a view node are skipped.
					foreach (Guid objectGuid in expandedBefore) {
						ObjectNode node = _model.GetObjectNode(objectGuid);
						TreeTableViewNode viewNode = _treeTableView.GetViewNode(node);
						if (viewNode != null) {
							viewNode.Expand();
						}
					}
				}
			} finally {
				// The guard is cleared before placing the options button, because
				// PlaceOptionsButton returns early while the guard is set.
				_bInRestoreExpandedObjects = false;
				PlaceOptionsButton();
			}
		} // RestoreExpandedObjects

		/// <summary>
		/// Does nothing if no selection was saved under this key. Otherwise the current selection
		/// is cleared and each saved object that still has a view node is scrolled to, selected and
		/// focused; the last one ends up focused.
		/// </summary>
		private void RestoreSelectedObjects(Guid stateGuid) {
			try {
				_bInRestoreSelectedObjects = true;
				Guid[] selectedBefore;
				_selectionStates.TryGetValue(stateGuid, out selectedBefore);
				if (selectedBefore != null) {
					foreach (TreeTableViewNode node in _treeTableView.SelectedNodes)
						node.Selected = false;
					foreach (Guid objectGuid in selectedBefore) {
						ObjectNode node = _model.GetObjectNode(objectGuid);
						TreeTableViewNode viewNode = _treeTableView.GetViewNode(node);
						if (viewNode != null) {
							viewNode.EnsureVisible();
							viewNode.Selected = true;
							viewNode.Focus();
						}
					}
				}
			} finally {
				_bInRestoreSelectedObjects = false;
			}
		} // RestoreSelectedObjects

		/// <summary>
		/// Skipped while a restore runs, so restore-triggered expand events do not overwrite the
		/// saved state. PERSISTENT writes through ProjectOptionsHelper under the same conditions as
		/// the restore; other keys go to the in-memory dictionary.
		/// </summary>
		private void StoreExpandedObjects(Guid stateGuid) {
			if (_bInRestoreExpandedObjects)
				return;
			LList<Guid> newExpandedObjects = new LList<Guid>();
			CollectExpandedObjects(_treeTableView.Nodes, newExpandedObjects);
			if (stateGuid == STATEGUID_PERSISTENT) {
				if (_persistenceGuid != Guid.Empty && _model.ProjectHandle < 0) {
					// from file
					ProjectOptionsHelper.SetExpandedObjects(_persistenceGuid, newExpandedObjects.ToArray());
				}
			} else
				_expansionStates[stateGuid] = newExpandedObjects.ToArray();
		} // StoreExpandedObjects

		/// <summary>
		/// Saves only the GUIDs of selected ObjectNodes, and overwrites any earlier entry for the
		/// same key.
		/// </summary>
		private void StoreSelectedObjects(Guid stateGuid) {
			if (_bInRestoreSelectedObjects)
				return;
			LList<Guid> newSelectedObjects = new LList<Guid>(_treeTableView.SelectedNodes.Count);
			foreach (TreeTableViewNode node in _treeTableView.SelectedNodes) {
				ObjectNode objectNode = _treeTableView.GetModelNode(node) as ObjectNode;
				if (objectNode != null)
					newSelectedObjects.Add(objectNode.ObjectGuid);
			}
			_selectionStates[stateGuid] = newSelectedObjects.ToArray();
		} // StoreSelectedObjects

		/// <summary>
		/// Children are collected before their parent, giving post-order. Collapsed nodes are still
		/// descended into, so expanded descendants inside them are recorded too.
		/// </summary>
		private void CollectExpandedObjects(IList<TreeTableViewNode> nodes, IList<Guid> listToFill) {
			Debug.Assert(nodes != null);
			Debug.Assert(listToFill != null);
			foreach (TreeTableViewNode viewNode in nodes) {
				CollectExpandedObjects(viewNode.Nodes, listToFill);
				if (viewNode.Expanded) {
					ObjectNode node = _treeTableView.GetModelNode(viewNode) as ObjectNode;
					if (node != null)
						listToFill.Add(node.ObjectGuid);
				}
			}
		} // CollectExpandedObjects

		/// <summary>
		/// In-memory states keyed by state GUID. They live only as long as the control.
		/// </summary>
		readonly LDictionary<Guid, Guid[]> _expansionStates = new LDictionary<Guid, Guid[]>();
		readonly LDictionary<Guid, Guid[]> _selectionStates = new LDictionary<Guid, Guid[]>();

		/// <summary>
		/// The right button is ignored here; the context menu is raised on mouse-up. In checkable
		/// mode, a click on the 20-pixel strip at the left of column 0's content area toggles the
		/// check. With content starting at X=40, clicks at X 40–59 hit it.
		/// </summary>
		private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right)
				return;
			if (CheckableNodes) {
				TreeTableViewNode viewNode = _treeTableView.GetNodeAt(e.X, e.Y);
				ObjectNode node = _treeTableView.GetModelNode(viewNode) as ObjectNode;
				if (node != null) {
					System.Drawing.Rectangle cellArea = viewNode.GetBounds(0, CellBoundsPortion.ContentArea);
					System.Drawing.Rectangle checkableArea = new System.Drawing.Rectangle(cellArea.X, cellArea.Y, 20, cellArea.Height);
					if (checkableArea.Contains(e.X, e.Y)) {
						try {
							_treeTableView.BeginUpdate();
							Cursor = Cursors.WaitCursor;
							bool bInvert = !node.Checked;
							node.Checked = bInvert;
							// If the clicked node is selected, every selected ObjectNode receives
							// the same new state, and their GUIDs are kept so mouse-up can
							// reselect them. The click itself may change the selection.
							if (viewNode.Selected) {
								_objectGuidsToBeReselectedInMouseUp = new List<Guid>();
								foreach (TreeTableViewNode viewNode2 in _treeTableView.SelectedNodes) {
									ObjectNode node2 = _treeTableView.GetModelNode(viewNode2) as ObjectNode;
									if (node2 != null) {
										node2.Checked = bInvert;
										_objectGuidsToBeReselectedInMouseUp.Add(node2.ObjectGuid);
									}
								}
							}
							OnCheckChanged(EventArgs.Empty);
						} finally {
							Cursor = Cursors.Default;
							_treeTableView.EndUpdate();
						}
					}
				}
			}
		} // OnTreeTableViewMouseDown

		List<Guid> _objectGuidsToBeReselectedInMouseUp;

		/// <summary>
		/// Right button raises PopupContextMenu only. Otherwise the click is hit-tested against the
		/// action-button rectangles from ObjectNodeRenderer.GetCellAreas. The i-th rectangle runs
		/// the i-th callback, passing the object's stub, or null if the node is not an ObjectNode
		/// or the object no longer exists. Exceptions are swallowed.
		/// </summary>
		private void OnTreeTableViewMouseUp(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				OnPopupContextMenu(EventArgs.Empty);
				return;
			}
			TreeTableViewNode viewNode = _treeTableView.GetNodeAt(e.X, e.Y);
			if (viewNode != null) {
				try {
					ITreeTableNode modelNode = _treeTableView.GetModelNode(viewNode);
					INavigatorControlObjectNodeData nodeData = modelNode.GetValue(0) as INavigatorControlObjectNodeData;
					if (nodeData != null && nodeData.ActionButtonIcons != null) {
						Rectangle areaButtonsArea;
						Rectangle[] areasAreasButtons;
						Rectangle areaImage;
						Rectangle areaText;
						Rectangle areaRelatedText;
						Rectangle[] areasActionButtons;
						ObjectNodeRenderer.GetCellAreas(viewNode, _model, IsVerticalScrollBarVisible(), out areaButtonsArea, out areasAreasButtons, out areaImage, out areaText, out areaRelatedText, out areasActionButtons);
						for (int i = 0; i < areasActionButtons.Length; i++) {
							if (areasActionButtons[i].Contains(e.X, e.Y)) {
								IMetaObjectStub stub = null;
								ObjectNode objectNode = modelNode as ObjectNode;
								if (objectNode != null && APEnvironment.ObjectMgr.ExistsObject(_model.GetEffectiveProjectHandle(), objectNode.ObjectGuid))
									stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), objectNode.ObjectGuid);
								nodeData.ActionButtonExecuteCallbacks[i](this, stub, areasActionButtons[i], null);
								break;
							}
						}
					}
				} catch { }
			}
			// Restores the multi-selection remembered by the checkbox click in
			// OnTreeTableViewMouseDown, then forgets it, so this runs only once per click.
			if (_objectGuidsToBeReselectedInMouseUp != null) {
				try {
					_treeTableView.BeginUpdate();
					foreach (Guid objectGuid in _objectGuidsToBeReselectedInMouseUp) {
						ObjectNode node = _model.GetObjectNode(objectGuid);
						TreeTableViewNode viewNode2 = _treeTableView.GetViewNode(node);
						if (viewNode2 != null)
							viewNode2.Selected = true;
					}
					_objectGuidsToBeReselectedInMouseUp = null;
				} finally {
					_treeTableView.EndUpdate();
				}
			}
		} // OnTreeTableViewMouseUp

		/// <summary>
		/// After each collapse or expand, the persistent expansion is saved (unless a restore is
		/// running), the options button is placed again because the scroll bar may have changed,
		/// and the model node is updated.
		/// </summary>
		private void OnTreeTableViewAfterCollapse(object sender, TreeTableViewEventArgs e) {
			StoreExpandedObjects(STATEGUID_PERSISTENT);
			PlaceOptionsButton();
			ObjectNode objectNode = _treeTableView.GetModelNode(e.Node) as ObjectNode;
			if (objectNode != null) {
				_model.UpdateNodes(new Guid[] { objectNode.ObjectGuid });
			}
		} // OnTreeTableViewAfterCollapse

		private void OnTreeTableViewAfterExpand(object sender, TreeTableViewEventArgs e) {
			StoreExpandedObjects(STATEGUID_PERSISTENT);
			PlaceOptionsButton();
			ObjectNode objectNode = _treeTableView.GetModelNode(e.Node) as ObjectNode;
			if (objectNode != null) {
				_model.UpdateNodes(new Guid[] { objectNode.ObjectGuid });
			}
		} // OnTreeTableViewAfterExpand

		/// <summary>
		/// Scrolls a newly added object into view if it has a view node.
		/// </summary>
		private void OnObjectNodeAdded(object sender, ObjectNodeEventArgs e) {
			if (e == null)
				throw new ArgumentNullException("e");
			TreeTableViewNode viewNode = _treeTableView.GetViewNode(e.ObjectNode);
			if (viewNode != null) {
				viewNode.EnsureVisible();
			}
		} // OnObjectNodeAdded

		/// <summary>
		/// Renaming is allowed only for ObjectNodes whose object reports CanRename. Any other node,
		/// and any exception while reading the object, cancels the edit.
		/// </summary>
		private void OnTreeTableViewBeforeEdit(object sender, TreeTableViewEditEventArgs e) {
			if (e == null)
				throw new ArgumentNullException("e");
			try {
				ObjectNode objectNode =  _treeTableView.GetModelNode(e.Node) as ObjectNode;
				if (objectNode != null) {
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_model.GetEffectiveProjectHandle(), objectNode.ObjectGuid);
					Debug.Assert(metaObject != null);
					e.Cancel = !metaObject.Object.CanRename;
				}
				else {
					e.Cancel = true;
				}
			}
			catch {
				e.Cancel = true;
			}
		} // OnTreeTableViewBeforeEdit

		/// <summary>
		/// this config is only needed until TreeTable suppports removal
		/// of obsolete nodes which have been expanded 
		/// </summary>
		private void OnBeforeSort(object sender, EventArgs e) {
            StoreExpandedObjects(STATEGUID_TEMP);
			StoreSelectedObjects(STATEGUID_TEMP);
		} // OnBeforeSort

		private void OnAfterSort(object sender, EventArgs e) {
            RestoreExpandedObjects(STATEGUID_TEMP);
			RestoreSelectedObjects(STATEGUID_TEMP);
		} // OnAfterSort

		/// <summary>
		/// No drag without a project. Expansion and selection are saved under DND, and a compound
		/// undo action groups everything the drag changes. Objects of unknown type abort the drag;
		/// that return still runs the finally block, which ends the compound action.
		/// </summary>
		private void OnTreeTableViewNodeDrag(object sender, TreeTableViewDragEventArgs e) {
			int nEffectiveProjectHandle = _model.GetEffectiveProjectHandle();
			if (nEffectiveProjectHandle < 0)
				// no drag at all
				return;
			bool bObjectWasDragged = false;
			bool bMoveSucceeded = false;
			int nObjectsBefore = APEnvironment.ObjectMgr.GetObjectCount(nEffectiveProjectHandle);
			StoreExpandedObjects(STATEGUID_DND);
			StoreSelectedObjects(STATEGUID_DND);
			try {
				_bInDragDrop = true;
				Cursor = Cursors.WaitCursor;
				IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(nEffectiveProjectHandle);
				undoManager.BeginCompoundAction("Drag and drop");
				ObjectNode[] selectedObjectNodes = GetSelectedObjectNodes();
				foreach (ObjectNode objectNode in selectedObjectNodes) {
					if (typeof(IUnknownObject).IsAssignableFrom(objectNode.ObjectType)) {
						// objects of unknown types can not be dragged
						return;
					}
				}
				IDataObject dataObject = _model.NodesDrag(selectedObjectNodes);
				if (dataObject != null) {
					// DoDragDrop blocks until the drop finishes. A result of None counts as a
					// failed move.
					DragDropEffects dragDropEffectsResult = this._treeTableView.DoDragDrop(dataObject, DragDropEffects.Copy | DragDropEffects.Move);
					bObjectWasDragged = true;
					bMoveSucceeded = (dragDropEffectsResult != DragDropEffects.None);
					int nObjectsAfter = APEnvironment.ObjectMgr.GetObjectCount(nEffectiveProjectHandle);
				}
			} catch (SilentOperationCancelledException){ 
			} catch (Exception exc) {
				APEnvironment.Engine.MessageService.Error(exc.Message);
			} finally {
				APEnvironment.ObjectMgr.GetUndoManager(nEffectiveProjectHandle).EndCompoundAction();
				// A drag that started but ended with no effect is rolled back by undoing the
				// compound action. The saved expansion and selection are then restored and the
				// persistent expansion stored.
				if (bObjectWasDragged && !bMoveSucceeded) {
					try {
						APEnvironment.ObjectMgr.GetUndoManager(nEffectiveProjectHandle).Undo();
						RestoreExpandedObjects(STATEGUID_DND);
						RestoreSelectedObjects(STATEGUID_DND);
						StoreExpandedObjects(STATEGUID_PERSISTENT);
					} catch (SilentOperationCancelledException){
					} catch (Exception exc) {
						APEnvironment.Engine.MessageService.Error(exc.Message);
					}
				}
				Cursor = Cursors.Default;
				_bInDragDrop = false;
			}
		} // OnTreeTableViewNodeDrag

		/// <summary>
		/// With no project, the interception provider may claim the drag. Otherwise the target node
		/// is hit-tested, and the project model, then the interception event, then _model decide
		/// what is allowed. Any exception sets the effect to None.
		/// </summary>
		private void OnTreeTableViewDragOver(object sender, DragEventArgs e) {
			try {
				if (_model.GetEffectiveProjectHandle() == -1) {
					SVDragOverNoProjectEventArgs args = new SVDragOverNoProjectEventArgs(e.Data, e.Effect, e.KeyState);
					((ISVInterceptionProvider5)APEnvironment.ObjectMgr).RaiseDragOverNoProject(this, args);
					if (args.Handled) {
						e.Effect = args.Effects;
						return;
					}
				}

				Point pt = this._treeTableView.PointToClient(new Point(e.X, e.Y));
				TreeTableViewNode viewNode = this._treeTableView.GetNodeAt(pt.X, pt.Y);
				ITreeTableNode modelNode = _treeTableView.GetModelNode(viewNode);

				// KeyState bit 8 is Ctrl. A state of 9 (left button plus Ctrl) gives 9 & 8 = 8, so
				// Ctrl is held.
				bool bKeyCtrl = (e.KeyState & 8) == 8;
				bool bAllowedMove = false;
				bool bAllowedCopy = false;
				bool bHandleInProjectModelDone = false;
				bool bHandledInInterceptionProvider = false;

				if (modelNode is ObjectNode) {
					ObjectNode objectNode = modelNode as ObjectNode;
					// The out parameters come in a different order here: the project model returns
					// copy before move, while _model.DragOver returns move before copy.
					if (_model.ProjectModel is IProjectModelDragDrop) {
						(_model.ProjectModel as IProjectModelDragDrop).DragOver(objectNode.ObjectGuid, e.Data, true, 
							out bAllowedCopy, out bAllowedMove, out bHandledInInterceptionProvider);
					}
					if (!bHandledInInterceptionProvider) {
						SVNodesDragOverEventArgs eventArgs = new SVNodesDragOverEventArgs(_model.GetEffectiveProjectHandle(), objectNode.ObjectGuid, e.Data, e.Effect, e.KeyState, 
                            true);
						((ISVInterceptionProvider4)APEnvironment.ObjectMgr).RaiseNodesDragOver(APEnvironment.ObjectMgr.GetStructuredView(_model.GetEffectiveProjectHandle(), _model.StructuredViewGuid), eventArgs);
						if (eventArgs.Handled) {
							e.Effect = eventArgs.Effects;
							return;
						}
					}
				} else {
					if (_model.ProjectModel is IProjectModelDragDrop) {
						(_model.ProjectModel as IProjectModelDragDrop).DragOver(Guid.Empty, e.Data, modelNode != null, 
							out bAllowedCopy, out bAllowedMove, out bHandledInInterceptionProvider);
					}
					if (!bHandledInInterceptionProvider) {
						SVNodesDragOverEventArgs eventArgs = new SVNodesDragOverEventArgs(_model.GetEffectiveProjectHandle(), Guid.Empty, e.Data, e.Effect, e.KeyState, modelNode != null);
						((ISVInterceptionProvider4)APEnvironment.ObjectMgr).RaiseNodesDragOver(APEnvironment.ObjectMgr.GetStructuredView(_model.GetEffectiveProjectHandle(), _model.StructuredViewGuid), eventArgs);
						if (eventArgs.Handled) {
							e.Effect = eventArgs.Effects;
							return;
						}
					}
				}

				if (!bHandledInInterceptionProvider) {
					_model.DragOver(modelNode, e.Data, out bAllowedMove, out bAllowedCopy, out bHandleInProjectModelDone);
				}
				// When the model handles the hover and is writable, the node is queued for a
				// delayed action (opening folders). Ctrl gives Copy, otherwise Move.
				if (bHandleInProjectModelDone && !_model.ReadOnly) {
					// open folders
					DelayedPerformAction(viewNode);
					e.Effect = bKeyCtrl ? DragDropEffects.Copy : DragDropEffects.Move;
				} else if (bKeyCtrl) {
					if (bAllowedCopy)
					    e.Effect = DragDropEffects.Copy;
					else
						e.Effect = DragDropEffects.None;
				} else {
					if (bAllowedMove)
						e.Effect = DragDropEffects.Move;
					else if (bAllowedCopy)
						e.Effect = DragDropEffects.Copy;
					else
						e.Effect = DragDropEffects.None;
				}

				DragDropEffects dragDropEffects = DragDropEffects.None;
				if (bAllowedMove)
					dragDropEffects |= DragDropEffects.Move;
				if (bAllowedCopy)
					dragDropEffects |= DragDropEffects.Copy;
            }
			catch {
				e.Effect = DragDropEffects.None;
			}
		} // OnTreeTableViewDragOver

		/// <summary>
		/// The same node keeps its original timestamp, so the timer can fire once it has been
		/// hovered long enough. A new node restarts the clock, becomes the only selection and makes
		/// this view active. Null just resets the tracked node.
		/// </summary>
		void DelayedPerformAction(TreeTableViewNode node) {
			if (node == _delayedPerformActionNode)
				return;
			_delayedPerformActionNode = node;
			_nDelayedPerformActionTick = DateTime.UtcNow.Ticks;
			if (_delayedPerformActionNode != null) {
				_treeTableView.DeselectAll();
				_delayedPerformActionNode.Selected = true;
				APEnvironment.Engine.Frame.ActiveView = this;
			}
		} // DelayedPerformAction

		/// <summary>
		/// With no project, the drop goes to the interception provider. Otherwise the project model
		/// or the interception event may handle a drop on an ObjectNode or the TopLevelNode, and
		/// _model handles the rest whenever an effect remains. Objects reported as moved become the
		/// new selection.
		/// </summary>
		private void OnTreeTableViewDragDrop(object sender, DragEventArgs e) {
			bool bDragDropSucceeded = false;
			try {
				Cursor = Cursors.WaitCursor;
				_treeTableView.BeginUpdate();
				if (_model.GetEffectiveProjectHandle() == -1) {
					SVDragDropNoProjectEventArgs args = new SVDragDropNoProjectEventArgs(e.Data, e.Effect);
					((ISVInterceptionProvider5)APEnvironment.ObjectMgr).RaiseDragDropNoProject(this, args);
					e.Effect = args.Effects;
					bDragDropSucceeded = e.Effect != DragDropEffects.None;
				} else {
					Point pt = this._treeTableView.PointToClient(new Point(e.X, e.Y));
					TreeTableViewNode viewNode = this._treeTableView.GetNodeAt(pt.X, pt.Y);
					ITreeTableNode modelNode = _treeTableView.GetModelNode(viewNode);
					bool bHandledInInterceptionProvider = false;
					Guid[] moved = null;
					if (modelNode is ObjectNode) {
						ObjectNode objectNode = modelNode as ObjectNode;
						if (_model.ProjectModel is IProjectModelDragDrop) {
							moved = (_model.ProjectModel as IProjectModelDragDrop).DragDrop(objectNode.ObjectGuid, e.Data, (e.Effect == DragDropEffects.Move), out bDragDropSucceeded, out bHandledInInterceptionProvider);
						}
						if (!bHandledInInterceptionProvider) {
							SVNodesDragDropEventArgs args = new SVNodesDragDropEventArgs(_model.GetEffectiveProjectHandle(), objectNode.ObjectGuid, e.Data, e.Effect);
							((ISVInterceptionProvider3)APEnvironment.ObjectMgr).RaiseNodesDragDrop(APEnvironment.ObjectMgr.GetStructuredView(_model.GetEffectiveProjectHandle(), _model.StructuredViewGuid), args);
							e.Effect = args.Effects;
						}
					} else if (modelNode is TopLevelNode) {
						if (_model.ProjectModel is IProjectModelDragDrop) {
							moved = (_model.ProjectModel as IProjectModelDragDrop).DragDrop(Guid.Empty, e.Data, (e.Effect == DragDropEffects.Move), out bDragDropSucceeded, out bHandledInInterceptionProvider);
						}
						if (!bHandledInInterceptionProvider) {
							SVNodesDragDropEventArgs args = new SVNodesDragDropEventArgs(_model.GetEffectiveProjectHandle(), Guid.Empty, e.Data, e.Effect);
							((ISVInterceptionProvider3)APEnvironment.ObjectMgr).RaiseNodesDragDrop(APEnvironment.ObjectMgr.GetStructuredView(_model.GetEffectiveProjectHandle(), _model.StructuredViewGuid), args);
							e.Effect = args.Effects;
						}
					}
					if (e.Effect != DragDropEffects.None || bHandledInInterceptionProvider) {
						if (!bHandledInInterceptionProvider) {
							moved = _model.DragDrop(modelNode, e.Data, (e.Effect == DragDropEffects.Move), out bDragDropSucceeded);
						}
						if (moved != null) {
							LList<ISVNode> svNodes = new LList<ISVNode>(moved.Length);
							foreach (Guid objectGuid in moved) {
								IProjectModelNode pmNode= _model.GetPMNode(objectGuid);
								ISVNode svNode = pmNode != null ? pmNode.SVNode : null;
								if (svNode != null)
									svNodes.Add(svNode);
							}
							SelectedSVNodes = svNodes.ToArray();
						}
					}
				}
			} catch (SilentOperationCancelledException) {
			} catch (Exception exc) {
				APEnvironment.Engine.MessageService.Error(exc.Message);
			} finally {
				_treeTableView.EndUpdate();
				Cursor = Cursors.Default;
			}
			// A failed drop beeps and reports no effect back to the drag source. For a drag
			// started here, that makes OnTreeTableViewNodeDrag undo it.
			if (!bDragDropSucceeded) {
				User32.MessageBeep(0u);
				e.Effect = DragDropEffects.None;
			}
		} // OnTreeTableViewDragDrop

		/// <summary>
		/// Set for the duration of DoDragDrop in OnTreeTableViewNodeDrag.
		/// </summary>
		bool _bInDragDrop;

		bool _bInOnTimer;

		/// <summary>
		/// Timer handler.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e) {
			// Guards against a tick starting while another is still running inside it. During a
			// drag, queued updates are bracketed here because OnBeginLengthyOperation skips the
			// bracket then. The delay threshold is TicksPerSecond / 2 = 5,000,000 ticks; with a
			// 500 ms interval, the action fires between about 0.5 and 1 s after hovering begins.
			if (_bInOnTimer)
				return;
			try {
				_bInOnTimer = true;
				if (_model != null) {
					if (_bInDragDrop) {
						_treeTableView.BeginUpdate();
					}
					_model.ProcessQueuedNodesToUpdate();
					if (_bInDragDrop) {
						_treeTableView.EndUpdate();
					}
				}
				if (_delayedPerformActionNode != null) {
					if (DateTime.UtcNow.Ticks - _nDelayedPerformActionTick > TimeSpan.TicksPerSecond / 2) {
						OnPerformAction(EventArgs.Empty);
						_delayedPerformActionNode = null;
						_nDelayedPerformActionTick = 0;
					}
				}
				bool bVerticalScrollBarVisible = IsVerticalScrollBarVisible();
				if (bVerticalScrollBarVisible != _bVerticalScrollBarVisible) {
					_bVerticalScrollBarVisible = bVerticalScrollBarVisible;
					PlaceOptionsButton();
				}
			} finally {
				_bInOnTimer = false;
			}
		} // OnTimerTick

		/// <summary>
		/// If TreeTableView is resized, tbeArea of TreeTableView must be updated as well.
		/// </summary>
		/// <param name="e">An EventArgs.</param>
		protected override void OnSizeChanged(EventArgs e) {
			// Resizing moves the options button and repaints the view.
			base.OnSizeChanged(e);
			PlaceOptionsButton();
			_treeTableView.Refresh();
		} // OnSizeChanged

		/// <summary>
		/// Scrolling repaints the whole view.
		/// </summary>
		private void OnTreeTableViewScroll(object sender, EventArgs e) {
			_treeTableView.Refresh();
		} // OnTreeTableViewScroll

		/// <summary>
		/// The button is one scroll-bar width wide and one thumb tall, sitting at the top right.
		/// With the vertical bar visible it shifts one more bar width to the left. For Width 200
		/// and bar width 17, X is 182 without the bar and 165 with it.
		/// </summary>
		void PlaceOptionsButton() {
			if(_bInRestoreExpandedObjects)
				return;
			if (IsVerticalScrollBarVisible()) {
				_optionsButton.Bounds = new System.Drawing.Rectangle(this.Width - (2 * SystemInformation.VerticalScrollBarWidth + 1), SystemInformation.BorderSize.Height, SystemInformation.VerticalScrollBarWidth, SystemInformation.VerticalScrollBarThumbHeight);
			} else {
				_optionsButton.Bounds = new System.Drawing.Rectangle(this.Width - (SystemInformation.VerticalScrollBarWidth + 1), SystemInformation.BorderSize.Height, SystemInformation.VerticalScrollBarWidth, SystemInformation.VerticalScrollBarThumbHeight);
			}
		} // PlaceOptionsButton

		/// <summary>
		/// Checks whether the vertical scroll bar is visible by hit-testing a point near the upper right corner of the tree table view.
		/// </summary>
		internal bool IsVerticalScrollBarVisible() {
			// Hit-tests a point 3 px inside the top-right corner of the tree view, converted to
			// screen coordinates. X goes in the low 16 bits and Y in the high 16 bits, and the
			// message is sent to the view's first child control. HTVSCROLL means that point lies
			// on a vertical scroll bar.
			Point ptScreenCoordinate = new Point(_treeTableView.Width - 3, 3);
			ptScreenCoordinate = _treeTableView.PointToScreen(ptScreenCoordinate);
			return User32.SendMessage(_treeTableView.Controls[0].Handle, WM_NCHITTEST, 0u,
                                      (uint)((ptScreenCoordinate.X) | ((ptScreenCoordinate.Y)<<16))) == HTVSCROLL;
		} // IsVerticalScrollBarVisible

		/// <summary>
		/// The state comes from the live mouse position: over the button with the left button down
		/// is Pressed, over it is Hot, otherwise Normal. The button rectangle is enlarged 1 px on
		/// each side, so its border is clipped. The icon is centred: width 17 with a 16-px icon
		/// gives (17 - 16 + 1) / 2 = 1.
		/// </summary>
		private void _optionsButton_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			Rectangle rect = new Rectangle(-1, -1, _optionsButton.Width+2, _optionsButton.Height+2);
			Rectangle rectButton = new Rectangle(0, 0, _optionsButton.Width, _optionsButton.Height);
			Rectangle rectImage = new Rectangle((_optionsButton.Width - Strings.Options.Width + 1) / 2, (_optionsButton.Height - Strings.Options.Height + 1) / 2, Strings.Options.Width, Strings.Options.Height);
			PushButtonState pushButtonState;
			if (rectButton.Contains(_optionsButton.PointToClient(Control.MousePosition))) {
				if (Control.MouseButtons == MouseButtons.Left)
					pushButtonState = PushButtonState.Pressed;
				else
					pushButtonState = PushButtonState.Hot;
			} else
				pushButtonState = PushButtonState.Normal;
			e.Graphics.FillRectangle(SystemBrushes.Window, rect);
			ButtonRenderer.DrawParentBackground(e.Graphics, rect, _optionsButton);
			ButtonRenderer.DrawButton(e.Graphics, rect, false, pushButtonState);
			e.Graphics.DrawIconUnstretched(Strings.Options, rectImage);
		} // _optionsButton_Paint

		/// <summary>
		/// Enter, leave and down only repaint, so the paint handler re-evaluates the button state.
		/// </summary>
		private void _optionsButton_MouseEnter(object sender, EventArgs e) {
			_optionsButton.Refresh();
		} // _optionsButton_MouseEnter

		private void _optionsButton_MouseLeave(object sender, EventArgs e) {
			_optionsButton.Refresh();
		} // _optionsButton_MouseLeave

		private void _optionsButton_MouseDown(object sender, MouseEventArgs e) {
			_optionsButton.Refresh();
		} // _optionsButton_MouseDown

		/// <summary>
		/// A fresh menu is built on every release. It is added to the menu bar, filled, shown just
		/// below the button, and then the menu bar's items are cleared. Sort groups depend on the
		/// ShowMenu flags, and their Checked marks reflect the current settings.
		/// </summary>
		private void _optionsButton_MouseUp(object sender, MouseEventArgs e) {
			_optionsButton.Refresh();

			TD.SandBar.MenuBarItem menu = new TD.SandBar.MenuBarItem();
			_menuBar.Items.Add(menu);

			// performAction
			if (_treeTableView.SelectedNodes.Count > 0 && _bEnablePerformAction) {
				TD.SandBar.MenuButtonItem item = new TD.SandBar.MenuButtonItem();
				item.Text = Strings.PerformActionText;
				item.Icon = Strings.PerformActionIcon;
				item.BeginGroup = false;
				item.Checked = false;
				item.Activate += new EventHandler(OnPerformAction);
				menu.Items.Add(item);
			}

			// search
			TD.SandBar.MenuButtonItem itemSearch = new TD.SandBar.MenuButtonItem();
			itemSearch.Text = Strings.FindObjectText;
			itemSearch.Icon = Strings.FindObjectIcon;
			itemSearch.BeginGroup = true;
			itemSearch.Checked = false;
			itemSearch.Activate += new EventHandler(OnFindObject);
			menu.Items.Add(itemSearch);

			// sort order
			if (_bShowMenuSortOrder) {
				TD.SandBar.MenuButtonItem itemSortAscending = new TD.SandBar.MenuButtonItem();
				itemSortAscending.Text = Strings.SortAscending;
				itemSortAscending.Icon = null;
				itemSortAscending.BeginGroup = true;
				itemSortAscending.Checked = SortAscending;
				itemSortAscending.Activate += new EventHandler(OnSortAscending);
				menu.Items.Add(itemSortAscending);

				TD.SandBar.MenuButtonItem itemSortDescending = new TD.SandBar.MenuButtonItem();
				itemSortDescending.Text = Strings.SortDescending;
				itemSortDescending.Icon = null;
				itemSortDescending.BeginGroup = false;
				itemSortDescending.Checked = !SortAscending;
				itemSortDescending.Activate += new EventHandler(OnSortDescending);
				menu.Items.Add(itemSortDescending);
			}

			// sort type
			if (_bShowMenuSortType) {
				TD.SandBar.MenuButtonItem itemSortByType = new TD.SandBar.MenuButtonItem();
				itemSortByType.Text = Strings.SortByType;
				itemSortByType.Icon = null;
				itemSortByType.BeginGroup = true;
				itemSortByType.Checked = SortByType;
				itemSortByType.Activate += new EventHandler(OnSortByType);
				menu.Items.Add(itemSortByType);

				TD.SandBar.MenuButtonItem itemSortByName = new TD.SandBar.MenuButtonItem();
				itemSortByName.Text = Strings.SortByName;
				itemSortByName.Icon = null;
				itemSortByName.BeginGroup = false;
				itemSortByName.Checked = !SortByType;
				itemSortByName.Activate += new EventHandler(OnSortByName);
				menu.Items.Add(itemSortByName);
			}

			// track active editor
			TD.SandBar.MenuButtonItem itemTrackEditor = new TD.SandBar.MenuButtonItem();
			itemTrackEditor.Text = Strings.TrackActiveEditor;
			itemTrackEditor.Icon = null;
			itemTrackEditor.BeginGroup = true;
			itemTrackEditor.Checked = OptionsHelper.TrackActiveEditor;
			itemTrackEditor.Activate += new EventHandler(OnTrackActiveEditor);
			menu.Items.Add(itemTrackEditor);

			menu.Show(this, new Point(_optionsButton.Left, _optionsButton.Bottom + 1));

			_menuBar.Items.Clear();
		} // _optionsButton_MouseUp

		/// <summary>
		/// Defaults to enabled.
		/// </summary>
		private bool _bEnablePerformAction = true;

		/// <summary>
		/// Empty disables both expansion persistence and the device-monitoring behaviour.
		/// </summary>
		private Guid _persistenceGuid = Guid.Empty;

		/// <summary>
		/// Gets or sets if the menu entry 'sort ascending/descending' should be shown at the bottom of the navigator control.
		/// </summary>
		public bool ShowMenuSortOrder {
			get { return _bShowMenuSortOrder; }
			set {_bShowMenuSortOrder = value; }
		} // ShowMenuSortOrder

		/// <summary>
		/// Gets or sets if the menu entry 'sort by type/sort by name' should be shown at the bottom of the navigator control.
		/// </summary>
		public bool ShowMenuSortType {
			get { return _bShowMenuSortType; }
			set {_bShowMenuSortType = value; }
		} // ShowMenuSortType
		#endregion

		private string _stCaption = "NavigatorControl"; // otherwise not properly working in NavigatorDesigner element.
		private DockingPosition _defaultDockingPosition = DockingPosition.Left;
		private DockingPosition _possibleDockingPositions = DockingPosition.All;
		private bool _bShowMenuSortOrder = true;
		private bool _bShowMenuSortType = true;

        #region IProjectModelProvider
        /// <summary>
        /// The provider is held by the model; this property only forwards to it.
        /// </summary>
        public IProjectModelProvider ProjectModelProvider {
            get { return _model.ProjectModelProvider; }
            set { _model.ProjectModelProvider = value; }
        } //ProjectModelProvider
        #endregion

        #region IHasAssociatedOnlineHelpTopic2 Members

        // GetOnlineHelpKeyword
        public string GetOnlineHelpKeyword() {
            // Returns the keyword of the first selected object that has a non-null one, or null if
            // none does.
            return (from node in SelectedSVNodes select GetOnlineHelpKeyword(node))
                .FirstOrDefault(url => url != null);
        } // GetOnlineHelpKeyword

        // GetOnlineHelpUrl
        public string GetOnlineHelpUrl() {
            // GetOnlineHelpUrls is lazy, so objects are read only until the first non-null URL is
            // found.
            return (from url in GetOnlineHelpUrls() select url).FirstOrDefault(url => url != null);
        } // GetOnlineHelpUrl

        // GetOnlineHelpUrls
        public IEnumerable<string> GetOnlineHelpUrls() {
            return from node in SelectedSVNodes from url in GetOnlineHelpUrls(node) select url;
        } // GetOnlineHelpUrls
        #endregion

        #region Helpers forGetOnlineHelp...
        /// <summary>
        /// Checks the stub's type before reading the object, so objects without help topics are
        /// never loaded. Returns null for a null node.
        /// </summary>
        private static IHasAssociatedOnlineHelpTopic GetHasAssociatedOnlineHelpTopic(ISVNode svNode) {
            if (svNode == null)
                return null;
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(svNode.ProjectHandle, svNode.ObjectGuid);
            if (!typeof(IHasAssociatedOnlineHelpTopic).IsAssignableFrom(metaObjectStub.ObjectType))
                return null;
            return svNode.GetObjectToRead().Object as IHasAssociatedOnlineHelpTopic;
        } // GetHasAssociatedOnlineHelpTopic

        private static string GetOnlineHelpKeyword(ISVNode svNode) {
            IHasAssociatedOnlineHelpTopic h = GetHasAssociatedOnlineHelpTopic(svNode);
            if (h == null)
                return null;
            return h.GetOnlineHelpKeyword();
        } // GetOnlineHelpKeyword

        /// <summary>
        /// Prefers the multi-URL interface. Otherwise yields the single URL, which can be null;
        /// callers filter nulls.
        /// </summary>
        private static IEnumerable<string> GetOnlineHelpUrls(ISVNode svNode) {
            IHasAssociatedOnlineHelpTopic h = GetHasAssociatedOnlineHelpTopic(svNode);
            if (h == null) {
                yield break;
            }
            IHasAssociatedOnlineHelpTopic2 h2 = h as IHasAssociatedOnlineHelpTopic2;
            if (h2 != null) {
                foreach (var s in h2.GetOnlineHelpUrls())
                    yield return s;
            } else
                yield return h.GetOnlineHelpUrl();
        } // GetOnlineHelpUrls
        #endregion

        /// <summary>
        /// If set, will be used as indicator if this control should be able to perform a
        /// refactoring operation.
        /// </summary>
        public bool UpdateGlobalSelection { get; set; }

        /// <summary>
        /// Refactoring. Returns the SignatureGuid of the currently selected node, if it represents a project-global (for library searches) signature.
        /// </summary>
        /// <param name="signatureGuid">Returns the SignatureGuid representing the selected item, if a valid refactoring operation can be performed on it (Rename, Signature change, ...).</param>
        /// <param name="stDescription">Returns the name of the selected signature</param>
        /// <returns>Returns any combination of enum RefactoringContext representing which refactoring operations can be performed on the node selected.</returns>
        public PELTELOR.ElreVia.Refactoring.RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription) {
            // Looks at the primary project's selection, not this control's. With exactly one
            // selected node, an object implementing the interface decides for itself. Otherwise
            // the node counts as a signature only when a signature with its GUID exists, matches
            // its name ignoring case and has no library path. Everything else gives None.
            signatureGuid = Guid.Empty;
            stDescription = null;

            // check if we're able to handle the selected item in this navigator
            IProject currentProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (currentProject != null) {
                if (null != currentProject.SelectedSVNodes && 1 == currentProject.SelectedSVNodes.Length) {
                    ISVNode node = currentProject.SelectedSVNodes[0];
                    if (null != node) {
                        // query the interface, let it decide
                        if (typeof(PELTELOR.ElreVia.Refactoring.IRefactoringCommandContext).IsAssignableFrom(node.ObjectType)) {
                            return ((PELTELOR.ElreVia.Refactoring.IRefactoringCommandContext)node.GetObjectToRead().Object).GetRefactoringContext(out signatureGuid, out stDescription);
                        }
                        else {
                            // do we know it as signature?
                            Guid guidSignatureInFocus = node.ObjectGuid;
                            PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext libSigPrecompileContext1;
                            PELTELOR.ElreVia.Core.LanguageModel.ISignature signatureInFocus = APEnvironment.LanguageModelMgr.FindSignature(guidSignatureInFocus, out libSigPrecompileContext1);
                            if (
                                null != signatureInFocus &&
                                signatureInFocus.Name.Equals(node.Name, StringComparison.InvariantCultureIgnoreCase) &&
                                String.IsNullOrEmpty(signatureInFocus.LibraryPath)
                                )
                            {
                                // yep!
                                signatureGuid = guidSignatureInFocus;
                                stDescription = node.Name;
                                return PELTELOR.ElreVia.Refactoring.RefactoringContextType.Signature;
                            }
                        }
                    }
                }
            }
            return PELTELOR.ElreVia.Refactoring.RefactoringContextType.None;
        } // GetRefactoringContext

        #region INotifyOnVisibilityChanged members
        /// <summary>
        /// Acts only for the GUID_SVDEVICES navigator while a device controller exists, and only if
        /// the primary project contains application objects. A controller without
        /// IDeviceController3 is probed by reflection for public instance methods with these names.
        /// Each application is then resumed or suspended according to bVisible, and errors are
        /// ignored.
        /// </summary>
        public void OnVisibilityChanged(bool bVisible) {
            if (_persistenceGuid == GUID_SVDEVICES && APEnvironment.DeviceControllerOrNull != null) {
                Guid[] applicationGuids = FindAllApplications();
                if (applicationGuids.Length > 0) {
                    // try to use the new suspend/resume interface method
                    System.Reflection.MethodInfo monitoringMethod = null;
                    if (!(APEnvironment.DeviceControllerOrNull is PELTELOR.ElreVia.DeviceObject.IDeviceController3)) {
                        Type deviceControllerType = APEnvironment.DeviceControllerOrNull.GetType();
                        try {
                            if (bVisible)
                                monitoringMethod = deviceControllerType.GetMethod("ResumeMonitoring", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                            else
                                monitoringMethod = deviceControllerType.GetMethod("SuspendMonitoring", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                        } catch { }
                    }
                    foreach (Guid applicationGuid in applicationGuids) {

                        if (monitoringMethod != null) {
                            try {
                                monitoringMethod.Invoke(APEnvironment.DeviceControllerOrNull, new object[] { applicationGuid });
                            } catch { }
                        } else if (APEnvironment.DeviceControllerOrNull is PELTELOR.ElreVia.DeviceObject.IDeviceController3) {
                            try {
                                if (bVisible)
                                    ((PELTELOR.ElreVia.DeviceObject.IDeviceController3)APEnvironment.DeviceControllerOrNull).ResumeMonitoring(applicationGuid);
                                else
                                    ((PELTELOR.ElreVia.DeviceObject.IDeviceController3)APEnvironment.DeviceControllerOrNull).SuspendMonitoring(applicationGuid);
                            } catch { }
                        }
                    }
                }
            }
        } // OnVisibilityChanged

        /// <summary>
        /// Intentionally empty; no setup is needed before visibility notifications arrive.
        /// </summary>
        public void EnableVisibilityChangeNotification() { }

        /// <summary>
        /// Scans every object of the primary project and keeps those whose stub type is an
        /// application object. Returns an empty array when there is no primary project.
        /// </summary>
        private Guid[] FindAllApplications() {
            IList<Guid> result = new List<Guid>();
            if (APEnvironment.Engine.Projects.PrimaryProject != null) {
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)) {
                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    if(typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType)) { 
                        result.Add(objectGuid);
                    }
                }
            }
            return result.ToArray();
        } // FindAllApplications
        #endregion

        #region private members
		private Panel _optionsButton;
		private TD.SandBar.MenuBar _menuBar;
		/// <summary>
		/// Owns the timer; disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Timer _timer;
		private TreeTableView _treeTableView;
		#endregion

        #region INavigatorControl.Focus
        /// <summary>
        /// Explicit interface implementation that forwards to Control.Focus and returns whether
        /// focus was taken.
        /// </summary>
        bool INavigatorControl.Focus() {
            return this.Focus();
        } // Focus
        #endregion 

	} // NavigatorControl
	#endregion
} // _3S.ElreVia.NavigatorControl

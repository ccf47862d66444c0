/*
 * Adapts a project's structured view into a tree-table for the navigator control. Refill builds a
 * project model for the effective project, mirrors each displayable project-model node as an
 * ObjectNode under a single TopLevelNode, and hooks model and undo-manager events. Model events
 * either change the tree at once (add, remove, move) or queue GUIDs in _pendingUpdates and
 * _pendingSorts, which ProcessQueuedNodesToUpdate and ProcessQueuedNodesToSort later flush. While
 * an undo, redo or compound action runs, sorts are deferred and replayed when it ends. Extension
 * callbacks gathered at construction filter objects and adjust rendering, and clipboard and
 * drag-and-drop serialize nodes through the project model's stream methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.NavigatorControl
{
	#region " Class TreeTableModel "

	/// <summary>
	/// Tree-table model that keeps _objectNodes in step with the project model; that dictionary
	/// answers every GUID-to-node lookup, so each node put into the tree is registered there and
	/// unregistered when removed.
	/// </summary>
	public class TreeTableModel : AbstractTreeTableModel, IHoveredNodeTracker
	{
		#region " Fields "

		/// <summary>
		/// Property id passed to GetProperty in UpdateExcludeFromBuildInformation to fetch an
		/// object's build property.
		/// </summary>
		private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

		/// <summary>
		/// Shared by all instances; its ObjectChanged event queues redraws, and it answers the
		/// message queries for the effective project.
		/// </summary>
		private static readonly MessageIndicatorService s_messageIndicatorService = new MessageIndicatorService();

		private readonly INavigatorControl _control;

		/// <summary>
		/// Recreated by each Refill and disposed by Clear; null before the first Refill or when no
		/// project handle resolves.
		/// </summary>
		private IProjectModel _projectModel;

		/// <summary>
		/// Undo manager of the displayed project; its events are hooked in Refill and unhooked in
		/// Clear.
		/// </summary>
		private IUndoManager2 _undoMgr;

		/// <summary>
		/// True between a Before undo-manager event and the matching end, undone, redone or failed
		/// event; while set, Sort only records requests in _pendingSorts.
		/// </summary>
		private bool _bDuringCompoundOperation;

		private Guid _structuredViewGuid;

		private NavigatorControlFilterCallback _callback;

		private NavigatorControlAddObjectFilterCallback _addObjectFilterCallback;

		private object _callbackData;

		private NavigatorRenderingCallback _renderingCallback;

		private object _renderingCallbackData;

		private bool _bReadOnly;

		/// <summary>
		/// -2 means SetContent has not run yet and Sort does nothing, -1 means follow the primary
		/// project, and any value from 0 up names a fixed project.
		/// </summary>
		private int _nProjectHandle = -2;

		private TopLevelNode _topLevelNode;

		private bool _bCheckableNodes;

		/// <summary>
		/// Maps object GUIDs to displayed nodes; objects rejected by the filters have no entry.
		/// </summary>
		private readonly LDictionary<Guid, ObjectNode> _objectNodes = new LDictionary<Guid, ObjectNode>();

		/// <summary>
		/// GUIDs whose rows need redrawing or re-evaluation, flushed by ProcessQueuedNodesToUpdate;
		/// being a set, repeated events queue each GUID once.
		/// </summary>
		private readonly LHashSet<Guid> _pendingUpdates = new LHashSet<Guid>();

		/// <summary>
		/// Deferred sorts keyed by node GUID, with Guid.Empty for the top level node; the value is
		/// the recursive flag, and a later request for the same key overwrites the earlier one.
		/// </summary>
		private readonly LDictionary<Guid, bool> _pendingSorts = new LDictionary<Guid, bool>();

		private ITreeTableNode _hoveredNode;

		/// <summary>
		/// Objects whose build property currently reports exclusion, kept so
		/// UpdateExcludeFromBuildInformation can tell whether the state flipped.
		/// </summary>
		private readonly LHashSet<Guid> _explicitlyExcludedFromBuild = new LHashSet<Guid>();

		/// <summary>
		/// Fallback used by NodeComparer when the project model supplies no comparer.
		/// </summary>
		private readonly DefaultProjectModelNodeComparer _defaultNodeComparer = new DefaultProjectModelNodeComparer();

		/// <summary>
		/// The callback arrays are filled once in the constructor; extensions that appear later are
		/// not picked up by this instance.
		/// </summary>
		private readonly NavigatorRenderingCallback[] _extendedRenderingCallbacks;

		private readonly NavigatorControlFilterCallback[] _extendedFilterCallbacks;

		private readonly NavigatorIconCallback[] _extendedIconCallbacks;

		private readonly NavigatorProjectRenderingCallback[] _projectRenderingCallbacks;

		private readonly NavigatorActionButtonCallback[] _actionButtonCallbacks;

		#endregion

		#region " Lifetime Management "

		public TreeTableModel(INavigatorControl control)
		{
			#region " check parameters "

			if (control == null)
				throw new ArgumentNullException("control");

			#endregion

			_control = control;

			// Each extension may contribute one callback of each kind; nulls are skipped so the
			// Call methods can invoke every entry without checks.
			LList<NavigatorRenderingCallback> extendedRenderingCallbacks = new LList<NavigatorRenderingCallback>();
			LList<NavigatorControlFilterCallback> extendedFilterCallbacks = new LList<NavigatorControlFilterCallback>();
			LList<NavigatorIconCallback> extendedIconCallbacks = new LList<NavigatorIconCallback>();
			LList<NavigatorProjectRenderingCallback> projectRenderingCallbacks = new LList<NavigatorProjectRenderingCallback>();
			LList<NavigatorActionButtonCallback> actionButtonCallbacks = new LList<NavigatorActionButtonCallback>();
			INavigatorControlObjectNodeRenderer optionalObjectNodeRenderer = null;

			foreach (INavigatorControlExtension? navigatorControlExtension in APEnvironment.NavigatorControlExtensions)
			{
				NavigatorRenderingCallback? extendedRenderingCallback = navigatorControlExtension.GetAdditionalRenderingCallback(_control);
				if (extendedRenderingCallback != null)
					extendedRenderingCallbacks.Add(extendedRenderingCallback);

				NavigatorControlFilterCallback? extendedFilterCallback = navigatorControlExtension.GetAdditionalFilterCallback(_control);
				if (extendedFilterCallback != null)
					extendedFilterCallbacks.Add(extendedFilterCallback);

				// The further callback kinds come only from extensions that implement the numbered
				// interfaces, each tested separately so an extension can implement any subset.
				INavigatorControlExtension2? navigatorControlExtension2 = navigatorControlExtension as INavigatorControlExtension2;
				if (navigatorControlExtension2 != null)
				{
					// scope for variable declarations
					{
						NavigatorIconCallback? extendedIconCallback = navigatorControlExtension2.GetAdditionalIconCallback(_control);
						if (extendedIconCallback != null)
							extendedIconCallbacks.Add(extendedIconCallback);
					}
				}

				INavigatorControlExtension3? navigatorControlExtension3 = navigatorControlExtension as INavigatorControlExtension3;
				if (navigatorControlExtension3 != null)
				{
					// scope for variable declarations
					{
						NavigatorProjectRenderingCallback projectRenderingCallback = navigatorControlExtension3.GetProjectRenderingCallback(_control);
						if (projectRenderingCallback != null)
							projectRenderingCallbacks.Add(projectRenderingCallback);
					}
				}

				INavigatorControlExtension4? navigatorControlExtension4 = navigatorControlExtension as INavigatorControlExtension4;
				if (navigatorControlExtension4 != null)
				{
					// scope for variable declarations
					{
						NavigatorActionButtonCallback actionButtonCallback = navigatorControlExtension4.GetAdditionalActionButtonCallback(_control);
						if (actionButtonCallback != null)
							actionButtonCallbacks.Add(actionButtonCallback);
					}
				}

				INavigatorControlExtension5? navigatorControlExtension5 = navigatorControlExtension as INavigatorControlExtension5;
				// The first non-null renderer wins; once one is found, later extensions are not
				// asked.
				if (navigatorControlExtension5 != null && optionalObjectNodeRenderer == null)
					optionalObjectNodeRenderer = navigatorControlExtension5.GetObjectNodeRenderer(_control);
			}

			_extendedRenderingCallbacks = extendedRenderingCallbacks.ToArray();
			_extendedFilterCallbacks = extendedFilterCallbacks.ToArray();
			_extendedIconCallbacks = extendedIconCallbacks.ToArray();
			_projectRenderingCallbacks = projectRenderingCallbacks.ToArray();
			_actionButtonCallbacks = actionButtonCallbacks.ToArray();

			// Registers the single tree column, whose renderer receives the chosen object node
			// renderer (possibly null) and this model.
			this.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, new ObjectNodeRenderer(optionalObjectNodeRenderer, _renderingCallbackData, this), ObjectNodeEditor.Singleton, true);
		}

		#endregion

		#region " Methods "

		/// <summary>
		/// Subscribes to environment-wide events; pair it with DetachFromEvents, because the event
		/// sources hold references to these handlers until they are removed.
		/// </summary>
		public void AttachToEvents()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
			((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).ProjectSaved += OnProjectSaved;
			s_messageIndicatorService.ObjectChanged += OnMessageIndicatorServiceObjectChanged;
		}

		public void DetachFromEvents()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
			((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).ProjectSaved -= OnProjectSaved;
			s_messageIndicatorService.ObjectChanged -= OnMessageIndicatorServiceObjectChanged;
		}

		#endregion

		#region " Properties "

		public Guid StructuredViewGuid
		{
			get { return _structuredViewGuid; }
		}

		/// <summary>
		/// Sort settings live on the comparer from NodeComparer, so after Refill swaps the project
		/// model the value may come from a different comparer.
		/// </summary>
		public bool SortByType
		{
			get { return this.NodeComparer.SortByType; }
			set { this.NodeComparer.SortByType = value; }
		}

		public bool SortAscending
		{
			get { return this.NodeComparer.SortAscending; }
			set { this.NodeComparer.SortAscending = value; }
		}

		public bool ReadOnly
		{
			get { return _bReadOnly; }
			set { _bReadOnly = value; }
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// Resolves the handle to use: a fixed handle is returned as is; -1 follows the current
		/// primary project and gives -1 if none is open; -2 or any other negative gives -1. E.g.
		/// _nProjectHandle = -1 with a primary project of handle 3 returns 3.
		/// </summary>
		public int GetEffectiveProjectHandle()
		{
			if (_nProjectHandle >= 0)
				return _nProjectHandle;
			else if (_nProjectHandle == -1)
			{
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				if (primaryProject == null)
					return -1;
				else
					return primaryProject.Handle;
			}
			else
				return -1;
		}

		/// <summary>
		/// Returns null when the object is not displayed, since TryGetValue leaves node at its
		/// default on a miss.
		/// </summary>
		public ObjectNode GetObjectNode(Guid objectGuid)
		{
			ObjectNode? node;
			_objectNodes.TryGetValue(objectGuid, out node);
			return node;
		}

		/// <summary>
		/// Looks up the project model rather than the tree, so it also finds objects hidden by
		/// filters; null before Refill.
		/// </summary>
		public IProjectModelNode GetPMNode(Guid objectGuid)
		{
			if (_projectModel != null)
				return _projectModel.GetNode(objectGuid);
			else
				return null;
		}

		#endregion

		#region " SetContentCallback "

		/// <summary>
		/// Clear runs first so the old model's events are unhooked before the new settings apply;
		/// the tree stays empty until Refill is called.
		/// </summary>
		public void SetContent(int nProjectHandle, Guid structuredViewGuid, NavigatorControlFilterCallback? callback, object? callbackData)
		{
			Clear();
			_nProjectHandle = nProjectHandle;
			_structuredViewGuid = structuredViewGuid;
			_callback = callback;
			_callbackData = callbackData;
		}

		#endregion

		#region " RenderingCallback"

		/// <summary>
		/// Only stored; the values take effect on the next CallRenderingCallback.
		/// </summary>
		public void SetRenderingCallback(NavigatorRenderingCallback? renderingCallback, object? renderingCallbackData)
		{
			_renderingCallback = renderingCallback;
			_renderingCallbackData = renderingCallbackData;
		}

		public NavigatorControlFilterCallback? Callback
		{
			get { return _callback; }
		}

		public NavigatorControlAddObjectFilterCallback? AddObjectFilterCallback
		{
			get { return _addObjectFilterCallback; }
			set { _addObjectFilterCallback = value; }
		}

		public object? CallbackData
		{
			get { return _callbackData; }
		}

		public NavigatorRenderingCallback? RenderingCallback
		{
			get { return _renderingCallback; }
		}

		public object? RenderingCallbackData
		{
			get { return _renderingCallbackData; }
		}

		/// <summary>
		/// Applies callbacks in a fixed order: the one set by SetRenderingCallback, then each
		/// extension rendering callback, then each icon callback. Because values are passed by ref,
		/// later callbacks see and can override earlier changes; only the icon callbacks receive
		/// the icon.
		/// </summary>
		public void CallRenderingCallback(IMetaObjectStub? metaObject, ref Image? icon, ref string? stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[]? decoratingIcons)
		{
			if (_renderingCallback != null)
				_renderingCallback(_control, metaObject, _renderingCallbackData, ref stText, ref foreColor, ref backColor, ref fontStyle, ref decoratingIcons);

			foreach (NavigatorRenderingCallback? extendedRenderingCallback in _extendedRenderingCallbacks)
				extendedRenderingCallback(_control, metaObject, _renderingCallbackData, ref stText, ref foreColor, ref backColor, ref fontStyle, ref decoratingIcons);

			foreach (NavigatorIconCallback? extendedIconCallback in _extendedIconCallbacks)
				extendedIconCallback(_control, metaObject, null, ref icon);
		}

		/// <summary>
		/// Project-row counterpart: only the extension project rendering callbacks take part, each
		/// seeing the values left by the previous one.
		/// </summary>
		public void CallRenderingCallback(int nProjectHandle, ref string? stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[]? decoratingIcons)
		{
			foreach (NavigatorProjectRenderingCallback? projectRenderingCallback in _projectRenderingCallbacks)
				projectRenderingCallback(_control, nProjectHandle, ref stText, ref foreColor, ref backColor, ref fontStyle, ref decoratingIcons);
		}

		/// <summary>
		/// Each action button callback may replace or extend the arrays left by the previous one.
		/// </summary>
		public void CallActionButtonCallback(IMetaObjectStub? metaObject, ref Icon[]? actionButtonIcons, ref NavigatorActionButtonExecuteCallback[]? actionButtonExecuteCallbacks)
		{
			foreach (NavigatorActionButtonCallback? actionButtonCallback in _actionButtonCallbacks)
				actionButtonCallback(_control, metaObject, null, ref actionButtonIcons, ref actionButtonExecuteCallbacks);
		}

		public void CallActionButtonCallback(int projectHandle, ref Icon[]? actionButtonIcons, ref NavigatorActionButtonExecuteCallback[]? actionButtonExecuteCallbacks)
		{
			foreach (NavigatorActionButtonCallback? actionButtonCallback in _actionButtonCallbacks)
				actionButtonCallback(_control, null, null, ref actionButtonIcons, ref actionButtonExecuteCallbacks);
		}

		#endregion

		#region " ExcludedFromBuild "

		/// <summary>
		/// Refreshes _explicitlyExcludedFromBuild for one object and returns true only when its
		/// exclusion state changed. An object that no longer exists is dropped and reports false
		/// even if it had been excluded. The local flag from IBuildProperty3 takes precedence over
		/// ExcludeFromBuild; with no build property the object counts as included. E.g. excluded
		/// before and still excluded returns false; included before and now excluded returns true.
		/// </summary>
		private bool UpdateExcludeFromBuildInformation(int projectHandle, Guid objectGuid)
		{
			if (!((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).ExistsObject(projectHandle, objectGuid))
			{
				_explicitlyExcludedFromBuild.Remove(objectGuid);
				return false;
			}
			else
			{
				IMetaObjectStub metaObjectStub = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetMetaObjectStub(projectHandle, objectGuid);
				Debug.Assert(metaObjectStub != null);

				IBuildProperty? buildProperty = metaObjectStub.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
				IBuildProperty3? buildProperty3 = buildProperty as IBuildProperty3;
				bool excludeFromBuild;
				if (buildProperty3 != null) excludeFromBuild = buildProperty3.ExcludeFromBuildLocal;
				else if (buildProperty != null) excludeFromBuild = buildProperty.ExcludeFromBuild;
				else excludeFromBuild = false;

				bool wasExcluded = _explicitlyExcludedFromBuild.Contains(objectGuid);
				if (excludeFromBuild) _explicitlyExcludedFromBuild.Add(objectGuid);
				else _explicitlyExcludedFromBuild.Remove(objectGuid);

				// guid needs to be updated if the state has changed
				return excludeFromBuild != wasExcluded;
			}
		}

		#endregion

		#region " Content "

		/// <summary>
		/// Guards Refill against re-entry from events raised during it, and makes UpdateNodes queue
		/// additions instead of adding nodes mid-refill.
		/// </summary>
		private bool _inRefill;

		public void Refill()
		{
			if (_inRefill)
				return;

			// Declared outside the try so the finally block can restore the selection even when
			// the refill throws.
			List<Guid> previouslySelectedNodes = new List<Guid>();

			try
			{
				_inRefill = true;

				// The PM construction can change the selection: we store the old selection.
				StorePreviouslySelectedSVNodes(previouslySelectedNodes);

				RaiseBeginLengthyOperation();
				RaiseBeforeRefill();
				Clear();

				// With no resolvable project the tree stays empty after Clear, but the finally
				// block still raises AfterRefill and the closing events.
				int nProjectHandle = GetEffectiveProjectHandle();
				if (nProjectHandle >= 0)
				{
					// The single root row; every object node without a project-model parent hangs
					// under it.
					_topLevelNode = new TopLevelNode(this);
					base.UnderlyingModel.AddRootNode(_topLevelNode);

					_projectModel = null;

					// A provider may supply a custom model; when it is absent or returns null, the
					// default model over the structured view is used.
					if (ProjectModelProvider != null)
						_projectModel = ProjectModelProvider.CreateProjectModel(_control, nProjectHandle, _structuredViewGuid);

					if (_projectModel == null)
					{
						IStructuredView structuredView = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetStructuredView(nProjectHandle, _structuredViewGuid);
						Debug.Assert(structuredView != null);

						_projectModel = new DefaultProjectModel(structuredView);
					}

					_projectModel.NodeAdded += OnProjectModelNodeAdded;
					_projectModel.NodeRemoved += OnProjectModelNodeRemoved;
					_projectModel.NodeLoaded += OnProjectModelNodeLoaded;
					_projectModel.NodeModified += OnProjectModelNodeModified;
					_projectModel.NodeMoved += OnProjectModelNodeMoved;
					_projectModel.NodeRenamed += OnProjectModelNodeRenamed;

					// Handlers are attached per interface level so that Clear can detach exactly
					// the same set through the same casts.
					_undoMgr = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetUndoManager(nProjectHandle) as IUndoManager2;
					if (_undoMgr != null)
					{
						_undoMgr.BeforeBeginCompoundAction += _undoMgr_BeforeBeginCompoundAction;
						_undoMgr.AfterEndCompoundAction += _undoMgr_AfterEndCompoundAction;

						IUndoManager5? undoMgr5 = _undoMgr as IUndoManager5;
						if (undoMgr5 != null)
						{
							_undoMgr.ActionUndone += _undoMgr_ActionUndone;
							_undoMgr.ActionRedone += _undoMgr_ActionRedone;
							undoMgr5.BeforeActionUndo += _undoMgr_BeforeActionUndo;
							undoMgr5.BeforeActionRedo += _undoMgr_BeforeActionRedo;
						}

						IUndoManager6? undoMgr6 = _undoMgr as IUndoManager6;
						if (undoMgr6 != null)
						{
							undoMgr6.ActionUndoFailed += _undoMgr_ActionUndoFailed;
							undoMgr6.ActionRedoFailed += _undoMgr_ActionRedoFailed;
						}
					}

					// Exclusion state is seeded for every object before any node is built, so
					// later change events compare against a current baseline.
					foreach (Guid deviceGuid in ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetAllObjects(nProjectHandle))
						UpdateExcludeFromBuildInformation(nProjectHandle, deviceGuid);

					// Nodes are added without per-parent sorting or ObjectNodeAdded events; one
					// recursive Sort then orders the whole tree.
					foreach (IProjectModelNode pmNode in _projectModel.GetNodes())
						AddPMNode(pmNode, false, false);

					Sort();
				}
			}
			finally
			{
				// AfterRefill is raised before the selection is restored, and EndLengthyOperation
				// then balances the Begin raised in the try block.
				RaiseAfterRefill();

				// Re-apply the old selection if it's still possible.
				RestorePreviouslySelectedSVNodes(previouslySelectedNodes);

				RaiseEndLengthyOperation();
				_inRefill = false;
			}
		}

		/// <summary>
		/// Stores GUIDs rather than nodes, because Clear discards the old node objects.
		/// </summary>
		private void StorePreviouslySelectedSVNodes(List<Guid> previouslySelectedNodes)
		{
			foreach (ISVNode svNode in _control.SelectedSVNodes)
				previouslySelectedNodes.Add(svNode.ObjectGuid);
		}

		/// <summary>
		/// Matches by GUID against all current nodes; objects that no longer exist are simply not
		/// reselected, and an empty stored list leaves the selection untouched.
		/// </summary>
		private void RestorePreviouslySelectedSVNodes(List<Guid> previouslySelectedNodes)
		{
			if (previouslySelectedNodes.Count > 0)
			{
				// Get all the nodes that correspond to the previously selected ones.
				// Beware that some of them may have been deleted from the content.
				List<ISVNode> nodesToSelect = new List<ISVNode>();
				foreach (ISVNode svNode in _control.AllSVNodes)
				{
					if (previouslySelectedNodes.Contains(svNode.ObjectGuid))
						nodesToSelect.Add(svNode);
				}

				// Select them.
				_control.SelectedSVNodes = nodesToSelect.ToArray();
			}
		}

		// messages

		public IEnumerable<IAssociatedMessage> GetAssociatedMessages(Guid objectGuid)
		{
			// Uses the effective handle, so a model that follows the primary project also follows
			// it for messages.
			return s_messageIndicatorService.GetAssociatedMessages(this.GetEffectiveProjectHandle(), objectGuid);
		}

		public IAssociatedMessage SubMessagesAvailable(Guid objectGuid)
		{
			return s_messageIndicatorService.GetReferenceSubMessage(this.GetEffectiveProjectHandle(), objectGuid);
		}

		#endregion

		#region " UndoManager "

		/// <summary>
		/// Each end, undone, redone or failed handler closes the lengthy operation opened by the
		/// matching Before handler and replays the sorts deferred while the action ran.
		/// </summary>
		private void _undoMgr_AfterEndCompoundAction(object sender, EventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		private void _undoMgr_ActionRedone(object? sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		private void _undoMgr_ActionUndone(object? sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		/// <summary>
		/// Failures also end the deferred state, so a failed undo or redo does not leave sorting
		/// suspended.
		/// </summary>
		private void _undoMgr_ActionRedoFailed(object? sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		private void _undoMgr_ActionUndoFailed(object? sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		/// <summary>
		/// The flag is set after the begin event; from here on Sort only queues its requests.
		/// </summary>
		private void _undoMgr_BeforeBeginCompoundAction(object sender, EventArgs e)
		{
			RaiseBeginLengthyOperation();
			_bDuringCompoundOperation = true;
		}

		private void _undoMgr_BeforeActionRedo(object? sender, UndoEventArgs e)
		{
			RaiseBeginLengthyOperation();
			_bDuringCompoundOperation = true;
		}

		private void _undoMgr_BeforeActionUndo(object? sender, UndoEventArgs e)
		{
			RaiseBeginLengthyOperation();
			_bDuringCompoundOperation = true;
		}

		#endregion

		#region " CheckableNodes "

		public ITreeTableNode TopLevelNode
		{
			get { return _topLevelNode; }
		}

		/// <summary>
		/// A real change raises a whole-structure change so the view rebuilds all rows; setting the
		/// same value does nothing.
		/// </summary>
		public bool CheckableNodes
		{
			get { return _bCheckableNodes; }
			set
			{
				if (value != _bCheckableNodes)
				{
					_bCheckableNodes = value;
					RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
				}
			}
		}

		#endregion

		#region " Drag&Drop "

		/// <summary>
		/// Serializes the drag descriptor with a binary archive writer using Unicode strings;
		/// LoadDragData reads it back, so both sides depend on the same DragData layout.
		/// </summary>
		private static byte[] SaveDragData(DragData dd)
		{
			using (ChunkedMemoryStream memoryStream = new ChunkedMemoryStream())
			{
				IArchiveWriter archiveWriter = APEnvironment.CreateBinaryArchiveWriter();
				Debug.Assert(archiveWriter != null);
				archiveWriter.Initialize(memoryStream, Encoding.Unicode);
				archiveWriter.Save(dd);
				return memoryStream.ToArray();
			}
		}

		private static DragData LoadDragData(byte[] data)
		{
			using (ChunkedMemoryStream memoryStream = new ChunkedMemoryStream(data))
			{
				IArchiveReader archiveReader = APEnvironment.CreateBinaryArchiveReader();
				Debug.Assert(archiveReader != null);
				archiveReader.Initialize(memoryStream);
				return (DragData)archiveReader.Load();
			}
		}

		/// <summary>
		/// A read-only model lets only a single node be dragged; any other count yields null.
		/// </summary>
		public IDataObject NodesDrag(ObjectNode[] nodes)
		{
			#region " check parameters "

			if (nodes == null)
				throw new ArgumentNullException("nodes");

			#endregion

			if (_bReadOnly && nodes.Length != 1)
				return null;

			DragData dd = new DragData();
			// Process id and project handle let the drop side tell whether the drag stayed in this
			// process and project, which a move requires.
			dd.SourceProcessHandle = Process.GetCurrentProcess().Id;
			dd.SourceProjectHandle = GetEffectiveProjectHandle();
			dd.SourceStructuredViewGuid = _structuredViewGuid;
			dd.ObjectGuids = Array.ConvertAll(nodes, node => node.ObjectGuid);

			using (ChunkedMemoryStream memoryStream = new ChunkedMemoryStream())
			{
				// The serialized objects travel inside DragData.ObjectData, and the whole
				// descriptor is stored under the "NavigatorDragData" format.
				_projectModel.CopyToStream(ObjectNodesToPMNodes(nodes), memoryStream, true, true);
				dd.ObjectData = memoryStream.ToArray();
				byte[] dragData = SaveDragData(dd);

				DataObject dataObject = new DataObject("NavigatorDragData", dragData);
				IProjectModel2? projectModel2 = _projectModel as IProjectModel2;
				if (projectModel2 != null)
					projectModel2.CustomizeDataObject(dataObject);
				return dataObject;
			}
		}

		/// <summary>
		/// Copy is allowed for any navigator drag onto a node of a writable model; move also needs
		/// the same project and process. Foreign data only sets bForeignData. E.g. a drag from
		/// another process has a different process id, so only copy is allowed.
		/// </summary>
		public void DragOver(ITreeTableNode destinationNode, IDataObject dataObject, out bool bAllowMove, out bool bAllowCopy, out bool bForeignData)
		{
			bAllowMove = false;
			bAllowCopy = false;
			bForeignData = !dataObject.GetDataPresent("NavigatorDragData");

			if (_bReadOnly || destinationNode == null || bForeignData)
				return;

			bAllowCopy = true;
			DragData dragData = LoadDragData((byte[])dataObject.GetData("NavigatorDragData"));
			bAllowMove = dragData.SourceProjectHandle == GetEffectiveProjectHandle() && dragData.SourceProcessHandle == Process.GetCurrentProcess().Id;
		}

		/// <summary>
		/// Returns the dragged GUIDs, or null when nothing was dropped, and reports through
		/// bHasBeenEffective whether the project changed. An IProjectModel2 gets the first chance
		/// to handle the data; if it returns GUIDs they are reported as effective without further
		/// checks.
		/// </summary>
		public Guid[] DragDrop(ITreeTableNode destinationNode, IDataObject dataObject, bool bMove, out bool bHasBeenEffective)
		{
			if (_bReadOnly)
			{
				bHasBeenEffective = false;
				return null;
			}

			IProjectModel2? projectModel2 = _projectModel as IProjectModel2;
			if (projectModel2 != null)
			{
				Guid[] objectGuids = projectModel2.EvaluateDataObject(dataObject);
				if (objectGuids != null)
				{
					bHasBeenEffective = true;
					return objectGuids;
				}
			}

			// Timestamp taken before any change; a drop counts as effective only if the project's
			// last-change time differs afterwards.
			DateTime lastChangeBeforeDrag = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetLastChange(GetEffectiveProjectHandle());

			DragData? dragData = null;
			bool bMustBeProcessedManually = false;
			if (dataObject.GetDataPresent("NavigatorDragData") && destinationNode != null)
			{
				dragData = LoadDragData((byte[])dataObject.GetData("NavigatorDragData"));

				// Rejects dropping an object onto itself or any of its descendants by walking up
				// from the destination. E.g. dragging A onto A's grandchild finds A among the
				// ancestors and returns null.
				foreach (Guid objectGuid in dragData.ObjectGuids)
				{
					for (ObjectNode? parent = destinationNode as ObjectNode; parent != null; parent = parent.ObjectNodeParent)
					{
						if (objectGuid == parent.ObjectGuid)
						{
							bHasBeenEffective = false;
							return null;
						}
					}
				}

				if (dragData.SourceProjectHandle != GetEffectiveProjectHandle() || dragData.SourceProcessHandle != Process.GetCurrentProcess().Id)
				{
					// foreign Drag&Drop -> move is not allowed
					bMove = false;
				}

				// A move is a removal from the project model followed by pasting the serialized
				// copy, and needs the cut permission when the command manager can check it.
				if (bMove)
				{
					ICommandManager4? cmdMgr = APEnvironment.Engine.CommandManager as ICommandManager4;
					if (cmdMgr != null && !cmdMgr.CheckPermission(_3S.ElreVia.NavigatorControl.NavigatorControl.GUID_EDITCUT, false))
					{
						bHasBeenEffective = false;
						return null;
					}

					LList<IProjectModelNode> pmNodesToRemove = new LList<IProjectModelNode>(dragData.ObjectGuids.Length);
					foreach (Guid objectGuid in dragData.ObjectGuids)
					{
						IProjectModelNode node = _projectModel.GetNode(objectGuid);
						if (node != null)
							pmNodesToRemove.Add(node);
					}
					_projectModel.Remove(pmNodesToRemove.ToArray());
				}

				// Re-read after the removal, so the effective check reflects only the paste.
				lastChangeBeforeDrag = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetLastChange(GetEffectiveProjectHandle());

				ObjectNode? destObjectNode = destinationNode as ObjectNode;
				// Dropping on a non-object node uses the project-model node for the empty GUID as
				// parent.
				IProjectModelNode parentNode = destObjectNode != null ? GetPMNode(destObjectNode.ObjectGuid) : GetPMNode(System.Guid.Empty);

				using (ChunkedMemoryStream memoryStream = new ChunkedMemoryStream(dragData.ObjectData))
				{
					_projectModel.PasteFromStream(parentNode, memoryStream, true, out bMustBeProcessedManually);
				}
			}

			DateTime lastChangeAfterDrag = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetLastChange(GetEffectiveProjectHandle());
			// A paste the model must finish manually is reported as not effective even if it
			// changed the project.
			bHasBeenEffective = (lastChangeBeforeDrag != lastChangeAfterDrag) && !bMustBeProcessedManually;
			// Null when the data was not navigator data or no destination was given.
			return dragData?.ObjectGuids;
		}

		#endregion

		#region " Model Activity "

		public event EventHandler? BeginLengthyOperation;

		public event EventHandler? EndLengthyOperation;

		public event EventHandler? BeforeRefill;

		public event EventHandler? AfterRefill;

		public event ObjectNodeEventHandler? ObjectNodeAdded;

		public event EventHandler? BeforeSort;

		public event EventHandler? AfterSort;

		/// <summary>
		/// Refill runs for any negative handle; with -2 it resolves to no project and leaves the
		/// tree empty.
		/// </summary>
		private void OnPrimaryProjectSwitched(IProject? oldProject, IProject? newProject)
		{
			if (_nProjectHandle < 0)
				Refill();
		}

		private void OnProjectModelNodeAdded(object? sender, ProjectModelNodeEventArgs e)
		{
			#region " check parameters "

			if (e == null)
				throw new ArgumentNullException("e");

			if (e.Node == null)
				throw new ArgumentException("e.Node is null.", "e");

			#endregion

			if (GetObjectNode(e.Node.ObjectGuid) != null)
			{
				// Already added. This may happen in some situations involving Undo.
				return;
			}

			// Exclusion state is refreshed before the node is built; the new node is sorted into
			// its parent and announced via ObjectNodeAdded.
			UpdateExcludeFromBuildInformation(e.Node.ProjectHandle, e.Node.ObjectGuid);

			AddPMNode(e.Node, true, true);
		}

		private void OnProjectModelNodeRemoved(object? sender, ProjectModelNodeEventArgs e)
		{
			#region " check parameters "

			if (e == null)
				throw new ArgumentNullException("e");

			if (e.Node == null)
				throw new ArgumentException("e.Node is null.", "e");

			#endregion

			// Refreshed before removal; for an object already gone this drops it from the
			// exclusion set.
			UpdateExcludeFromBuildInformation(e.Node.ProjectHandle, e.Node.ObjectGuid);

			RemovePMNode(e.Node, true);
		}

		private void OnProjectModelNodeLoaded(object? sender, ProjectModelNodeEventArgs e)
		{
			#region " check parameters "

			if (e == null)
				throw new ArgumentNullException("e");

			if (e.Node == null)
				throw new ArgumentException("e.Node is null.", "e");

			#endregion

			// Loading only queues a redraw for the next ProcessQueuedNodesToUpdate.
			_pendingUpdates.Add(e.Node.ObjectGuid);
		}

		/// <summary>
		/// Queues every descendant at any depth; called when an object's exclusion state flips.
		/// </summary>
		private void RecursivelyUpdateChildNodes(IProjectModelNode node)
		{
			foreach (IProjectModelNode childNode in node.GetChildNodes())
			{
				_pendingUpdates.Add(childNode.ObjectGuid);
				RecursivelyUpdateChildNodes(childNode);
			}
		}

		private void OnProjectModelNodeModified(object? sender, ProjectModelNodeEventArgs e)
		{
			#region " check parameters "

			if (e == null)
				throw new ArgumentNullException("e");

			if (e.Node == null)
				throw new ArgumentException("e.Node is null.", "e");

			#endregion

			_pendingUpdates.Add(e.Node.ObjectGuid);

			if (UpdateExcludeFromBuildInformation(e.Node.ProjectHandle, e.Node.ObjectGuid))
				RecursivelyUpdateChildNodes(e.Node);

			// A parent with ordered sub-objects re-sorts its direct children at once, or queues
			// that during compound actions.
			if (e.Node.SVNode.OrderedSubObjects)
			{
				ITreeTableNode? node = GetObjectNode(e.Node.ObjectGuid);
				if (node != null)
					Sort(node, false);
			}
		}

		private void OnProjectModelNodeMoved(object? sender, ProjectModelNodeEventArgs e)
		{
			#region " check parameters "

			if (e == null)
				throw new ArgumentNullException("e");

			if (e.Node == null)
				throw new ArgumentException("e.Node is null.", "e");

			#endregion

			// Handled as remove plus add, so the node and its subtree are rebuilt under the new
			// parent and sorted there, without raising ObjectNodeAdded.
			RemovePMNode(e.Node, true);
			AddPMNode(e.Node, true, false);
		}

		private void OnProjectModelNodeRenamed(object? sender, ProjectModelNodeEventArgs e)
		{
			#region " check parameters "

			if (e == null)
				throw new ArgumentNullException("e");

			if (e.Node == null)
				throw new ArgumentException("e.Node is null.", "e");

			#endregion

			// A rename queues a redraw and a non-recursive sort of the parent, or of the top level
			// for root objects, left to ProcessQueuedNodesToSort.
			_pendingUpdates.Add(e.Node.ObjectGuid);
			if (e.Node.ParentNode != null)
				_pendingSorts[e.Node.ParentNode.ObjectGuid] = false;
			else
				_pendingSorts[Guid.Empty] = false;
		}

		/// <summary>
		/// Only the top-level row is refreshed after a save.
		/// </summary>
		private void OnProjectSaved(object? sender, ProjectSavedEventArgs e)
		{
			if (_topLevelNode != null)
				RaiseChanged(new TreeTableModelEventArgs(_topLevelNode.Parent, _topLevelNode.Index, _topLevelNode));
		}

		private void OnMessageIndicatorServiceObjectChanged(object? sender, MessageIndicatorServiceObjectChangedEventArgs e)
		{
			// trigger a redraw
			if (e.ProjectHandle == this.GetEffectiveProjectHandle())
				this._pendingUpdates.Add(e.ObjectGuid);
		}

		/// <summary>
		/// Creates the node, registers it, adds missing children first, then inserts it into its
		/// parent and raises RaiseInserted. Objects rejected by CheckDisplayObject are skipped
		/// together with their whole subtree. If the parent object is not displayed, the node is
		/// registered but inserted into no parent.
		/// </summary>
		private void AddPMNode(IProjectModelNode pmNode, bool sort, bool raiseObjectNodeAdded)
		{
			#region " check parameters "

			Debug.Assert(pmNode != null);

			#endregion

			if (!CheckDisplayObject(pmNode.ObjectGuid))
				return;

			ITreeTableNode? parent;
			if (pmNode.ParentNode != null)
				parent = GetObjectNode(pmNode.ParentNode.ObjectGuid);
			else
				parent = _topLevelNode;

			ObjectNode? node = new ObjectNode(this, pmNode.ObjectGuid, parent);
			_objectNodes[pmNode.ObjectGuid] = node;

			// Children are copied to an array first, so the recursion works on a snapshot of the
			// child list.
			IProjectModelNode[] childNodes = System.Linq.Enumerable.ToArray(pmNode.GetChildNodes());
			foreach (IProjectModelNode childNode in childNodes)
			{
				// Skips children already registered, which avoids duplicate nodes when a subtree
				// is added again.
				if (GetObjectNode(childNode.ObjectGuid) == null)
					AddPMNode(childNode, sort, false);
			}

			if (pmNode.ParentNode == null)
			{
				int index = _topLevelNode.AddChild(pmNode.ObjectGuid);
				base.UnderlyingModel.RaiseInserted(new TreeTableModelEventArgs(_topLevelNode, index, node));

				if (sort)
					Sort(_topLevelNode, false);
			}
			else
			{
				ObjectNode? parentNode = GetObjectNode(pmNode.ParentNode.ObjectGuid);
				if (parentNode != null)
				{
					int index = parentNode.AddChild(pmNode.ObjectGuid);
					base.UnderlyingModel.RaiseInserted(new TreeTableModelEventArgs(parentNode, index, node));

					if (sort)
						Sort(parentNode, false);
				}
			}

			// Only the outermost call can raise ObjectNodeAdded; recursive calls pass false.
			if (raiseObjectNodeAdded && node != null)
				RaiseObjectNodeAdded(new ObjectNodeEventArgs(node));
		}

		/// <summary>
		/// Unregisters the node and, recursively, every descendant, but only the outermost node is
		/// detached in the view, since its children go with it. Objects with no registered node are
		/// ignored together with their subtree.
		/// </summary>
		private void RemovePMNode(IProjectModelNode pmNode, bool removeFromModel)
		{
			#region " check parameters "

			Debug.Assert(pmNode != null);

			#endregion

			ObjectNode? node;
			_objectNodes.TryGetValue(pmNode.ObjectGuid, out node);
			if (node != null)
			{
				_objectNodes.Remove(pmNode.ObjectGuid);

				foreach (IProjectModelNode childNode in pmNode.GetChildNodes())
					RemovePMNode(childNode, false);

				if (removeFromModel)
				{
					// The parent may be an object node, the top level node or the model's sentinel
					// root, and each case uses its own removal call.
					ObjectNode? parent = node.Parent as ObjectNode;
					if (parent != null)
					{
						Debug.Assert(parent != null);

						int index = parent.GetIndex(node);
						if (index >= 0)
						{
							parent.RemoveChildAt(index);
							base.UnderlyingModel.RaiseRemoved(new TreeTableModelEventArgs(parent, index, node));
						}
					}
					else // Try top level node.
					{
						TopLevelNode? topLevel = node.Parent as TopLevelNode;
						if (topLevel != null)
						{
							Debug.Assert(topLevel != null);

							int index = topLevel.GetIndex(node);
							if (index >= 0)
							{
								topLevel.RemoveChildAt(index);
								base.UnderlyingModel.RaiseRemoved(new TreeTableModelEventArgs(topLevel, index, node));
							}
						}
						else // Try root node.
						{
							int index = base.UnderlyingModel.Sentinel.GetIndex(node);
							if (index >= 0)
								base.UnderlyingModel.RemoveRootNode(index);
						}
					}
				}
			}
		}

		/// <summary>
		/// Empties the view and the node map, unhooks and disposes the project model, then unhooks
		/// the undo manager; the exclusion, pending-update and pending-sort collections are left as
		/// they are.
		/// </summary>
		internal void Clear()
		{
			try
			{
				RaiseBeginLengthyOperation();

				base.UnderlyingModel.ClearRootNodes();
				_objectNodes.Clear();

				if (_projectModel != null)
				{
					_projectModel.NodeAdded -= OnProjectModelNodeAdded;
					_projectModel.NodeRemoved -= OnProjectModelNodeRemoved;
					_projectModel.NodeLoaded -= OnProjectModelNodeLoaded;
					_projectModel.NodeModified -= OnProjectModelNodeModified;
					_projectModel.NodeMoved -= OnProjectModelNodeMoved;
					_projectModel.NodeRenamed -= OnProjectModelNodeRenamed;

					_projectModel.Dispose();
					_projectModel = null;
				}

				if (_undoMgr != null)
				{
					_undoMgr.BeforeBeginCompoundAction -= _undoMgr_BeforeBeginCompoundAction;
					_undoMgr.AfterEndCompoundAction -= _undoMgr_AfterEndCompoundAction;

					// Casts mirror those in Refill so each handler is removed from the interface
					// it was added through.
					IUndoManager5? undoMgr5 = _undoMgr as IUndoManager5;
					if (undoMgr5 != null)
					{
						_undoMgr.ActionUndone -= _undoMgr_ActionUndone;
						_undoMgr.ActionRedone -= _undoMgr_ActionRedone;
						undoMgr5.BeforeActionUndo -= _undoMgr_BeforeActionUndo;
						undoMgr5.BeforeActionRedo -= _undoMgr_BeforeActionRedo;
					}

					IUndoManager6? undoMgr6 = _undoMgr as IUndoManager6;
					if (undoMgr6 != null)
					{
						undoMgr6.ActionUndoFailed -= _undoMgr_ActionUndoFailed;
						undoMgr6.ActionRedoFailed -= _undoMgr_ActionRedoFailed;
					}

					_undoMgr = null;
				}
			}
			finally
			{
				RaiseEndLengthyOperation();
			}
		}

		/// <summary>
		/// Does nothing before SetContent; otherwise sorts the whole tree recursively from the top
		/// level node.
		/// </summary>
		public void Sort()
		{
			if (_nProjectHandle == -2)
				return;

			Sort(_topLevelNode, true);
		}

		/// <summary>
		/// During a compound action the request is stored in _pendingSorts under the node's GUID,
		/// or Guid.Empty for the top level, and other node types are dropped. Otherwise the sort
		/// runs at once, wrapped in lengthy-operation and sort events that are raised even if it
		/// throws.
		/// </summary>
		private void Sort(ITreeTableNode node, bool bRecursive)
		{
			if (_bDuringCompoundOperation)
			{
				ObjectNode? objectNode = node as ObjectNode;
				if (objectNode != null)
					_pendingSorts[objectNode.ObjectGuid] = bRecursive;
				else if (node is TopLevelNode)
					_pendingSorts[Guid.Empty] = bRecursive;
			}
			else
			{
				try
				{
					RaiseBeginLengthyOperation();
					RaiseBeforeSort();
					base.Sort(node, bRecursive, new ObjectNodeComparer(this));
				}
				finally
				{
					RaiseAfterSort();
					RaiseEndLengthyOperation();
				}
			}
		}

		/// <summary>
		/// Works on a copy of the queue; each sort failure is swallowed so the remaining sorts
		/// still run, keys whose node no longer exists are skipped, and the queue is cleared at the
		/// end.
		/// </summary>
		private void ProcessQueuedNodesToSort()
		{
			// Trigger sorting, if something is queued.
			LDictionary<Guid, bool> tmp = new LDictionary<Guid, bool>(_pendingSorts);
			try
			{
				RaiseBeginLengthyOperation();
				RaiseBeforeSort();
				foreach (KeyValuePair<Guid, bool> kvp in tmp)
				{
					try
					{
						ITreeTableNode? node;
						if (kvp.Key != Guid.Empty)
							node = GetObjectNode(kvp.Key);
						else
							node = _topLevelNode;
						if (node != null)
							base.Sort(node, kvp.Value, new ObjectNodeComparer(this));
					}
					catch
					{
					}
				}
			}
			finally
			{
				RaiseAfterSort();
				RaiseEndLengthyOperation();
			}
			_pendingSorts.Clear();
		}

		/// <summary>
		/// Shows an object only if it exists in the effective project and the content filter and
		/// every extension filter accept it; the first rejecting filter ends the check, and all
		/// filters receive the data given to SetContent.
		/// </summary>
		public bool CheckDisplayObject(Guid objectGuid)
		{
			int nProjectHandle = GetEffectiveProjectHandle();
			if (nProjectHandle >= 0 && ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).ExistsObject(nProjectHandle, objectGuid))
			{
				IMetaObjectStub metaObject = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetMetaObjectStub(nProjectHandle, objectGuid);
				Debug.Assert(metaObject != null);

				// check callback
				if (_callback != null)
				{
					if (!_callback(_control, metaObject, _callbackData))
						return false;
				}

				foreach (NavigatorControlFilterCallback? extendedFilterCallback in _extendedFilterCallbacks)
				{
					if (!extendedFilterCallback(_control, metaObject, _callbackData))
						return false;
				}

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Queues redraws instead of raising changes at once; ProcessQueuedNodesToUpdate later
		/// forces them.
		/// </summary>
		public void UpdateNodes(Guid[] objectGuids)
		{
			this.UpdateNodes(objectGuids, false);
		}

		/// <summary>
		/// For each GUID picks one action: remove a displayed node the filters now reject; add a
		/// hidden node now accepted; refresh an existing node; or refresh the top level row for the
		/// empty GUID. With bForce false refreshes are queued, with true they are raised. Any
		/// exception ends the loop silently.
		/// </summary>
		private void UpdateNodes(IEnumerable<Guid> objectGuids, bool bForce)
		{
			#region " check parameters "

			if (objectGuids == null)
				throw new ArgumentNullException("objectGuids");

			#endregion

			try
			{
				foreach (Guid objectGuid in objectGuids)
				{
					bool bDisplay = CheckDisplayObject(objectGuid);
					ObjectNode? node = GetObjectNode(objectGuid);
					IProjectModelNode? pmNode = _projectModel?.GetNode(objectGuid);

					if (node != null && !bDisplay && pmNode != null)
					{
						RemovePMNode(pmNode, true);
					}
					else if (node == null && bDisplay && pmNode != null)
					{
						IMetaObjectStub metaObject = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetMetaObjectStub(pmNode.ProjectHandle, pmNode.ObjectGuid);
						// The add goes ahead only when the tree parent agrees with the object's
						// recorded parent: a child whose project-model parent is X is added only
						// if its meta object also names X, and root objects need Guid.Empty.
						if ((pmNode.ParentNode != null && pmNode.ParentNode.ObjectGuid == metaObject.ParentObjectGuid) || (pmNode.ParentNode == null && System.Guid.Empty == metaObject.ParentObjectGuid))
						{
							if (!_inRefill)
							{
								AddPMNode(pmNode, true, true);
							}
							else
							{
								// During Refill the add is postponed to the update queue.
								_pendingUpdates.Add(objectGuid);
							}
						}
					}
					else if (node != null)
					{
						if (bForce)
							RaiseChanged(new TreeTableModelEventArgs(node.Parent, node.Index, node));
						else
							_pendingUpdates.Add(objectGuid);
					}
					else
					{
						// The empty GUID stands for the top level row.
						Guid projectGuid = Guid.Empty;
						if (projectGuid.Equals(objectGuid))
						{
							if (bForce)
								RaiseChanged(new TreeTableModelEventArgs(null, 0, _topLevelNode));
							else
								_pendingUpdates.Add(objectGuid);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Forces a refresh of every queued GUID, then clears the queue even if processing throws.
		/// </summary>
		public void ProcessQueuedNodesToUpdate()
		{
			if (_pendingUpdates.Count > 0)
			{
				try
				{
					RaiseBeginLengthyOperation();
					UpdateNodes(_pendingUpdates, true);
				}
				finally
				{
					_pendingUpdates.Clear();
					RaiseEndLengthyOperation();
				}
			}
		}

		#endregion

		#region " Copy "

		/// <summary>
		/// Writes the serialized nodes both to the clipboard as a byte array and to a file in the
		/// temp folder, which Paste reads when the clipboard data comes back null. SetDataObject
		/// retries up to 20 times 500 ms apart, and with copy set to false the data is not kept
		/// after the application exits.
		/// </summary>
		public void Copy(ObjectNode[] nodes)
		{
			if (_bReadOnly)
				return;

			#region " check parameters "

			if (nodes == null)
				throw new ArgumentNullException("nodes");

			#endregion

			using (ChunkedMemoryStream memoryStream = new ChunkedMemoryStream())
			{
				_projectModel.CopyToStream(ObjectNodesToPMNodes(nodes), memoryStream, false, true);
				byte[] data = memoryStream.ToArray();
				Clipboard.SetDataObject(data, false, 20, 500);
				AuthFile.WriteAllBytes(GetClipboardFileName(), data);
			}
		}

		#endregion

		#region " Paste "

		/// <summary>
		/// Any clipboard error is treated as nothing to paste.
		/// </summary>
		public bool CanPaste
		{
			get
			{
				try
				{
					IDataObject? dataObject = Clipboard.GetDataObject();
					return !_bReadOnly && dataObject != null && dataObject.GetDataPresent(typeof(byte[]));
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// The clipboard read is retried while it throws ExternalException, up to 10 more times
		/// with 500 ms pauses, then rethrown. A null root passes a null parent to PasteFromStream.
		/// bHasBeenEffective compares the project's last-change time before and after, and is set
		/// even when the paste throws.
		/// </summary>
		public void Paste(ObjectNode newRootNode, out bool bHasBeenEffective)
		{
			DateTime lastChangeBeforePaste = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetLastChange(GetEffectiveProjectHandle());
			try
			{
				IDataObject? dataObject = null;
				int count = 10;
				bool retry = true;
				while (retry)
				{
					try
					{
						dataObject = Clipboard.GetDataObject();
						retry = false;
					}
					catch (ExternalException)
					{
						if (count > 0)
						{
							count--;
							System.Threading.Thread.Sleep(500);
						}
						else
						{
							throw;
						}
					}
				}
				if (!_bReadOnly && dataObject != null && dataObject.GetDataPresent(typeof(byte[])))
				{
					IProjectModelNode? parentNode = newRootNode != null ? GetPMNode(newRootNode.ObjectGuid) : null;
					byte[]? data = (byte[])dataObject.GetData(typeof(byte[]));
					bool bMustBeProcessedManually;
					if (data != null)
					{
						using (ChunkedMemoryStream memoryStream = new ChunkedMemoryStream(data))
						{
							_projectModel.PasteFromStream(parentNode, memoryStream, false, out bMustBeProcessedManually);
						}
					}
					else if (AuthFile.Exists(GetClipboardFileName()))
					{
						using (AuthFileStream memoryStream = AuthFile.OpenRead(GetClipboardFileName()))
						{
							_projectModel.PasteFromStream(parentNode, memoryStream, false, out bMustBeProcessedManually);
						}
					}
				}
				DateTime lastChangeAfterPaste = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetLastChange(GetEffectiveProjectHandle());
				bHasBeenEffective = (lastChangeBeforePaste != lastChangeAfterPaste);
			}
			catch
			{
				DateTime lastChangeAfterPaste = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)(APEnvironment.ObjectMgr)).GetLastChange(GetEffectiveProjectHandle());
				bHasBeenEffective = (lastChangeBeforePaste != lastChangeAfterPaste);
				throw;
			}
		}

		#endregion

		#region " Delete "

		/// <summary>
		/// Deletes through the project model; a read-only model ignores the call.
		/// </summary>
		public void Delete(ObjectNode[] nodes)
		{
			if (_bReadOnly)
				return;

			#region " check parameters "

			if (nodes == null)
				throw new ArgumentNullException("nodes");

			#endregion

			_projectModel.Remove(ObjectNodesToPMNodes(nodes));
		}

		#endregion

		#region " Utilities "

		public void RaiseBeginLengthyOperation()
		{
			if (BeginLengthyOperation != null)
				BeginLengthyOperation(this, EventArgs.Empty);
		}

		public void RaiseEndLengthyOperation()
		{
			if (EndLengthyOperation != null)
				EndLengthyOperation(this, EventArgs.Empty);
		}

		private void RaiseBeforeRefill()
		{
			if (BeforeRefill != null)
				BeforeRefill(this, EventArgs.Empty);
		}

		private void RaiseAfterRefill()
		{
			if (AfterRefill != null)
				AfterRefill(this, EventArgs.Empty);
		}

		private void RaiseObjectNodeAdded(ObjectNodeEventArgs e)
		{
			if (ObjectNodeAdded != null)
				ObjectNodeAdded(this, e);
		}

		private void RaiseBeforeSort()
		{
			if (BeforeSort != null)
				BeforeSort(this, EventArgs.Empty);
		}

		private void RaiseAfterSort()
		{
			if (AfterSort != null)
				AfterSort(this, EventArgs.Empty);
		}

		/// <summary>
		/// Nodes whose object is missing from the project model map to null entries.
		/// </summary>
		private IProjectModelNode[] ObjectNodesToPMNodes(ObjectNode[] nodes)
		{
			if (nodes != null)
				return Array.ConvertAll(nodes, node => GetPMNode(node.ObjectGuid));
			else
				return null;
		}

		/// <summary>
		/// Fixed name in the temp folder, so every instance shares the same fallback copy.
		/// </summary>
		private string GetClipboardFileName()
		{
			return Path.Combine(Path.GetTempPath(), "ProjectModelClipboard");
		}

		#endregion

		#region " Internal stuff "

		internal IProjectModelProvider? ProjectModelProvider
		{
			get;
			set;
		}

		internal IProjectModel ProjectModel
		{
			get { return _projectModel; }
		}

		/// <summary>
		/// Prefers the comparer of an IProjectModel3 model and falls back to the default one, which
		/// is also used before Refill when there is no model.
		/// </summary>
		internal IProjectModelNodeComparer NodeComparer
		{
			get
			{
				IProjectModelNodeComparer? comparer;
				IProjectModel3? projectModel3 = _projectModel as IProjectModel3;
				comparer = projectModel3 != null ? projectModel3.NodeComparer : null;
				if (comparer == null)
					comparer = _defaultNodeComparer;
				return comparer;
			}
		}

		#endregion

		#region " IHoveredNodeTracker members "

		public ITreeTableNode HoveredNode
		{
			get { return _hoveredNode; }
		}

		/// <summary>
		/// Returns whether the hovered node changed; nodes are compared by reference.
		/// </summary>
		public bool SetHoveredNode(ITreeTableNode? hoveredNode)
		{
			if (hoveredNode != _hoveredNode)
			{
				// State has been changed by this call.
				_hoveredNode = hoveredNode;
				return true;
			}
			else
			{
				// State has not been changed by this call.
				return false;
			}
		}

		#endregion
	}

	#endregion
}

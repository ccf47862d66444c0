using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using PELTELOR.ElreVia.ProjectCompare.Properties;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Displays a project difference tree and provides features for displaying and accepting changes.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.FileCommands.File.chm::/project_compare.htm")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Too difficult to fix now")]
	public partial class ProjectDiffView : UserControl, IEmbeddedDiffViewer2
	{
		internal static ProjectDiffViewNode ProjectDiffViewNodeLeft { get; set; }
		internal static ProjectDiffViewNode ProjectDiffViewNodeRight { get; set; }
		private ProjectDiffViewModel _model;
		private string _stToolTip = null;
		private string _stToolTipTitle = null;
		private Point _toolTipOrigin = default(Point);
		private static ProjectDiffViewModel s_lastModel;
		private static ProjectDiffViewNodeStateCache s_lastNodeStates;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectDiffView"/> class.
		/// </summary>
		public ProjectDiffView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes the project comparison.
		/// </summary>
		/// <param name="project1">One of the projects to be compared.</param>
		/// <param name="project2">One of the projects to be compared.</param>
		/// <param name="bIgnoreWhitespace">Determines if whitespace should be ignored when comparing object contents.</param>
		/// <param name="bIgnoreComments">Determines if comments should be ignored when comparing object contents.</param>
		/// <param name="bIgnoreProperties">Determines if properties should ignored when comparing.</param>
		/// <param name="objectChangesSaved">The event handler for the <see cref="IEmbeddedDiffViewer2.ObjectChangesSaved"/> event.</param>
		internal void Initialize(ICompareProject project1, ICompareProject project2, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, ObjectChangesSavedEventHandler objectChangesSaved = null)
		{
			_model = new ProjectDiffViewModel(project1, project2, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, true
				, objectChangesSaved);
		}

		/// <summary>
		/// Initializes the project comparison.
		/// </summary>
		/// <param name="project1">One of the projects to be compared.</param>
		/// <param name="project2">One of the projects to be compared.</param>
		/// <param name="options">Determines object comparion related options.</param>
		/// <param name="objectChangesSaved">The event handler for the <see cref="IEmbeddedDiffViewer2.ObjectChangesSaved"/> event.</param>
		internal void Initialize(ICompareProject project1, ICompareProject project2, IProjectDiffOptions options, ObjectChangesSavedEventHandler objectChangesSaved = null)
		{
			_model = new ProjectDiffViewModel(project1, project2, options, objectChangesSaved);
		}

		internal bool ExplicitNodeExpand { get; set; }

		/// <summary>
		/// Ensures that the control is initialized after its calculations have completed.
		/// </summary>
		/// <param name="e">Arguments belonging to the <see cref="Component.CreateHandle"/> event.</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			if (this._model != null)
			{
				this._diffView.Model = this._model;
			}
		}

		/// <summary>
		/// Cleans up the resources.
		/// </summary>
		/// <param name="e">Arguments belonging to the <see cref="Component.OnHandleDestroyed"/> event.</param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			this._diffView.Clear();                 // this sets diffView.Model to null and just in case some delegates hold on to this tab, such that this tab can not be collected by GC
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Updates the project comparison and the display.
		/// </summary>
		/// <param name="bOpposeChanges">IF and only if true, the direction of the comparison is
		/// inverted, i.e. the first project serves as the reference, not the second project.</param>
		public void UpdateContents( bool bOpposeChanges )
		{
			// The selection is read before the model may be swapped or recomputed, because after
			// that the tree nodes no longer match the old selection.
			var toBeSelectedGuid = this.SelectedObjectGuid;

			// The cached model is reused only if both project handles and all three ignore flags
			// match, and neither project has changed since the cache was built. Any change, even
			// in just one project, forces a full recompute. The model is static, so it is shared
			// by every view instance.
			if (s_lastModel != null  // cache has been built up before
				&& s_lastModel.LeftProject.ProjectHandle == this._model.LeftProject.ProjectHandle  // same projects to compare
				&& s_lastModel.RightProject.ProjectHandle == this._model.RightProject.ProjectHandle
				&& s_lastModel.IgnoreWhitespace == this._model.IgnoreWhitespace
				&& s_lastModel.IgnoreComments == this._model.IgnoreComments
				&& s_lastModel.IgnoreProperties == this._model.IgnoreProperties
				&& APEnvironment.ObjectMgr.GetLastChange(s_lastModel.LeftProject.ProjectHandle) < s_lastModel.Timestamp   // no changes in left project
				&& APEnvironment.ObjectMgr.GetLastChange(s_lastModel.RightProject.ProjectHandle) < s_lastModel.Timestamp) // no changes in right project
			{
				// cached project differences are still up to date
				this._model = s_lastModel;
				// A reused model must be assigned to the tree again, because the tree may still
				// hold the model that was replaced. The recompute branch keeps the same model
				// instance, so it does not reassign it.
				this._diffView.Model = this._model;
			}
			else
			{
				// project differences have to be computed
				this._model.UpdateContents();
				s_lastModel = this._model;
			}

			AdjustColumnWidths();

			try
			{
				this._diffView.BeginUpdate();

				// reset
				if (null != s_lastNodeStates && !this.ExplicitNodeExpand)
				{
					s_lastNodeStates.Restore(this._diffView);   // restore last expansion states for seamless continuing workflow experience
				}
				else
				{
					this._diffView.ExpandAll();
					this._diffView.Focus();
					// choose initial node
					if (this._diffView.Nodes.Count > 0)
					{
						this._diffView.Nodes[0].Selected = true;
						this._diffView.Nodes[0].Focus(0);
					}

					if (this.ExplicitNodeExpand)
						ExpandModifiedNodes();

					// This runs after the default choice of the first node, so it overrides that
					// choice only when the old GUID is still found. It searches every node, not
					// only the differences.
					this.TryToRestoreLastSelection(toBeSelectedGuid);
				}
			}
			finally
			{
				// EndUpdate sits in the finally block, so a failure while restoring or expanding
				// cannot leave the tree stuck in update mode.
				this._diffView.EndUpdate();         // suppress the intermediate not-yet-complete format
			}
		}

		/// <summary>
		/// The walk visits every node in tree order and matches either side's GUID. If the GUID is
		/// Guid.Empty or the tree is empty, nothing happens. Any exception is swallowed, so a
		/// failed restore leaves the current selection as it is.
		/// </summary>
		private void TryToRestoreLastSelection(Guid lastSelectedObject)
		{
			if (lastSelectedObject == Guid.Empty || this._model.Sentinel.ChildCount == 0)
				return;

			try
			{
				ProjectDiffViewNode node = (ProjectDiffViewNode)this._model.Sentinel.GetChild(0);
				while (node != null)
				{
					// check, whether we have found the last selected node
					if (node.LeftObjectGuid == lastSelectedObject || node.RightObjectGuid == lastSelectedObject)
						break;

					node = this._model.GetNextNode(node);
				}
				if (node != null)
					this.SingleSelectedNode = node;

				this._diffView.Focus();
			}
			catch
			{
			}
		}

		private void ExpandModifiedNodes()
		{
			for (int i = 0; i < this._model.Sentinel.ChildCount; ++i)
				if (this._model.Sentinel.GetChild(i) is ProjectDiffViewNode node)
					this.ExpandModifiedNodes(node);
		}
		/// <summary>
		/// This is a post-order walk that returns true when neither the node nor any node below it
		/// changed or failed. Only such subtrees are collapsed, so every path that leads to a
		/// change stays expanded after ExpandAll. The "&amp;=" still visits every child, so each
		/// trivial subtree is collapsed even after a change has been found among its siblings.
		/// </summary>
		private bool ExpandModifiedNodes(ProjectDiffViewNode node)
		{
			bool allChildrenAreTrivial = !Common.IsAnythingChanged(node.DiffState);
			// A node marked as failed counts as non-trivial even when its DiffState shows no
			// change, so that it stays visible.
			if (node.MarkedAsFailure)
				allChildrenAreTrivial = false;

			for (int i = 0; i < node.ChildCount; ++i)
				if (node.GetChild(i) is ProjectDiffViewNode child)
					allChildrenAreTrivial &= this.ExpandModifiedNodes(child);

			if (allChildrenAreTrivial)
			{
				// if not contains modifications in node itself or its children than collapse it
				TreeTableViewNode viewNode = this._diffView.GetViewNode(node);
				if (null != viewNode)
					viewNode.Collapse();
			}

			return allChildrenAreTrivial;
		}

		/// <summary>
		/// Finishes the project comparison and applies the accepted changes.
		/// </summary>
		/// <param name="bCommit">True to apply changes.</param>
		public void Finish(bool bCommit)
		{
			this.Finish(bCommit, objectGuid => false);
		}

		/// <summary>
		/// Finishes the project comparison and applies the accepted changes.
		/// </summary>
		/// <param name="bCommit">True to apply changes.</param>
		/// <param name="alreadyAcceptedPredicate">Ignore object guids for which the predicate evaluates to true.</param>
		/// <param name="bThrowExceptions">Throw exceptions or handle it by itself?</param>
		public void Finish(bool bCommit, Predicate<Guid> alreadyAcceptedPredicate, bool bThrowExceptions = false)
		{
			// Nothing is applied unless some acceptance is pending. All applied changes are
			// grouped into one compound undo action on the primary project, so a single undo
			// reverts them. EndCompoundAction is in the finally block, so the compound action is
			// closed even if applying throws.
			if (bCommit && IsDirty())
			{
				var defaultProject = APEnvironment.Engine.Projects.PrimaryProject;
				var undoManager = APEnvironment.ObjectMgr.GetUndoManager(defaultProject.Handle);
				try
				{
					// the following actions in curFolder are top level actions:
					// we undo them as a whole by setting their compound tag.
					//
					if (undoManager != null)
						undoManager.BeginCompoundAction("Finish ProjectCompare");

					this._model.ApplyAcceptions(alreadyAcceptedPredicate, bThrowExceptions);
				}
				finally
				{
					if (undoManager != null)
						undoManager.EndCompoundAction();
				}
			}

			// Expansion states are not stored when explicit expansion is active, which matches the
			// way UpdateContents ignores them in that mode.
			if (this.ExplicitNodeExpand)
				return;

			// store the current expansion states to be able to reset them when upgrading
			s_lastNodeStates = new ProjectDiffViewNodeStateCache();
			s_lastNodeStates.Store(this._diffView);
		}

		/// <summary>
		/// Gets the control that provides the user interface for the diff viewer.
		/// </summary>
		public System.Windows.Forms.Control EmbeddedControl
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Unused. Not implemented.
		/// </summary>
		public System.Windows.Forms.Control[] Panes
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets a flag that determines whether the editor support forwarding to
		/// the object corresponding to the selected line.
		/// </summary>
		public bool CanForwardToObject
		{
			get
			{
				var node = this.SingleSelectedNode;
				if (node != null)
				{
					if (Common.IsAddedDeletedContentOrNameDifferent(node.DiffState))
						return true;
					else if (node.MarkedAsFailure)
						return true;
					else if (this._model.IgnoreProperties == false && Common.IsAnyPropertyDifferent(node.DiffState))
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets a flag that determines whether there is another project difference in the tree.
		/// </summary>
		public bool CanNextDiff
		{
			get
			{
				var node = this.SingleSelectedNode;
				if (node != null)
				{
					var nextDiff = this._model.GetNextDiff(node);
					return nextDiff != null;
				}
				return false;
			}
		}

		/// <summary>
		/// Acts as event handler for the <see cref="IEmbeddedDiffViewer.NextDiff"/> event.
		/// Selects the next project difference in the tree.
		/// </summary>
		public void NextDiff()
		{
			this.SingleSelectedNode = this._model.GetNextDiff(this.SingleSelectedNode);
		}

		/// <summary>
		/// Gets a flag that determines whether there is another project difference in the tree.
		/// </summary>
		public bool CanPreviousDiff
		{
			get
			{
				var node = this.SingleSelectedNode;
				if (node != null)
				{
					var previousDiff = this._model.GetPreviousDiff(node);
					return previousDiff != null;
				}
				return false;
			}
		}

		/// <summary>
		/// Acts as event handler for the <see cref="IEmbeddedDiffViewer.PreviousDiff"/> event.
		/// Selects the previous project difference in the tree.
		/// </summary>
		public void PreviousDiff()
		{
			this.SingleSelectedNode = this._model.GetPreviousDiff(this.SingleSelectedNode);
		}

		/// <summary>
		/// Gets a flag that determines whether the selected project difference and its child nodes
		/// may be accepted.
		/// </summary>
		public bool CanAcceptBlock
		{
			get
			{
				foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
				{
					var node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
					if (node != null)
					{
						if (Common.IsContentOrNameDifferent(node.DiffState)
							 || Common.IsAdded(node.DiffState)
							 || Common.IsDeleted(node.DiffState))
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Acts as event handler for the <see cref="IEmbeddedDiffViewer.AcceptBlock"/> event.
		/// Toggles the acceptance state for the selected project difference and its child nodes.
		/// </summary>
		public void AcceptBlock()
		{
			foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
			{
				var node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
				if (node != null)
				{
					bool bCtDiff = Common.IsContentOrNameDifferent(node.DiffState);
					bool bContentAdded = Common.IsAdded(node.DiffState);
					bool bContentDeleted = Common.IsDeleted(node.DiffState);
					bool bCtAccepted = Common.IsContentAccepted(node.AcceptState);
					if (bCtDiff || bContentAdded || bContentDeleted)
						this.SetModelNodeAccepted(node, !bCtAccepted, bContentAdded || bContentDeleted, bContentAdded || bContentDeleted, false);
				}
			}
		}

		/// <summary>
		/// Gets a flag that determines whether the selected project difference may be accepted.
		/// </summary>
		public bool CanAcceptSingle
		{
			get
			{
				foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
				{
					var node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
					if (node != null)
					{
						if (Common.IsContentOrNameDifferent(node.DiffState)
							 || Common.IsAdded(node.DiffState)
							 || Common.IsDeleted(node.DiffState))
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Gets the state of acceptance of the selected project difference.
		/// </summary>
		public AcceptState? CurrentAcceptState
		{
			get
			{
				foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
				{
					var node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
					if (node != null)
					{
						if (Common.IsContentOrNameDifferent(node.DiffState)
							 || Common.IsAdded(node.DiffState)
							 || Common.IsDeleted(node.DiffState))
							return node.AcceptState;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the difference state of the selected project difference.
		/// </summary>
		public DiffState? CurrentDiffState
		{
			get
			{
				foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
				{
					var node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
					if (node != null)
						return node.DiffState;
				}
				return null;
			}
		}

		/// <summary>
		/// Acts as event handler for the <see cref="IEmbeddedDiffViewer.AcceptSingle"/> event.
		/// Toggles the acceptance state for the selected project difference.
		/// </summary>
		public void AcceptSingle()
		{
			foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
			{
				var node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
				if (node != null)
				{
					bool bCtDiff = Common.IsContentOrNameDifferent(node.DiffState);
					bool bContentAdded = Common.IsAdded(node.DiffState);
					bool bContentDeleted = Common.IsDeleted(node.DiffState);
					bool bCtAccepted = Common.IsContentAccepted(node.AcceptState);
					// Content or name differences are toggled only on this node. Accepting an
					// added object, or un-accepting a deleted one, spreads the change down to the
					// children. The reverse cases spread it up to the parents instead, so that the
					// container's state stays consistent with the objects inside it.
					if (bCtDiff)
						this.SetModelNodeAccepted(node, !bCtAccepted, false, false, true);  // don't propagate acceptance
					else if (bContentAdded && !bCtAccepted || bContentDeleted && bCtAccepted)
						this.SetModelNodeAccepted(node, !bCtAccepted, false, true, true);   // do propagate, since adding objects needs consistent accepton states of the container
					else if (bContentDeleted && !bCtAccepted || bContentAdded && bCtAccepted)
						this.SetModelNodeAccepted(node, !bCtAccepted, true, false, true);   // do propagate, since removing objects needs consistent accepton states of the container
				}
			}
		}

		/// <summary>
		/// Sets content acceptance on one node and, if asked, on its ancestors or its descendants.
		/// Upward recursion never turns downward, and downward recursion never turns upward, so
		/// every node is visited at most once per call.
		/// </summary>
		private void SetModelNodeAccepted(ProjectDiffViewNode node, bool bAccept, bool bApplyToParentNodes, bool bApplyToChildNodes, bool bSingle)
		{
			Debug.Assert(node != null);
			// Content or name changes are refused for workspace objects and logical exchange GVL
			// objects. An error is shown and the node's state is left as it was, but propagation
			// still goes on below.
			if (Common.IsContentOrNameDifferent(node.DiffState) && this.IsWorkspaceObject(node))  // no acceptance in this case
				APEnvironment.Engine.MessageService.Error(Resources.ApplyingWorkspaceNotImplemented);
			else if (Common.IsContentOrNameDifferent(node.DiffState) && this.IsLogicalExchangeGVL(node))  // no acceptance in this case
				APEnvironment.Engine.MessageService.Error(Resources.ApplyingLogicalExchangeGVLImpossible);
			else if (Common.IsContentOrNameDifferent(node.DiffState) || Common.IsAdded(node.DiffState) || Common.IsDeleted(node.DiffState))
				node.AcceptState = Common.SetContentAccepted(node.AcceptState, bAccept);

			if (bApplyToParentNodes && node.Parent is ProjectDiffViewNode)  // go up in the tree hierarchy
			{
				// In single mode, propagation upward continues only through parents that are
				// LeftOnly. In block mode, it continues through any parent that has changed.
				if (bSingle) // then go up only in entries with the same state
				{
					if (((ProjectDiffViewNode)node.Parent).DiffState == DiffState.LeftOnly)
						this.SetModelNodeAccepted((ProjectDiffViewNode)node.Parent, bAccept, true, false, bSingle);
				} // then go up only in changed entries
				else if (((ProjectDiffViewNode)node.Parent).DiffState != DiffState.Unchanged)
					this.SetModelNodeAccepted((ProjectDiffViewNode)node.Parent, bAccept, true, false, bSingle);
			}
			if (bApplyToChildNodes)
			{
				for (int i = 0; i < node.ChildCount; ++i)
				{
					if (node.GetChild(i) is ProjectDiffViewNode child)
						this.SetModelNodeAccepted(child, bAccept, false, true, bSingle);
				}
			}
		}
		/// <summary>
		/// The type is taken from the left object when it exists and from the right object
		/// otherwise. If a node has neither GUID, the answer is false.
		/// </summary>
		private bool IsWorkspaceObject(ProjectDiffViewNode node)
		{
			if (node.LeftObjectGuid != Guid.Empty)
				return typeof(IWorkspaceObject).IsAssignableFrom(
					APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.LeftProject.ProjectHandle, node.LeftObjectGuid).ObjectType);
			else if (node.RightObjectGuid != Guid.Empty)
				return typeof(IWorkspaceObject).IsAssignableFrom(
					APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.RightProject.ProjectHandle, node.RightObjectGuid).ObjectType);
			else
				return false;
		}
		private bool IsLogicalExchangeGVL(ProjectDiffViewNode node)
		{
			if (node.LeftObjectGuid != Guid.Empty)
				return typeof(ILogicalGVLObject).IsAssignableFrom(
					APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.LeftProject.ProjectHandle, node.LeftObjectGuid).ObjectType);
			else if (node.RightObjectGuid != Guid.Empty)
				return typeof(ILogicalGVLObject).IsAssignableFrom(
					APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.RightProject.ProjectHandle, node.RightObjectGuid).ObjectType);
			else
				return false;
		}

		/// <summary>
		/// Gets a flag that determines whether the selected object properties
		/// may be accepted.
		/// </summary>
		public bool CanAcceptProperties
		{
			get
			{
				foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
				{
					var node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
					if (node != null)
					{
						if (Common.IsAnyPropertyDifferent(node.DiffState))
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Acts as event handler for the <see cref="IEmbeddedDiffViewer.AcceptProperties"/> event.
		/// Shows the <see cref="AcceptPropDiffsDialog"/> and handles accepting the properties
		/// of the selected object.
		/// </summary>
		public void AcceptProperties()
		{
			var contentDiffState = DiffState.Unchanged;
			var acceptState = AcceptState.Unspecified;
			var accessDiffLeft = new HashSet<string>();
			var accessDiffRight = new HashSet<string>();
			foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
			{
				var node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
				if (node != null)
				{
					// The diff and accept states of all selected nodes are OR-ed together, so the
					// dialog offers the union of their differences and acceptances. Access-rights
					// groups are collected from every node as well.
					contentDiffState = contentDiffState | node.DiffState;
					acceptState = acceptState | node.AcceptState;
					this._model.GetAccessRightsGroupLists(node, accessDiffLeft, accessDiffRight);  // cumulate available access rights groups
				}
			}
			var dlg = new AcceptPropDiffsDialog();
			dlg.Initialize(contentDiffState, acceptState, accessDiffLeft.ToArray(), accessDiffRight.ToArray());

			if (dlg.ShowDialog(this) != DialogResult.OK)
				return;

			// The dialog sets property and access acceptance only. The combined content-accepted
			// flag is put back, so the dialog does not clear content acceptance.
			var existingCtAccepted = Common.IsContentAccepted(acceptState);
			acceptState = dlg.AcceptState; // got from the dialog
			acceptState = Common.SetContentAccepted(acceptState, existingCtAccepted);

			foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
			{
				var node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
				if (node != null)
				{
					// The dialog's state is written only to nodes that have property differences.
					// All of those nodes get the same combined state, including the restored
					// content flag.
					if (Common.IsAnyPropertyDifferent(node.DiffState)) // have diff flags changed after dialog?
						node.AcceptState = acceptState;
			}
			}
		}

		/// <summary>
		/// Gets a flag that determines whether the first and second project
		/// may be transposed for the calculation of the tree.
		/// </summary>
		public bool CanOpposeChanges
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the caption for the first project.
		/// </summary>
		public string LeftLabel
		{
			get
			{
				return this._model.LeftProject.Label;
			}
		}

		/// <summary>
		/// Gets the caption for the second project.
		/// </summary>
		public string RightLabel
		{
			get
			{
				return this._model.RightProject.Label;
			}
		}

		/// <summary>
		/// Tells, whether the <see cref="ProjectDiffView"/> can handle changing whitespace comparison.
		/// </summary>
		#pragma warning disable CA1822
		#pragma warning disable S2325
		public bool CanHandleIgnoreWhitespace
		{
			get
			{
				return true;
			}
		}
		#pragma warning restore CA1822
		#pragma warning restore S2325

		/// <summary>
		/// Tells, whether the <see cref="ProjectDiffView"/> can handle changing comment comparison.
		/// </summary>
		#pragma warning disable CA1822
		#pragma warning disable S2325
		public bool CanHandleIgnoreComments
		{
			get
			{
				return true;
			}
		}
		#pragma warning restore CA1822
		#pragma warning restore S2325

		/// <summary>
		/// Tells, whether the <see cref="ProjectDiffView"/> can handle changing property comparison.
		/// </summary>
		#pragma warning disable CA1822
		#pragma warning disable S2325
		public bool CanHandleIgnoreProperties
		{
			get
			{
				return true;
			}
		}
		#pragma warning restore CA1822
		#pragma warning restore S2325

		/// <summary>
		/// Counts all project differences of the kind 'addition'.
		/// </summary>
		public int AdditionsCount
		{
			get
			{
				return this._model.AdditionsCount;
			}
		}

		/// <summary>
		/// Counts all project differences of the kind 'deletion'.
		/// </summary>
		public int DeletionsCount
		{
			get
			{
				return this._model.DeletionsCount;
			}
		}

		/// <summary>
		/// Counts all project differences of the kind <see cref="DiffState.Different"/> across the tree.
		/// </summary>
		public int ChangesCount
		{
			get
			{
				return this._model.ChangesCount;
			}
		}

		/// <summary>
		/// Determines whether there are accepted changes that still have to be applied.
		/// </summary>
		/// <returns>True if accepted changes are pending, false otherwise.</returns>
		public bool IsDirty()
		{
			return this._model.IsDirty();
		}

		/// <summary>
		/// The GUID of the object that is currently selected in the tree.
		/// </summary>
		internal Guid SelectedObjectGuid
		{
			get
			{
				var node = this.SingleSelectedNode;
				if (node != null)
				{
					if (node.LeftObjectGuid != Guid.Empty)
						return node.LeftObjectGuid;
					// This rests on the model's invariant that every node has at least one
					// non-empty GUID.
					return node.RightObjectGuid;  // must be != Guid.Empty due to invariant
				}
				return Guid.Empty;
			}
			set
			{
				//always restore state relative to project's diffs
				SelectDiffNode(value, false);
			}
		}

		internal void SelectDiffNode(Guid objectGuid, bool checkAllNodes)
		{
			// try to select ...
			if (_model.Sentinel.ChildCount > 0)
			{
				ProjectDiffViewNode newSelectedNode = (ProjectDiffViewNode)_model.Sentinel.GetChild(0);
				if (objectGuid != Guid.Empty)  // there was previously a selection
				{
					// find node with same guid
					while (newSelectedNode != null)
					{
						if (newSelectedNode.LeftObjectGuid == objectGuid || newSelectedNode.RightObjectGuid == objectGuid)
							break;  // found same guid
						// When checkAllNodes is false, only difference nodes are visited, so an
						// unchanged object is not found and the first node is chosen instead. The
						// search starts from the first root child, so a match on that node is
						// found before any step is taken.
						newSelectedNode = checkAllNodes ? _model.GetNextNode(newSelectedNode) : _model.GetNextDiff(newSelectedNode);  // try again with next node
					}
				}
				if (newSelectedNode != null)
					SingleSelectedNode = newSelectedNode; // found same guid: restore focus
				else
				{
					// choose initial node
					if (_diffView.Nodes.Count > 0)
					{
						_diffView.Nodes[0].Selected = true;
						_diffView.Nodes[0].Focus(0);
					}
				}
				_diffView.Focus();
			}
		}

		/// <summary>
		/// Fires event <see cref="UserControl.Load"/>, adjusts the column widths.
		/// </summary>
		/// <param name="e">Arguments belonging to the <see cref="Control.Load"/> event.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.AdjustColumnWidths();
		}

		/// <summary>
		/// Fires event <see cref="Control.SizeChanged"/>, adjusts the column widths.
		/// </summary>
		/// <param name="e">Arguments belonging to the <see cref="Control.SizeChanged"/> event.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.AdjustColumnWidths();
		}

		/// <summary>
		/// Fixes the column widths to the available difference view size.
		/// </summary>
		private void AdjustColumnWidths()
		{
			// Widths depend on a real control size, so the method returns early until a handle
			// exists. OnHandleCreated is not followed by a resize, so OnLoad and UpdateContents
			// call it again.
			if (!this.IsHandleCreated)  // doesn't work before
				return;

			// The single column fills the whole width, minus a vertical scrollbar and two 3D
			// borders. In three-column mode, the middle state column is fixed at 80 px and the
			// outer two split what is left. For a width of 880, each outer column gets 400, and
			// the right column also loses the scrollbar and border widths.
			if (this._model.SingleColumnDisplay)
			{
				Trace.Assert(this._diffView.Columns.Count == 1, "ColumnCount");
				var columnWidth = this._diffView.Width - SystemInformation.VerticalScrollBarWidth;
				var borderWidth = 2 * SystemInformation.Border3DSize.Width;
				this._diffView.Columns[0].Width = columnWidth - borderWidth;
			}
			else
			{
				Trace.Assert(this._diffView.Columns.Count == 3, "ColumnCount");
				var stateWidth = 80;
				this._diffView.Columns[0].Width = (this._diffView.Width - stateWidth) / 2;
				this._diffView.Columns[1].Width = stateWidth;
				var columnWidth = (this._diffView.Width - stateWidth) / 2 - SystemInformation.VerticalScrollBarWidth;
				var borderWidth = 2 * SystemInformation.Border3DSize.Width;
				this._diffView.Columns[2].Width = columnWidth - borderWidth;
			}
		}

		/// <summary>
		/// Gets or sets the single selected node, or the first among potentially multiple selected nodes
		/// in a setting operation.
		/// </summary>
		private ProjectDiffViewNode SingleSelectedNode
		{
			get
			{
				// This returns null when zero or several nodes are selected, so navigation and
				// forwarding act only on a single selection.
				return this._diffView.SelectedNodes.Count == 1 ? this._diffView.GetModelNode(this._diffView.SelectedNodes[0]) as ProjectDiffViewNode : null;
			}
			set
			{
				if (value != null)
				{
					var viewNode = this._diffView.GetViewNode(value);
					if (null != viewNode)
					{
						this._diffView.DeselectAll();
						viewNode.Selected = true;
						viewNode.Focus(0);      // set focus on the whole tree, not only the line
						viewNode.EnsureVisible(0);
					}
				}
			}
		}

		/// <summary>
		/// Displays more information in the
		/// status bar, when the mouse is moved over this tab.
		/// </summary>
		private void _diffView_MouseMove(object sender, MouseEventArgs e)
		{
			// determine active object
			try
			{
				int column;
				TreeTableViewNode viewNode = this._diffView.GetNodeAt(e.X, e.Y, out column);
				var node = (ProjectDiffViewNode)this._diffView.GetModelNode(viewNode);
				if (node == null)
				{
					this._toolTip.Hide(this._diffView.Controls[0]);
					this._infoLabel.Text = string.Empty;
					return;
				}
				Rectangle viewNodeBounds = viewNode.GetBounds(column, CellBoundsPortion.EntirePortion);
				string stToolTip = string.Empty;
				string stToolTipTitle = string.Empty;
				string stStatus = string.Empty;
				Point toolTipOrigin = Point.Empty;
				switch (column)
				{
					case 0:
						if (APEnvironment.ObjectMgr.ExistsObject(this._model.LeftProject.ProjectHandle, node.LeftObjectGuid))
						{
							var metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.LeftProject.ProjectHandle, node.LeftObjectGuid);
							Debug.Assert(metaStub != null);
							if (Common.IsAdded(node.DiffState) && Common.IsContentAccepted(node.AcceptState))
							{
								// Object fullname, if it has been accepted, will not change any more
								stStatus = string.Format("{0} {1} ({2})"
									, Resources.ToolTipTitleName
									, APEnvironment.ObjectMgr.GetFullName(this._model.LeftProject.ProjectHandle, node.LeftObjectGuid)
									, this._model.GetFolderPath(metaStub));
							}
							else
							{
								stStatus = string.Format("{0} {1}"
									, Resources.ToolTipTitleFolder
									, this._model.GetFolderPath(metaStub));
							}
						}
						stToolTip = string.Empty;
						toolTipOrigin = new Point(viewNodeBounds.X + viewNodeBounds.Width / 2, viewNodeBounds.Bottom + 1);
						break;
					case 1:
						// Column 1 holds up to three state icons. Index 0 is content, 1 is access
						// rights and 2 is properties. The tooltip is anchored just below the icon
						// under the cursor.
						var index = ProjectDiffViewNodeDiffRenderer.Singleton.GetImageAt(viewNode, column, e.X, e.Y, out var rcBound);
						switch (index)
						{
							case 0:
								if (Common.IsContentOrNameDifferent(node.DiffState))
									stToolTip = Common.IsContentAccepted(node.AcceptState) ? Resources.ContentAccepted : Resources.ContentDifferent;
								else if (Common.IsAdded(node.DiffState) && Common.IsContentAccepted(node.AcceptState))
									stToolTip = Resources.DeletionAccepted;
								else if (Common.IsDeleted(node.DiffState) && Common.IsContentAccepted(node.AcceptState))
									stToolTip = Resources.AdditionAccepted;
								break;
							case 1:
								if (Common.IsAccessRightsDifferent(node.DiffState))
									stToolTip = Common.IsAccessRightsAccepted(node.AcceptState) ? Resources.AccessRightsAccepted : Resources.AccessRightsDifferent;
								break;
							case 2:
								if (Common.IsPropertiesDifferent(node.DiffState))
									stToolTip = Common.IsPropertiesAccepted(node.AcceptState) ? Resources.PropertiesAccepted : Resources.PropertiesDifferent;
								break;
						}
						stToolTipTitle = Resources.ToolTipTitleState;
						stStatus = string.Empty;
						toolTipOrigin = new Point(rcBound.X + rcBound.Width / 2, rcBound.Bottom + 1);
						break;
					case 2:
						if (APEnvironment.ObjectMgr.ExistsObject(this._model.RightProject.ProjectHandle, node.RightObjectGuid))
						{
							var metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.RightProject.ProjectHandle, node.RightObjectGuid);
							Debug.Assert(metaStub != null);
							stStatus = string.Format("{0} {1}"
								, Resources.ToolTipTitleFolder
								, this._model.GetFolderPath(metaStub));
						}
						stToolTip = string.Empty;
						toolTipOrigin = new Point(viewNodeBounds.X + viewNodeBounds.Width / 2, viewNodeBounds.Bottom + 1);
						break;
				}
				if (!string.IsNullOrEmpty(stToolTip))
				{
					// Showing the tooltip again only when its text, title or position changes
					// prevents flicker on every mouse move.
					if (stToolTip != this._stToolTip || stToolTipTitle != this._stToolTipTitle || toolTipOrigin != this._toolTipOrigin)
					{
						this._toolTip.ToolTipTitle = stToolTipTitle;
						this._toolTip.Show(stToolTip, this._diffView.Controls[0], toolTipOrigin);
					}
				}
				else
					this._toolTip.Hide(this._diffView.Controls[0]);
				if (this._infoLabel.Text != stStatus)
					this._infoLabel.Text = stStatus;
				this._stToolTip = stToolTip;
				this._stToolTipTitle = stToolTipTitle;
				this._toolTipOrigin = toolTipOrigin;
			}
			catch
			{
				this._toolTip.Hide(this._diffView.Controls[0]);
				this._infoLabel.Text = string.Empty;
			}
		}

		internal void UpdateView(ProjectDiffViewNode node)
		{
			this._model.RaiseChanged(new TreeTableModelEventArgs(this._model.Sentinel, this._model.Sentinel.GetIndex(node), node));
		}

		private void _diffView_MouseLeave(object sender, EventArgs e)
		{
			this._toolTip.Hide(this._diffView.Controls[0]);
			this._infoLabel.Text = string.Empty;
		}

		/// <summary>
		/// The event fired when the tab is double-clicked.
		/// </summary>
		public event EventHandler TreeDoubleClick
		{
			add
			{
				this._diffView.DoubleClick += value;
			}
			remove
			{
				this._diffView.DoubleClick -= value;
			}
		}

		/// <summary>
		/// The event fired when the tab is clicked.
		/// </summary>
		public event EventHandler TreeClick
		{
			add
			{
				this._diffView.Click += value;
			}
			remove
			{
				this._diffView.Click -= value;
			}
		}

		/// <summary>
		/// Marks the compare-diff-node as failing.
		/// </summary>
		/// <param name="leftObjectGuid">Guid of left object to get component identified.</param>
		/// <param name="rightObjectGuid">Guid of right object to get component identified.</param>
		/// <param name="exceptions">Indicates the component that becomes marked.</param>
		internal void MarkAsFailure(Guid leftObjectGuid, Guid rightObjectGuid, IEnumerable<Exception> exceptions)
		{
			this._model.MarkAsFailure(leftObjectGuid, rightObjectGuid, exceptions);
		}

		/// <summary>
		/// Sets the accept state for all differences.
		/// </summary>
		/// <param name="state">The new accept state. Caution: The highest available accept mode
		/// (AcceptState.Forced or AcceptState.Forward) is applied to all project differences
		/// shared by both projects, while AcceptState.Forward or AcceptState.Backward is applied to
		/// project differences from either one project or the other. State AcceptState.Backward is
		/// ignored for project differences shared by both projects.</param>
		public void SetAllAcceptStates(AcceptState state)
		{
			this._diffView.BeginUpdate();

			try
			{
				this._model.SetAllAccepted( state );
			}
			finally
			{
				this._diffView.EndUpdate();
			}
		}

		/// <summary>
		/// Assigns the acceptance state to the project difference matching the object pair given with the object GUIDs.
		/// </summary>
		/// <param name="leftObjectGuid">Specifies the object from the left project.</param>
		/// <param name="rightObjectGuid">Specifies the object from the right project.</param>
		/// <param name="state">New acceptance state.</param>
		internal void SetAcceptState(Guid leftObjectGuid, Guid rightObjectGuid, AcceptState state)
		{
			this._model.SetAcceptState(leftObjectGuid, rightObjectGuid, state);
		}

		/// <summary>
		/// Retrieves the acceptance state for the project difference consisting of the object pair given with the object GUIDs.If both parameters identify the same object, the acceptance state for that object (content, shared by both projects) is returned.
		/// </summary>
		/// <param name="leftObjectGuid">Specifies the object from the left project.</param>
		/// <param name="rightObjectGuid">Specifies the object from the right project.</param>
		internal AcceptState GetAcceptState(Guid leftObjectGuid, Guid rightObjectGuid)
		{
			return this._model.GetAcceptState(leftObjectGuid, rightObjectGuid);
		}

		/// <summary>
		/// Determines whether all changes have been accepted.
		/// </summary>
		/// <returns>True, if all changes have been accepted.</returns>
		public bool IsEverythingAccepted()
		{
			return this._model.IsEverythingAccepted();
		}

		/// <summary>
		/// Sets the acceptance state for the selected project difference and its child nodes.
		/// </summary>
		/// <param name="state">New acceptance state. Caution: AcceptState.Forward and AcceptState.Backward are
		/// not combinable, only the last one is applied.</param>
		public void SetBlockAcceptState(AcceptState state)
		{
			foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
			{
				var node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
				if (node != null)
				{
					bool bCtDiff = Common.IsContentOrNameDifferent(node.DiffState);
					bool bContentAdded = Common.IsAdded(node.DiffState);
					bool bContentDeleted = Common.IsDeleted(node.DiffState);
					// Content is set to accepted when the Forward flag is missing, because the
					// value passed on is !bCtAccepted. This is the same toggle rule that
					// AcceptBlock uses.
					bool bCtAccepted = state.HasFlag(AcceptState.Forward);
					if (bCtDiff || bContentAdded || bContentDeleted)
						this.SetModelNodeAccepted(node, !bCtAccepted, bContentAdded || bContentDeleted, bContentAdded || bContentDeleted, false);
				}
			}
		}

		/// <summary>
		/// Sets the acceptance state for the selected project difference.
		/// </summary>
		/// <param name="state">New acceptance state. Caution: AcceptState.Forward and AcceptState.Backward are
		/// not combinable, only the last one is applied.</param>
		public void SetSingleAcceptState(AcceptState state)
		{
			foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
			{
				var node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
				if (node != null)
				{
					bool bCtDiff = Common.IsContentOrNameDifferent(node.DiffState);
					bool bContentAdded = Common.IsAdded(node.DiffState);
					bool bContentDeleted = Common.IsDeleted(node.DiffState);
					bool bCtAccepted = state.HasFlag(AcceptState.Forward);
					if (bCtDiff)
						this.SetModelNodeAccepted(node, !bCtAccepted, false, false, true);  // don't propagate acceptance
					else if (bContentAdded && !bCtAccepted || bContentDeleted && bCtAccepted)
						this.SetModelNodeAccepted(node, !bCtAccepted, false, true, true);   // do propagate, since adding objects needs consistent accepton states of the container
					else if (bContentDeleted && !bCtAccepted || bContentAdded && bCtAccepted)
						this.SetModelNodeAccepted(node, !bCtAccepted, true, false, true);   // do propagate, since removing objects needs consistent accepton states of the container
				}
			}
		}

		/// <summary>
		/// Gets the currently used display mode of differences.
		/// </summary>
		public DiffDisplayMode CurrentDisplayMode
		{
			get
			{
				return this._model.SingleColumnDisplay ? DiffDisplayMode.SingleColumnDisplay : DiffDisplayMode.TwoColumnDisplay;
			}
		}

		/// <summary>
		/// Gets the supported display mode of differences.
		/// </summary>
		public DiffDisplayMode SupportedDisplayModes
		{
			get
			{
				return DiffDisplayMode.TwoColumnDisplay | DiffDisplayMode.SingleColumnDisplay;
			}
		}

		/// <summary>
		/// Sets one of the supported display modes of differences.
		/// </summary>
		public void SetDisplayMode(DiffDisplayMode mode)
		{
			this._diffView.BeginUpdate();

			try
			{
				if (mode.HasFlag(DiffDisplayMode.SingleColumnDisplay))
					this._model.SingleColumnDisplay = true;
				else if (mode.HasFlag(DiffDisplayMode.TwoColumnDisplay))
					this._model.SingleColumnDisplay = false;
				else
					throw new InvalidOperationException();

				AdjustColumnWidths();
			}
			finally
			{
				this._diffView.EndUpdate();
			}
		}

		/// <summary>
		/// Gets the number of project differences with the specified accept state.
		/// </summary>
		/// <param name="state">Kind of project difference or a set of such kinds to be counted.</param>
		/// <returns>Count of the matching differences.</returns>
		public int? GetAcceptionCount(DiffState state)
		{
			return this._model.GetAcceptionCount(state);
		}

		internal void HandleClick()
		{
			var point = this._diffView.PointToClient(new Point(Control.MousePosition.X, Control.MousePosition.Y));
			var viewNode = this._diffView.GetNodeAt(point.X, point.Y, out var column);
			var node = (ProjectDiffViewNode)this._diffView.GetModelNode(viewNode);

			if (node != null)
			{
				if (column == 0)
				{
					// Nodes that exist only on the other side cannot be picked for the column that
					// has no object. The left and right picks are static, so they are shared
					// across view instances until UnselectNodes clears them.
					if (node.DiffState == DiffState.LeftOnly) return;
					if (ProjectDiffViewNodeLeft != null)
					{
						ProjectDiffViewNodeLeft.SelectedForCompareLeft = false; // remove selection from old node
						this.UpdateView(ProjectDiffViewNodeLeft);
					}
					ProjectDiffViewNodeLeft = node;
					ProjectDiffViewNodeLeft.SelectedForCompareLeft = true;
				}
				else if (column == 2)
				{
					if (node.DiffState == DiffState.RightOnly) return;
					if (ProjectDiffViewNodeRight != null)
					{
						ProjectDiffViewNodeRight.SelectedForCompareRight = false;   // remove selection from old node
						this.UpdateView(ProjectDiffViewNodeRight);
					}
					ProjectDiffViewNodeRight = node;
					ProjectDiffViewNodeRight.SelectedForCompareRight = true;
				}
				// The node that was cleared before is redrawn through UpdateView, and the newly
				// picked node is redrawn here. Both use an index under the Sentinel, so only
				// root-level positions line up with it.
				this.UpdateView(node);
			}
		}

		/// <summary>
		/// The object pair of the single selected project difference that can be forwarded to
		/// (see <see cref="CanForwardToObject"/>), with the projects' handles and its accept state.
		/// </summary>
		internal bool GetForwardToObjectTarget(out int nLeftProjectHandle, out Guid leftObjectGuid,
			out int nRightProjectHandle, out Guid rightObjectGuid, out AcceptState acceptState)
		{
			var node = this.CanForwardToObject ? this.SingleSelectedNode : null;
			return GetObjectPair(node, node, out nLeftProjectHandle, out leftObjectGuid, out nRightProjectHandle, out rightObjectGuid, out acceptState);
		}

		/// <summary>
		/// The objects picked for an object compare: the left object of the node picked in the left
		/// column and the right object of the node picked in the right column.
		/// </summary>
		internal bool GetSelectedObjects(out int nLeftProjectHandle, out Guid leftObjectGuid,
			out int nRightProjectHandle, out Guid rightObjectGuid, out AcceptState acceptState)
		{
			var bReady = this.ReadyToObjectCompare;
			return GetObjectPair(bReady ? ProjectDiffViewNodeLeft : null, bReady ? ProjectDiffViewNodeRight : null,
				out nLeftProjectHandle, out leftObjectGuid, out nRightProjectHandle, out rightObjectGuid, out acceptState);
		}

		private bool GetObjectPair(ProjectDiffViewNode leftNode, ProjectDiffViewNode rightNode, out int nLeftProjectHandle, out Guid leftObjectGuid,
			out int nRightProjectHandle, out Guid rightObjectGuid, out AcceptState acceptState)
		{
			nLeftProjectHandle = this._model.LeftProject.ProjectHandle;
			nRightProjectHandle = this._model.RightProject.ProjectHandle;
			leftObjectGuid = leftNode?.LeftObjectGuid ?? Guid.Empty;
			rightObjectGuid = rightNode?.RightObjectGuid ?? Guid.Empty;
			acceptState = leftNode == rightNode && leftNode != null ? leftNode.AcceptState : AcceptState.None;
			return leftNode != null && rightNode != null;
		}

		internal bool ReadyToObjectCompare
		{
			get
			{
				return ProjectDiffViewNodeLeft != null && ProjectDiffViewNodeRight != null;
			}
		}

		internal void UnselectNodes()
		{
			if (ProjectDiffViewNodeLeft != null)
			{
				ProjectDiffViewNodeLeft.SelectedForCompareLeft = false;
				this.UpdateView(ProjectDiffViewNodeLeft);
			}
			if (ProjectDiffViewNodeRight != null)
			{
				ProjectDiffViewNodeRight.SelectedForCompareRight = false;
				this.UpdateView(ProjectDiffViewNodeRight);
			}
			ProjectDiffViewNodeLeft = null;
			ProjectDiffViewNodeRight = null;
		}
	}
}

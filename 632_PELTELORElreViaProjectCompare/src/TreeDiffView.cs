/*
 * Shows a two-level comparison of two projects: a project tree diff in the left panel and, for the
 * object pair chosen in that tree, an object diff viewer in the right panel. DisplayTwoProjects
 * builds a ProjectDiffView for the pair and, on the next idle moment, moves to the first
 * difference and opens its object viewer. Object viewers are built on demand by GetOrCreateViewer
 * and cached by their pair of object guids. Key and right-click handlers on both panels accept,
 * reject or navigate differences and keep the tree's accept state and the object viewer's in step.
 * While a comparison is open, object manager events that would change either project are
 * cancelled, except while FinishAll commits. Pending choices are committed or discarded through
 * MaybeCommitChanges and FinishAll when the view closes, a new comparison starts or the left
 * project is closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectCompare.Properties;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PromptChoice = PELTELOR.ElreVia.Core.PromptChoice;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// The split container's Panel1 holds the project tree, and Panel2 stacks every object viewer
	/// shown so far, with the current one brought to the front.
	/// </summary>
	[TypeGuid("8BDD6093-A998-483E-B4F1-FA9180272D14")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/project_compare.htm")]
	public class TreeDiffView : UserControl, ITreeDiffView, IView, ICloseViewOnClose, IHasCommittableChanges
	{
		public TreeDiffView()
		{
			InitializeComponent();
		}

		#region IView Members

		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Object viewer panes come first, then project viewer panes. For example, 2 object panes
		/// and 1 project pane give an array of 3. If one side has no panes, the other side's array
		/// is returned as it is, which is null when neither side has panes.
		/// </summary>
		public Control[] Panes
		{
			get
			{
				Control[] lhs = null;
				if (_currentObjectDiffViewer != null && _currentObjectDiffViewer.Panes != null)
				{
					lhs = _currentObjectDiffViewer.Panes;
				}

				Control[] rhs = null;
				if (_currentProjectDiffViewer != null && _currentProjectDiffViewer.Panes != null)
				{
					rhs = _currentProjectDiffViewer.Panes;
				}

				if (lhs == null || lhs.Length == 0) return rhs;
				if (rhs == null || rhs.Length == 0) return lhs;
				return lhs.Concat(rhs).ToArray();
			}
		}

		public string Caption
		{
			get
			{
				return Resources.DiffViewCaption;
			}
		}

		public string Description
		{
			get
			{
				return Resources.DiffViewDescription;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return Resources.DiffViewSmallIcon;
			}
		}

		/// <summary>
		/// The large icon reuses the small one.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <summary>
		/// No standard command is reported as executable, and ExecuteStandardCommand throws
		/// NotSupportedException for any guid.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The view can only be windowed; it offers no docked position.
		/// </summary>
		public DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Windowed;
			}
		}

		public DockingPosition PossibleDockingPositions
		{
			get
			{
				return DockingPosition.Windowed;
			}
		}

		#endregion

		#region protected Overrides

		/// <summary>
		/// Subscriptions are made once a handle exists, and OnHandleDestroyed removes the same set.
		/// A frame without IFrame4 raises ApplicationException after the base handler has run, so
		/// none of the object manager events are subscribed in that case.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			if (APEnvironment.Engine.Frame is IFrame4)
			{
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing += OnViewClosing;
			}
			else
			{
				throw new ApplicationException("DiffView requires at least IFrame4");
			}
			APEnvironment.ObjectMgr.ObjectAdding += OnObjectAdding;
			APEnvironment.ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
			APEnvironment.ObjectMgr.ObjectMoving += OnObjectMoving;
			APEnvironment.ObjectMgr.ObjectPropertyModifying += OnObjectPropertyModifying;
			APEnvironment.ObjectMgr.ObjectRemoving += OnObjectRemoving;
			APEnvironment.ObjectMgr.ObjectRenaming += OnObjectRenaming;
			APEnvironment.ObjectMgr.ProjectClosed += OnProjectClosed;

			// When no projects are set yet, neither project is subscribed; the flag is still set.
			SubscribeToProjectStructures();
		}

		/// <summary>
		/// Matches by project handle only, so any add, move, rename, removal or property change in
		/// either compared project is refused. For example, with left handle 3 and right handle 5,
		/// an event for project 5 yields an exception and one for project 7 yields null. While
		/// FinishAll commits, _bDuringAccept lets every change through so accepted differences can
		/// be written.
		/// </summary>
		private Exception MaybeCancelStructuralChange(int nProjectHandle)
		{
			if (_bDuringAccept) return null;

			if (_leftProject != null && _leftProject.ProjectHandle == nProjectHandle
				|| _rightProject != null && _rightProject.ProjectHandle == nProjectHandle)
			{
				return new CannotModifyWhileComparingException(Resources.ActionCannotTakePlace);
			}

			return null;
		}

		/// <summary>
		/// Narrower than the structural check: the event's object guid must also equal the guid
		/// currently shown for that side.
		/// </summary>
		private Exception MaybeCancelObjectChange(int nProjectHandle, Guid objectGuid)
		{
			if (_bDuringAccept) return null;

			if (_leftProject != null && _leftProject.ProjectHandle == nProjectHandle && _leftObjectGuid == objectGuid
				|| _rightProject != null && _rightProject.ProjectHandle == nProjectHandle && _rightObjectGuid == objectGuid)
			{
				return new CannotModifyWhileComparingException(Resources.ActionCannotTakePlace);
			}

			return null;
		}

		/// <summary>
		/// Closing either compared project from elsewhere closes this view. The check is skipped
		/// while Unload closes a project itself, so the close it triggers is not handled a second
		/// time.
		/// </summary>
		void OnProjectClosed(object sender, ProjectClosedEventArgs e)
		{
			if (_bDuringUnload) return;

			if (_leftProject != null && _leftProject.ProjectHandle == e.ProjectHandle
				|| _rightProject != null && _rightProject.ProjectHandle == e.ProjectHandle)
			{
				APEnvironment.Engine.Frame.CloseView(this);
			}
		}

		void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
		{
			Exception exception = MaybeCancelStructuralChange(e.ProjectHandle);
			if (exception != null)
			{
				e.Cancel(exception);
			}
		}

		#endregion

		/// <summary>
		/// Both checks run. The structural check already matches every object in the compared
		/// projects, so the object check only repeats the same verdict.
		/// </summary>
		void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			Exception exception = MaybeCancelStructuralChange(e.ProjectHandle);
			if (exception != null)
			{
				e.Cancel(exception);
			}

			exception = MaybeCancelObjectChange(e.ProjectHandle, e.ObjectGuid);
			if (exception != null)
			{
				e.Cancel(exception);
			}
		}

		void OnObjectPropertyModifying(object sender, ObjectPropertyModifyingEventArgs e)
		{
			Exception exception = MaybeCancelStructuralChange(e.ProjectHandle);
			if (exception != null)
			{
				e.Cancel(exception);
			}
		}

		void OnObjectMoving(object sender, ObjectMovingEventArgs e)
		{
			Exception exception = MaybeCancelStructuralChange(e.ProjectHandle);
			if (exception != null)
			{
				e.Cancel(exception);
			}
		}

		/// <summary>
		/// Cancellations are followed by an error report below.
		/// </summary>
		void OnObjectModificationRequested(object sender, ObjectCancelEventArgs e)
		{
			Exception exception = MaybeCancelStructuralChange(e.ProjectHandle);
			if (exception != null)
			{
				e.Cancel(exception);
			}

			exception = MaybeCancelObjectChange(e.ProjectHandle, e.ObjectGuid);
			if (exception != null)
			{
				e.Cancel(exception);
			}

			// e.Exception can come from this handler or another subscriber. Within one transaction
			// only the first cancellation shows an error; later ones stay silent until
			// PSTransactionCompleted or PSTransactionAborted clears the flag. Without project
			// structure subscriptions, every cancellation is reported.
			if (e.Exception != null)
			{
				if (_bProjectStructureSubscribed && _bHadCancelledActionDuringTransaction)
				{
					return;
				}

				APEnvironment.Engine.MessageService.Error(e.Exception.Message);
				_bHadCancelledActionDuringTransaction = true;
			}
		}

		void OnObjectAdding(object sender, ObjectAddingEventArgs e)
		{
			Exception exception = MaybeCancelStructuralChange(e.ProjectHandle);
			if (exception != null)
			{
				e.Cancel(exception);
			}
		}

		/// <summary>
		/// Subscriptions end before the projects are unloaded, and the project structures are
		/// released first because their lookup relies on the projects still existing. Unload then
		/// closes or deletes each project according to its CompareProject flags.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);

			if (APEnvironment.Engine.Frame is IFrame4)
			{
				((IFrame4) APEnvironment.Engine.Frame).ViewClosing -= OnViewClosing;
			}
			APEnvironment.ObjectMgr.ObjectAdding -= OnObjectAdding;
			APEnvironment.ObjectMgr.ObjectModificationRequested -= OnObjectModificationRequested;
			APEnvironment.ObjectMgr.ObjectMoving -= OnObjectMoving;
			APEnvironment.ObjectMgr.ObjectPropertyModifying -= OnObjectPropertyModifying;
			APEnvironment.ObjectMgr.ObjectRemoving -= OnObjectRemoving;
			APEnvironment.ObjectMgr.ObjectRenaming -= OnObjectRenaming;
			APEnvironment.ObjectMgr.ProjectClosed -= OnProjectClosed;

			UnsubscribeFromProjectStructures();
			if (_leftProject != null)
			{
				Unload(_leftProject);
			}
			if (_rightProject != null)
			{
				Unload(_rightProject);
			}
		}

		#region KeyBoard Handling

		/// <summary>
		/// Recursion hooks every nested child, so key presses and clicks anywhere inside a viewer
		/// reach the handlers. Only the children present at this moment are covered.
		/// </summary>
		private static void AttachKeyboardEvents(Control control, KeyEventHandler handler, MouseEventHandler mouseHandler)
		{
			Debug.Assert(control != null);
			control.KeyDown += handler;
			control.MouseClick += mouseHandler;
			foreach (Control c in control.Controls)
			{
				AttachKeyboardEvents(c, handler, mouseHandler);
			}
		}


		/// <summary>
		/// Must walk the same control tree as AttachKeyboardEvents, or handlers would stay attached
		/// to children of a disposed viewer.
		/// </summary>
		private static void DetachKeyboardEvents(Control control, KeyEventHandler handler, MouseEventHandler mouseHandler)
		{
			Debug.Assert(control != null);
			control.KeyDown -= handler;
			control.MouseClick -= mouseHandler;
			foreach (Control c in control.Controls)
			{
				DetachKeyboardEvents(c, handler, mouseHandler);
			}
		}

		#endregion

		#region Closing Docu etc.

		/// <summary>
		/// The frame's close is cancelled when the user picks Cancel or when committing throws.
		/// </summary>
		void OnViewClosing(object sender, ViewCancelEventArgs e)
		{
			e.Cancel = !MaybeCommitChanges(true);
		}

		#endregion

		/// <summary>
		/// Because the handler sits on every child control, only the one that has focus reacts.
		/// KeyData is compared exactly, so Shift+Space or Alt+Down match nothing. After each accept
		/// or move, the object viewer's states are refreshed from the tree.
		/// </summary>
		void OnKeyDownProjectView(object sender, KeyEventArgs e)
		{
			if (sender is Control && ((Control) sender).Focused
			    && _currentProjectDiffViewer != null)
			{
				if (e.KeyData == Keys.Return || e.KeyData == Keys.Right)
				{
					TryForwardToObject();
					e.Handled = true;
				}
					// Accept selected block
				else if (e.KeyData == Keys.Space)
				{
					if (_currentProjectDiffViewer.CanAcceptBlock)
					{
						_currentProjectDiffViewer.AcceptBlock();
						// The state is read for _leftObjectGuid and _rightObjectGuid, the pair
						// currently shown in the object panel, not for the newly selected tree
						// node.
						UpdateObjectViewerAcceptState();
						e.Handled = true;
					}
				}
				else if (e.KeyData == (Keys.Space | Keys.Control))
				{
					if (_currentProjectDiffViewer.CanAcceptSingle)
					{
						_currentProjectDiffViewer.AcceptSingle();
						UpdateObjectViewerAcceptState();
						e.Handled = true;
					}
				}
					// Go to next difference
				else if (e.KeyData == Keys.Down)
				{
					if (_currentProjectDiffViewer.CanNextDiff)
					{
						_currentProjectDiffViewer.NextDiff();
						UpdateObjectViewerAcceptState();
						e.Handled = true;
					}
				}
					// Go to previous difference
				else if (e.KeyData == Keys.Up)
				{
					if (_currentProjectDiffViewer.CanPreviousDiff)
					{
						_currentProjectDiffViewer.PreviousDiff();
						UpdateObjectViewerAcceptState();
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Only the two guids are used, and they key the viewer cache; the handles are ignored.
		/// Nothing happens when the selected node has no object pair.
		/// </summary>
		private void TryForwardToObject()
		{
			int objectHandle,
					otherObjectHandle;
			Guid objectGuid,
					 otherObjectGuid;
			AcceptState state;
			if (_currentProjectDiffViewer.GetForwardToObjectTarget(out objectHandle, out objectGuid, out otherObjectHandle,
				out otherObjectGuid, out state))
			{
				DisplayTwoObjects(objectGuid, otherObjectGuid, state);
			}
		}

		/// <summary>
		/// Back or Left returns focus to the tree and counts as handled even when no tree exists.
		/// Up and Down move only inside the object, and the tree is left unchanged.
		/// </summary>
		void OnKeyDownObjectView(object sender, KeyEventArgs e)
		{
			if (sender is Control && ((Control) sender).Focused
				&& _currentObjectDiffViewer != null)
			{
				// Back to project view
				if (e.KeyData == Keys.Back || e.KeyData == Keys.Left)
				{
					if (_currentProjectDiffViewer != null)
					{
						_currentProjectDiffViewer.EmbeddedControl.Focus();
					}
					e.Handled = true;
				}
					// Accept selected block
				else if (e.KeyData == Keys.Space)
				{
					if (_currentObjectDiffViewer.CanAcceptBlock)
					{
						_currentObjectDiffViewer.AcceptBlock();
						UpdateProjectViewerAcceptState();
						e.Handled = true;
					}
				}
				else if (e.KeyData == (Keys.Space | Keys.Control))
				{
					if (_currentObjectDiffViewer.CanAcceptSingle)
					{
						_currentObjectDiffViewer.AcceptSingle();
						UpdateProjectViewerAcceptState();
						e.Handled = true;
					}
				}
					// Go to next difference
				else if (e.KeyData == Keys.Down)
				{
					if (_currentObjectDiffViewer.CanNextDiff)
					{
						_currentObjectDiffViewer.NextDiff();
						e.Handled = true;
					}
				}
					// Go to previous difference
				else if (e.KeyData == Keys.Up)
				{
					if (_currentObjectDiffViewer.CanPreviousDiff)
					{
						_currentObjectDiffViewer.PreviousDiff();
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// The tree node state follows the object viewer's dirtiness: any pending change marks the
		/// pair Accepted, and none marks it Rejected.
		/// </summary>
		private void UpdateProjectViewerAcceptState()
		{
			if (_currentObjectDiffViewer == null) return;
			if (_currentObjectDiffViewer.IsDirty())
			{
				_currentProjectDiffViewer.SetAcceptState(_leftObjectGuid, _rightObjectGuid, AcceptState.Accepted);
			}
			else
			{
				_currentProjectDiffViewer.SetAcceptState(_leftObjectGuid, _rightObjectGuid, AcceptState.Rejected);
			}
		}

		/// <summary>
		/// Masking with Accepted drops every other bit of the tree's state. A state containing the
		/// Accepted bit becomes exactly Accepted; a state without it becomes a value with no bits
		/// set, which is then applied to all changes in the object viewer.
		/// </summary>
		private void UpdateObjectViewerAcceptState()
		{
			if (_currentObjectDiffViewer == null) return;
			AcceptState state = _currentProjectDiffViewer.GetAcceptState(_leftObjectGuid, _rightObjectGuid);
			_currentObjectDiffViewer.SetAllAcceptStates(state & AcceptState.Accepted);
		}

		#region ITreeDiffView Members

		/// <summary>
		/// bCloseProject and bDeleteProject decide what Unload later does with the project once the
		/// comparison ends.
		/// </summary>
		public ICompareProject CreateCompareProject(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject)
		{
			return new CompareProjectImpl(nProjectHandle, stLabel, bCloseProject, bDeleteProject);
		}

		public IProjectDiffOptions CreateProjectDiffOptions()
		{
			return new ProjectDiffOptions();
		}

		/// <summary>
		/// Initiates diff
		/// </summary>
		public void DisplayTwoProjects(ICompareProject leftProject, ICompareProject rightProject, IProjectDiffOptions options)
		{
			// All arguments are checked before any state changes, so a bad call leaves the current
			// comparison untouched.
			if (leftProject == null)
			{
				throw new ArgumentNullException("leftProject");
			}
			if (rightProject == null)
			{
				throw new ArgumentNullException("rightProject");
			}
			if (options == null)
			{
				throw new ArgumentNullException("options");
			}

			// Pending changes of the previous comparison are committed or discarded, and its tree
			// dropped, while its projects are still loaded; Cancel keeps the old comparison.
			if (!SetProjectDiffViewer(null)) return;
			// Cached viewers belong to the old pair of projects, so their controls are disposed
			// and the cache emptied. The current object viewer was one of them, which is why it is
			// only set to null here.
			foreach (IEmbeddedDiffViewer2 cachedViewer in _cachedDiffViewers.Values)
			{
				cachedViewer.EmbeddedControl.Dispose();
			}
			_cachedDiffViewers.Clear();
			_currentObjectDiffViewer = null;
			// Unsubscribing must happen while _leftProject and _rightProject still point at the
			// old projects. A project passed again with the same handle is kept loaded; for
			// example, comparing handles 4 and 6 and then 4 and 8 unloads only 6.
			UnsubscribeFromProjectStructures();
			if (_leftProject != null && _leftProject.ProjectHandle != leftProject.ProjectHandle)
			{
				Unload(_leftProject);
			}
			if (_rightProject != null && _rightProject.ProjectHandle != rightProject.ProjectHandle)
			{
				Unload(_rightProject);
			}
			_leftProject = leftProject;
			_rightProject = rightProject;
			// Empty guids mean no object pair is shown yet.
			SubscribeToProjectStructures();
			_leftObjectGuid = Guid.Empty;
			_rightObjectGuid = Guid.Empty;

			_options = Common.UpCast(options);

			// The old tree was already removed above, so installing the new one does not prompt
			// for commit again.
			ProjectDiffView newProjectDiffViewer = new ProjectDiffView()
			                               {
			                               	ExplicitNodeExpand = true
			                               };
			newProjectDiffViewer.Initialize(_leftProject, _rightProject, _options, null);
			SetProjectDiffViewer(newProjectDiffViewer);
			// Finishing the previous comparison detached the close prompt; the new one needs it.
			if (IsHandleCreated && APEnvironment.Engine.Frame is IFrame4)
			{
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing -= OnViewClosing;
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing += OnViewClosing;
			}

			// The "equal" message needs the option set and zero additions, deletions and changes.
			// IMessageService3 receives a key and both projects in addition to the text; other
			// message services receive only the text.
			if (_options.ShowProjectsAreEqualMessage
			    && newProjectDiffViewer.AdditionsCount == 0
			    && newProjectDiffViewer.DeletionsCount == 0
			    && newProjectDiffViewer.ChangesCount == 0)
			{
				IMessageService3 messageService = APEnvironment.Engine.MessageService as IMessageService3;
				if (messageService != null)
				{
					messageService.Information(Resources.TwoProjectsAreEqual, "TwoProjectsAreEqual",
					                           new object[] {_leftProject, rightProject});
				}
				else
				{
					APEnvironment.Engine.MessageService.Information(Resources.TwoProjectsAreEqual);
				}
			}

			// Deferring the first navigation to idle time lets the new control finish setup first.
			// The handler removes itself, so it runs once per DisplayTwoProjects call.
			Application.Idle += ApplicationIdle;
		}

		/// <summary>
		/// Selects the first difference and opens its object viewer. When the tree has no
		/// difference, the object panel stays empty.
		/// </summary>
		void ApplicationIdle(object sender, EventArgs e)
		{
			Application.Idle -= ApplicationIdle;

			if (_currentProjectDiffViewer != null
				&& _currentProjectDiffViewer.CanNextDiff)
			{
				_currentProjectDiffViewer.NextDiff();
				TryForwardToObject();
			}
		}

		/// <summary>
		/// Subscribe to project structure to be able to detect transaction handling and
		/// allow change actions afterwards.
		/// </summary>
		private void SubscribeToProjectStructures()
		{
			// Projects with a negative handle are skipped. Only structures that implement
			// IProjectStructure4 offer transaction events.
			IProjectStructure4 projectStructure;
			if (_leftProject != null && _leftProject.ProjectHandle >= 0)
			{
				projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(_leftProject.ProjectHandle) as IProjectStructure4;
				if (projectStructure != null)
				{
					projectStructure.TransactionCompleted += PSTransactionCompleted;
					projectStructure.TransactionAborted += PSTransactionAborted;
				}
			}
			if (_rightProject != null && _rightProject.ProjectHandle >= 0)
			{
				projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(_rightProject.ProjectHandle) as IProjectStructure4;
				if (projectStructure != null)
				{
					projectStructure.TransactionCompleted += PSTransactionCompleted;
					projectStructure.TransactionAborted += PSTransactionAborted;
				}
			}

			_bProjectStructureSubscribed = true;
		}

		/// <summary>
		/// Both the aborted and the completed end of a transaction clear the flag, so the next
		/// refused modification shows its error again.
		/// </summary>
		void PSTransactionAborted(object sender, PSAbortEventArgs e)
		{
			_bHadCancelledActionDuringTransaction = false;
		}

		void PSTransactionCompleted(object sender, PSChangedEventArgs e)
		{
			_bHadCancelledActionDuringTransaction = false;
		}

		/// <summary>
		/// The flag is cleared first. ExistsProject guards against projects that were already
		/// closed, whose structures can no longer be fetched.
		/// </summary>
		private void UnsubscribeFromProjectStructures()
		{
			_bProjectStructureSubscribed = false;
			if (_leftProject != null && _leftProject.ProjectHandle >= 0
				&& APEnvironment.ObjectMgr.ExistsProject(_leftProject.ProjectHandle))
			{
				IProjectStructure4 projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(_leftProject.ProjectHandle) as IProjectStructure4;
				if (projectStructure != null)
				{
					projectStructure.TransactionCompleted -= PSTransactionCompleted;
					projectStructure.TransactionAborted -= PSTransactionAborted;
				}
			}
			if (_rightProject != null && _rightProject.ProjectHandle >= 0
				&& APEnvironment.ObjectMgr.ExistsProject(_rightProject.ProjectHandle))
			{
				IProjectStructure4 projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(_rightProject.ProjectHandle) as IProjectStructure4;
				if (projectStructure != null)
				{
					projectStructure.TransactionCompleted -= PSTransactionCompleted;
					projectStructure.TransactionAborted -= PSTransactionAborted;
				}
			}
		}

		/// <summary>
		/// A newly built viewer whose tree node is Accepted gets all its changes accepted so the
		/// two agree. A cached viewer keeps the choices made in it earlier. The guids are stored
		/// after switching, and accept-state sync and the object cancel check use them.
		/// </summary>
		private void DisplayTwoObjects(Guid leftObjectGuid, Guid rightObjectGuid, AcceptState state)
		{
			IEmbeddedDiffViewer2 viewer;
			bool b;
			GetOrCreateViewer(leftObjectGuid, rightObjectGuid, out viewer, out b);

			bool bAcceptAll = !b && state == AcceptState.Accepted;
			SetObjectDiffViewer(viewer, b, bAcceptAll);
			_leftObjectGuid = leftObjectGuid;
			_rightObjectGuid = rightObjectGuid;
		}

		/// <summary>
		/// Cache key is (left guid, right guid). On a miss, the options' MarkAsFailureCallback can
		/// supply exceptions that replace the viewer. Any exception while building also yields an
		/// ExceptionDiffViewer, and the tree node is marked failed. Failed viewers are cached too,
		/// so the pair is neither rebuilt nor reported again until DisplayTwoProjects clears the
		/// cache.
		/// </summary>
		private void GetOrCreateViewer(Guid leftObjectGuid, Guid rightObjectGuid, out IEmbeddedDiffViewer2 viewer, out bool bCached)
		{
			bCached = _cachedDiffViewers.TryGetValue(Tuple.Create(leftObjectGuid, rightObjectGuid), out viewer);
			if (!bCached)
			{
				try
				{
					IEnumerable<Exception> exceptions = CheckMarkAsFailureCallback(leftObjectGuid, rightObjectGuid);
					if (exceptions != null && exceptions.Any())
					{
						viewer = new ExceptionDiffViewer(exceptions);
					}
					else
					{
						viewer = CheckAndCreateDiffViewer(leftObjectGuid, rightObjectGuid);
					}
				}
				catch (Exception e)
				{
					viewer = new ExceptionDiffViewer(new Exception[] {e});
				}

				Debug.Assert(viewer != null, "Viewer is null!");

				if (viewer is ExceptionDiffViewer)
				{
					_currentProjectDiffViewer.MarkAsFailure(leftObjectGuid, rightObjectGuid,
					                                        ((ExceptionDiffViewer) viewer).Exceptions);
				}

				_cachedDiffViewers.Add(Tuple.Create(leftObjectGuid, rightObjectGuid), viewer);
			}
		}

		/// <summary>
		/// Returns null when no callback is configured, which GetOrCreateViewer treats like an
		/// empty result.
		/// </summary>
		private IEnumerable<Exception> CheckMarkAsFailureCallback(Guid leftObjectGuid, Guid rightObjectGuid)
		{
			return _options.MarkAsFailureCallback == null ? null : _options.MarkAsFailureCallback(leftObjectGuid, rightObjectGuid);
		}

		/// <summary>
		/// View permission is checked on both sides first. An empty guid on one side means the
		/// object exists only on the other side; the flag is true when only the right object
		/// exists. Otherwise the object types must be equal and the embedded type arrays must match
		/// in length and element by element, where a null array on either side counts as a
		/// mismatch. For example, left [A,B] against right [A,C] throws InvalidOperationException,
		/// which GetOrCreateViewer turns into an ExceptionDiffViewer.
		/// </summary>
		private IEmbeddedDiffViewer2 CheckAndCreateDiffViewer(Guid leftObjectGuid, Guid rightObjectGuid)
		{
			Exception exception;
			exception = APEnvironment.Engine.CheckObjectAccess(_leftProject.ProjectHandle, leftObjectGuid, ObjectPermissionKind.View);
			if (exception != null)
			{
				return new ExceptionDiffViewer(new Exception[] {exception});
			}
			exception = APEnvironment.Engine.CheckObjectAccess(_rightProject.ProjectHandle, rightObjectGuid, ObjectPermissionKind.View);
			if (exception != null)
			{
				return new ExceptionDiffViewer(new Exception[] {exception});
			}

			if (leftObjectGuid == Guid.Empty)
			{
				AddedOrRemovedObjectDiffViewer dv = new AddedOrRemovedObjectDiffViewer(_leftProject.ProjectHandle, _rightProject.ProjectHandle, rightObjectGuid, true);
				dv.AcceptStateChanged += AcceptStateChanged;
				return dv;
			}
			else if (rightObjectGuid == Guid.Empty)
			{
				AddedOrRemovedObjectDiffViewer dv = new AddedOrRemovedObjectDiffViewer(_leftProject.ProjectHandle, _rightProject.ProjectHandle, leftObjectGuid, false);
				dv.AcceptStateChanged += AcceptStateChanged;
				return dv;
			}

			IMetaObjectStub leftMos = APEnvironment.ObjectMgr.GetMetaObjectStub(_leftProject.ProjectHandle, leftObjectGuid);
			IMetaObjectStub rightMos = APEnvironment.ObjectMgr.GetMetaObjectStub(_rightProject.ProjectHandle, rightObjectGuid);

			bool b = leftMos.ObjectType == rightMos.ObjectType
					&& leftMos.EmbeddedObjectTypes != null
					&& rightMos.EmbeddedObjectTypes != null
					&& leftMos.EmbeddedObjectTypes.Length == rightMos.EmbeddedObjectTypes.Length;
			if (b)
			{
				if (leftMos.EmbeddedObjectTypes != null)
				{
					for (int i = 0; i < leftMos.EmbeddedObjectTypes.Length; i++)
					{
						if (leftMos.EmbeddedObjectTypes[i] != rightMos.EmbeddedObjectTypes[i])
						{
							b = false;
							break;
						}
					}
				}
			}
			if (!b)
			{
				throw new InvalidOperationException(Resources.CannotCompareDifferentObjectTypes);
			}

			// A viewer that includes properties is tried first. Any failure is only traced, and
			// the factory search below takes over.
			IEmbeddedDiffViewer viewer = null;
			try
			{
				//maybe we've got a compare strategy which includes properties
				viewer = DiffViewerFactoryHelper.INSTANCE.CreateIncludingProperties(leftMos, rightMos, _options,
																				_leftProject.Label, _rightProject.Label, false);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e);
			}

			if (viewer == null)
			{
				// Candidates are all registered factories except the generic one that accept the
				// object's types. The list is then passed through SanitizeMatchList with the
				// customized selectors, and the first remaining guid wins. The generic factory is
				// used only when nothing remains.
				List<Guid> factories = APEnvironment.CreateEmbeddedDiffViewerFactories()
																			.Where(c => (c as GenericDiffViewFactory == null) &&
																				  c.AcceptsObjectType(leftMos.ObjectType, leftMos.EmbeddedObjectTypes))
																			.Select(c => TypeGuidAttribute.FromObject(c).Guid)
																			.ToList();
				Common.SanitizeMatchList(factories, _customizedEmbeddedDiffViewerFactorySelectors, leftMos);

				IEmbeddedDiffViewerFactory factory;
				if (factories.Count == 0)
				{
					factory = new GenericDiffViewFactory();
				}
				else
				{
					factory = APEnvironment.CreateEmbeddedDiffViewerFactory(factories[0]);
				}
				viewer = factory.Create(_leftProject.ProjectHandle, leftObjectGuid,
					_rightProject.ProjectHandle, rightObjectGuid,
					_options.IgnoreWhitespace, _options.IgnoreComments, _options.IgnoreProperties,
					_leftProject.Label, _rightProject.Label);
			}

			// Viewers without IEmbeddedDiffViewer2, or read-only IEmbeddedDiffViewer3 viewers, are
			// wrapped so they support the accept-state calls. Only wrappers and added-or-removed
			// viewers report AcceptStateChanged; other viewers update the tree through the key and
			// menu handlers.
			IEmbeddedDiffViewer2 viewer2 = viewer as IEmbeddedDiffViewer2;
			IEmbeddedDiffViewer3 viewer3 = viewer as IEmbeddedDiffViewer3;
			if (viewer2 == null
				|| (viewer3 != null && viewer3.ReadOnly))
			{
				EmbeddedDiffViewerWrapper dv = new EmbeddedDiffViewerWrapper(viewer, _leftProject.ProjectHandle, leftObjectGuid,
				    _rightProject.ProjectHandle, rightObjectGuid);
				dv.AcceptStateChanged += AcceptStateChanged;
				viewer2 = dv;
			}
			// ProjectRelated is preferred, then ObjectRelated, each combined with ObjectEqualOAll
			// when set. The current mode is compared with the bare flag, so a mode already
			// carrying extra flags is set again. Viewers supporting neither mode keep their own.
			if (viewer2.SupportedDisplayModes.HasFlag(DiffDisplayMode.ProjectRelated))
			{
				if (viewer2.CurrentDisplayMode != DiffDisplayMode.ProjectRelated)
				{
					viewer2.SetDisplayMode(DiffDisplayMode.ProjectRelated | DiffDisplayMode.ObjectEqualOAll);
				}
			}
			else if (viewer2.SupportedDisplayModes.HasFlag(DiffDisplayMode.ObjectRelated))
			{
				if (viewer2.CurrentDisplayMode != DiffDisplayMode.ObjectRelated)
				{
					viewer2.SetDisplayMode(DiffDisplayMode.ObjectRelated | DiffDisplayMode.ObjectEqualOAll);
				}
			}
			return viewer2;
		}

		/// <summary>
		/// Updates the tree for the pair currently shown, not necessarily the pair of the viewer
		/// that raised the event.
		/// </summary>
		void AcceptStateChanged(object sender, EventArgs eventArgs)
		{
			UpdateProjectViewerAcceptState();
		}

		/// <summary>
		/// The tree is checked first, then any cached object viewer.
		/// </summary>
		public bool IsDirty()
		{
			if (_currentProjectDiffViewer != null && _currentProjectDiffViewer.IsDirty()) return true;
			return _cachedDiffViewers.Values.Any(dv => dv.IsDirty());
		}

		#endregion

		/// <summary>
		/// _bDuringUnload makes OnProjectClosed ignore the close this method triggers. Exceptions
		/// from closing or deleting are swallowed so teardown continues, and the flag is reset in
		/// finally, including on the early return.
		/// </summary>
		private void Unload(ICompareProject compareProject)
		{
			if (compareProject == null) return; // nothing to do
			try
			{
				_bDuringUnload = true;
				IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(compareProject.ProjectHandle);
				if (project == null)
				{
					return; // nothing to do
				}
				if (compareProject.CloseProject)
				{
					project.Close();
				}
				if (compareProject.DeleteProject)
				{
					AuthFile.Delete(project.Path);
				}
			}
			catch
			{
				// ignore exceptions
			}
			finally
			{
				_bDuringUnload = false;
			}
		}

		/// <summary>
		/// Returns false only when a current tree exists and MaybeCommitChanges refuses, through
		/// Cancel or a failed commit. The old tree's selected guid is remembered and given to the
		/// new tree, so a new comparison reselects the object selected in the previous one when it
		/// exists there.
		/// </summary>
		private bool SetProjectDiffViewer(ProjectDiffView projectDiffViewer)
		{
			if (_currentProjectDiffViewer == projectDiffViewer) return true; // nothing to do;
			try
			{
				Cursor = Cursors.WaitCursor;
				this.SuspendLayout();
				if (_currentProjectDiffViewer != null)
				{
					if (!MaybeCommitChanges(true))
					{
						return false;
					}
					_selectedObjectGuid = _currentProjectDiffViewer.SelectedObjectGuid;
					_currentProjectDiffViewer.TreeClick -= OnProjectDiffViewTreeClick;
					DetachKeyboardEvents(_currentProjectDiffViewer.EmbeddedControl, OnKeyDownProjectView, MouseClickProjectHandler);
					_splitContainer.Panel1.Controls.Clear();
					if (_currentProjectDiffViewer.EmbeddedControl != null)
					{
						_currentProjectDiffViewer.EmbeddedControl.Dispose();
					}
					_currentProjectDiffViewer = null;
				}
				if(projectDiffViewer != null)
				{
					projectDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
					_splitContainer.Panel1.Controls.Add(projectDiffViewer.EmbeddedControl);
					_currentProjectDiffViewer = projectDiffViewer;
					// The tree always runs in ObjectRelated mode.
					_currentProjectDiffViewer.SetDisplayMode(DiffDisplayMode.ObjectRelated);
					_currentProjectDiffViewer.UpdateContents(true);
					AttachKeyboardEvents(_currentProjectDiffViewer.EmbeddedControl, OnKeyDownProjectView, MouseClickProjectHandler);
					_currentProjectDiffViewer.EmbeddedControl.Focus();
					_currentProjectDiffViewer.SelectedObjectGuid = _selectedObjectGuid;
					_currentProjectDiffViewer.TreeClick += OnProjectDiffViewTreeClick;
				}
				return true;
			}
			finally
			{
				this.ResumeLayout();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Once shown, a viewer stays a child of Panel2. A cached viewer is only brought to the
		/// front with SetChildIndex(0), while a new one is added and filled by UpdateContents.
		/// Passing the viewer already shown does nothing, and passing null only detaches the
		/// current one.
		/// </summary>
		private void SetObjectDiffViewer(IEmbeddedDiffViewer2 objectDiffViewer, bool bCached, bool bAcceptAll)
		{
			try
			{
				Cursor = Cursors.WaitCursor;


				if (_currentObjectDiffViewer == objectDiffViewer) return;

				if (_currentObjectDiffViewer != null)
				{
					// Keyboard handlers are detached from the previous viewer, since every display
					// reattaches them.
					DetachKeyboardEvents(_currentObjectDiffViewer.EmbeddedControl, OnKeyDownObjectView, MouseClickObjectHandler);
					_currentObjectDiffViewer = null;
				}

				if (objectDiffViewer != null)
				{
					objectDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
					if (!bCached)
					{
						_splitContainer.Panel2.Controls.Add(objectDiffViewer.EmbeddedControl);
					}
					_splitContainer.Panel2.Controls.SetChildIndex(objectDiffViewer.EmbeddedControl, 0);
					_currentObjectDiffViewer = objectDiffViewer;
					if (!bCached)
					{
						objectDiffViewer.UpdateContents(true);
					}
					AttachKeyboardEvents(_currentObjectDiffViewer.EmbeddedControl, OnKeyDownObjectView, MouseClickObjectHandler);
					_splitContainer.ActiveControl = _currentObjectDiffViewer.EmbeddedControl;
					// Accept-all applies only to newly built viewers, so choices already made in a
					// cached viewer are not overwritten.
					if (bAcceptAll && !bCached)
					{
						AcceptAllChanges(objectDiffViewer);
					}
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		void OnProjectDiffViewTreeClick(object sender, EventArgs e)
		{
			TryForwardToObject();
		}

		/// <summary>
		/// Without pending changes, or once a project close is under way, everything is discarded
		/// without a prompt. Otherwise the user is asked, with Yes as the default and Cancel
		/// offered only when allowCancel is true. Every path that reaches FinishAll also detaches
		/// OnViewClosing, so a later close does not prompt again until DisplayTwoProjects
		/// reattaches it. Returns false on Cancel or when finishing throws, after showing the
		/// error.
		/// </summary>
		private bool MaybeCommitChanges(bool allowCancel)
		{
			try
			{
				if (IsDirty() && !_duringClose)
				{
					PromptChoice pc = allowCancel ? PromptChoice.YesNoCancel : PromptChoice.YesNo;
					switch (APEnvironment.Engine.MessageService.Prompt(Resources.PromptCommitChanges, pc, PromptResult.Yes))
					{
						case PromptResult.Yes:
							FinishAll(true);
							return true;
						case PromptResult.No:
							FinishAll(false);
							return true;
						case PromptResult.Cancel:
						default:
							return false;
					}
				}
				FinishAll(false);
				return true;
			}
			catch (Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Public entry point that finishes every cached viewer and the tree without any prompt.
		/// </summary>
		public void Finish(bool bCommit)
		{
			FinishAll(bCommit);
		}

		/// <summary>
		/// _bDuringAccept is true only when committing, so the cancel checks let the resulting
		/// writes through. Each cached viewer finishes first. The tree then receives
		/// commitedGuids.Contains as a predicate, which is true for the left guid of every cached
		/// pair, including Guid.Empty for pairs with no left object.
		/// </summary>
		private void FinishAll(bool bCommit)
		{
			try
			{
				if (APEnvironment.Engine.Frame is IFrame4)
				{
					((IFrame4) APEnvironment.Engine.Frame).ViewClosing -= OnViewClosing;
				}
				LHashSet<Guid> commitedGuids = new LHashSet<Guid>();
				_bDuringAccept = bCommit;
				foreach (KeyValuePair<Tuple<Guid, Guid>, IEmbeddedDiffViewer2> pair in _cachedDiffViewers)
				{
					pair.Value.Finish(bCommit);
					commitedGuids.Add(pair.Key.Item1);
				}
				_currentProjectDiffViewer.Finish(bCommit, commitedGuids.Contains, true);
			}
			finally
			{
				_bDuringAccept = false;
			}
		}

		/// <summary>
		/// Only the left project's handle triggers anything; any other handle returns true without
		/// a prompt. When the prompt succeeds during a project close, _duringClose suppresses a
		/// second prompt while the view itself closes.
		/// </summary>
		public bool CommitChanges(int projectHandle, bool duringProjectClose, bool allowCancel)
		{
			if (_leftProject != null && _leftProject.ProjectHandle == projectHandle)
			{
				bool b = MaybeCommitChanges(allowCancel);
				if (b && duringProjectClose)
				{
					_duringClose = true;
					APEnvironment.Engine.Frame.CloseView(this);
				}
				return b;
			}

			return true;
		}

		/// <summary>
		/// Only the tree's states change; cached object viewers keep theirs.
		/// </summary>
		public void SetAllAccepted(AcceptState state = AcceptState.Accepted)
		{
			_currentProjectDiffViewer.SetAllAcceptStates(state);
		}

		private static void AcceptAllChanges(IEmbeddedDiffViewer2 viewer)
		{
			viewer.SetAllAcceptStates(AcceptState.Accepted);
		}

		/// <summary>
		/// Tag records which viewer opened the shared menu, and the whole-object handlers use it to
		/// pick a branch. For the tree, the "this" items stay hidden, the whole-object item shown
		/// is the one opposite the current node state, and both project-wide items are visible.
		/// </summary>
		private void MouseClickProjectHandler(object sender, MouseEventArgs args)
		{
			if (args.Button != MouseButtons.Right) return;
			_contextMenuStrip.Tag = _currentProjectDiffViewer;
			bool b = _currentProjectDiffViewer.CanAcceptBlock || _currentProjectDiffViewer.CanAcceptSingle;
			_contextMenuAcceptThis.Visible = _contextMenuRejectThis.Visible = false;
			_contextMenuToggleThis.Visible = false;
			_contextMenuAcceptWholeObject.Visible = b && _currentProjectDiffViewer.CurrentAcceptState == AcceptState.Rejected;
			_contextMenuRejectWholeObject.Visible = b && _currentProjectDiffViewer.CurrentAcceptState != AcceptState.Rejected;
			_contextMenuAcceptProject.Visible = _contextMenuRejectProject.Visible = true;
			_contextMenuStrip.Show((Control)sender, args.Location);
		}

		/// <summary>
		/// Wrapped viewers show the toggle item instead of the separate accept and reject items.
		/// The whole-object items are always visible here, and the project items are hidden.
		/// </summary>
		private void MouseClickObjectHandler(object sender, MouseEventArgs args)
		{
			if (args.Button != MouseButtons.Right) return;
			_contextMenuStrip.Tag = _currentObjectDiffViewer;
			bool bShowActionCMs = _currentObjectDiffViewer.CanAcceptBlock || _currentObjectDiffViewer.CanAcceptSingle;
			bool bIsWrapper = _currentObjectDiffViewer is IEmbeddedDiffViewerWrapper;
			_contextMenuAcceptThis.Visible = bShowActionCMs && !bIsWrapper && _currentObjectDiffViewer.CurrentAcceptState == AcceptState.Rejected;
			_contextMenuRejectThis.Visible = bShowActionCMs && !bIsWrapper && _currentObjectDiffViewer.CurrentAcceptState != AcceptState.Rejected;
			_contextMenuToggleThis.Visible = bShowActionCMs && bIsWrapper;
			_contextMenuAcceptWholeObject.Visible = _contextMenuRejectWholeObject.Visible = true;
			_contextMenuAcceptProject.Visible = _contextMenuRejectProject.Visible = false;
			_contextMenuStrip.Show((Control)sender, args.Location);
		}

		/// <summary>
		/// The accept, reject and toggle items all route here and make the same call: AcceptSingle
		/// when it is available, otherwise AcceptBlock. The tree state for the shown pair is then
		/// recomputed from the viewer's dirtiness.
		/// </summary>
		private void ContextMenuAcceptAnyClick(object sender, EventArgs e)
		{
			Debug.Assert(_contextMenuStrip.Tag == _currentObjectDiffViewer);
			if (_currentObjectDiffViewer.CanAcceptSingle)
				_currentObjectDiffViewer.AcceptSingle();
			else
				_currentObjectDiffViewer.AcceptBlock();
			UpdateProjectViewerAcceptState();
		}

		/// <summary>
		/// When opened from the object viewer, all changes in it and the tree node of the shown
		/// pair are accepted. When opened from the tree, the selected node's pair is accepted along
		/// with its cached viewer if one exists; no new viewer is built.
		/// </summary>
		private void ContextMenuAcceptWholeObjectClick(object sender, EventArgs e)
		{
			if (_contextMenuStrip.Tag == _currentObjectDiffViewer)
			{
				if (_currentObjectDiffViewer != null)
				{
					_currentObjectDiffViewer.SetAllAcceptStates(AcceptState.Accepted);
				}
				_currentProjectDiffViewer.SetAcceptState(_leftObjectGuid, _rightObjectGuid, AcceptState.Accepted);
			}
			else
			{
				int objectHandle, otherObjectHandle;
				Guid objectGuid, otherObjectGuid;
				AcceptState state;
				if (_currentProjectDiffViewer.GetForwardToObjectTarget(out objectHandle, out objectGuid, out otherObjectHandle, out otherObjectGuid, out state))
				{
					IEmbeddedDiffViewer2 viewer;
					if (_cachedDiffViewers.TryGetValue(Tuple.Create(objectGuid, otherObjectGuid), out viewer))
					{
						viewer.SetAllAcceptStates(AcceptState.Accepted);
					}

					_currentProjectDiffViewer.SetAcceptState(objectGuid, otherObjectGuid, AcceptState.Accepted);
				}
			}
		}

		/// <summary>
		/// Mirrors the accept handler, setting Rejected on the same targets.
		/// </summary>
		private void ContextMenuRejectWholeObjectClick(object sender, EventArgs e)
		{
			if (_contextMenuStrip.Tag == _currentObjectDiffViewer)
			{
				if (_currentObjectDiffViewer != null)
				{
					_currentObjectDiffViewer.SetAllAcceptStates(AcceptState.Rejected);
				}
				_currentProjectDiffViewer.SetAcceptState(_leftObjectGuid, _rightObjectGuid, AcceptState.Rejected);
			}
			else
			{
				int objectHandle, otherObjectHandle;
				Guid objectGuid, otherObjectGuid;
				AcceptState state;
				if (_currentProjectDiffViewer.GetForwardToObjectTarget(out objectHandle, out objectGuid, out otherObjectHandle, out otherObjectGuid, out state))
				{
					IEmbeddedDiffViewer2 viewer;
					if (_cachedDiffViewers.TryGetValue(Tuple.Create(objectGuid, otherObjectGuid), out viewer))
					{
						viewer.SetAllAcceptStates(AcceptState.Rejected);
					}

					_currentProjectDiffViewer.SetAcceptState(objectGuid, otherObjectGuid, AcceptState.Rejected);
				}
			}
		}

		/// <summary>
		/// Covers the tree and every cached viewer. Pairs not opened yet are later fully accepted
		/// by DisplayTwoObjects, because their tree state is Accepted.
		/// </summary>
		private void ContextMenuAcceptProjectClick(object sender, EventArgs e)
		{
			Debug.Assert(_contextMenuStrip.Tag == _currentProjectDiffViewer);
			_currentProjectDiffViewer.SetAllAcceptStates(AcceptState.Accepted);
			foreach (IEmbeddedDiffViewer2 viewer in _cachedDiffViewers.Values)
			{
				viewer.SetAllAcceptStates(AcceptState.Accepted);
			}
		}

		/// <summary>
		/// Counterpart of the project-wide accept, setting Rejected everywhere.
		/// </summary>
		private void ContextMenuRejectProjectClick(object sender, EventArgs e)
		{
			Debug.Assert(_contextMenuStrip.Tag == _currentProjectDiffViewer);
			_currentProjectDiffViewer.SetAllAcceptStates(AcceptState.Rejected);
			foreach (IEmbeddedDiffViewer2 viewer in _cachedDiffViewers.Values)
			{
				viewer.SetAllAcceptStates(AcceptState.Rejected);
			}
		}

		#region AbstractUserControl implementation
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Releases the designer container, which owns the context menu.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeDiffView));
			this._splitContainer = new System.Windows.Forms.SplitContainer();
			this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._contextMenuAcceptThis = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuRejectThis = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuToggleThis = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuAcceptWholeObject = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuRejectWholeObject = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuAcceptProject = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuRejectProject = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
			this._splitContainer.SuspendLayout();
			this._contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _splitContainer
			// 
			resources.ApplyResources(this._splitContainer, "_splitContainer");
			this._splitContainer.Name = "_splitContainer";
			// 
			// _contextMenuStrip
			// 
			resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
			this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._contextMenuAcceptThis,
            this._contextMenuRejectThis,
            this._contextMenuToggleThis,
            this._contextMenuAcceptWholeObject,
            this._contextMenuRejectWholeObject,
            this._contextMenuAcceptProject,
            this._contextMenuRejectProject});
			this._contextMenuStrip.Name = "_contextMenuStrip";
			// 
			// _contextMenuAcceptThis
			// 
			this._contextMenuAcceptThis.Name = "_contextMenuAcceptThis";
			resources.ApplyResources(this._contextMenuAcceptThis, "_contextMenuAcceptThis");
			this._contextMenuAcceptThis.Click += new System.EventHandler(this.ContextMenuAcceptAnyClick);
			// 
			// _contextMenuRejectThis
			// 
			this._contextMenuRejectThis.Name = "_contextMenuRejectThis";
			resources.ApplyResources(this._contextMenuRejectThis, "_contextMenuRejectThis");
			this._contextMenuRejectThis.Click += new System.EventHandler(this.ContextMenuAcceptAnyClick);
			// 
			// _contextMenuToggleThis
			// 
			this._contextMenuToggleThis.Name = "_contextMenuToggleThis";
			resources.ApplyResources(this._contextMenuToggleThis, "_contextMenuToggleThis");
			this._contextMenuToggleThis.Click += new System.EventHandler(this.ContextMenuAcceptAnyClick);
			// 
			// _contextMenuAcceptWholeObject
			// 
			this._contextMenuAcceptWholeObject.Name = "_contextMenuAcceptWholeObject";
			resources.ApplyResources(this._contextMenuAcceptWholeObject, "_contextMenuAcceptWholeObject");
			this._contextMenuAcceptWholeObject.Click += new System.EventHandler(this.ContextMenuAcceptWholeObjectClick);
			// 
			// _contextMenuRejectWholeObject
			// 
			this._contextMenuRejectWholeObject.Name = "_contextMenuRejectWholeObject";
			resources.ApplyResources(this._contextMenuRejectWholeObject, "_contextMenuRejectWholeObject");
			this._contextMenuRejectWholeObject.Click += new System.EventHandler(this.ContextMenuRejectWholeObjectClick);
			// 
			// _contextMenuAcceptProject
			// 
			this._contextMenuAcceptProject.Name = "_contextMenuAcceptProject";
			resources.ApplyResources(this._contextMenuAcceptProject, "_contextMenuAcceptProject");
			this._contextMenuAcceptProject.Click += new System.EventHandler(this.ContextMenuAcceptProjectClick);
			// 
			// _contextMenuRejectProject
			// 
			this._contextMenuRejectProject.Name = "_contextMenuRejectProject";
			resources.ApplyResources(this._contextMenuRejectProject, "_contextMenuRejectProject");
			this._contextMenuRejectProject.Click += new System.EventHandler(this.ContextMenuRejectProjectClick);
			// 
			// TreeDiffView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._splitContainer);
			this.Name = "TreeDiffView";
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
			this._splitContainer.ResumeLayout(false);
			this._contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Panel1 hosts the project tree, and Panel2 hosts the stacked object viewers.
		/// </summary>
		private SplitContainer _splitContainer;
		/// <summary>
		/// A single menu serves both panels; its Tag holds the viewer that opened it.
		/// </summary>
		private ContextMenuStrip _contextMenuStrip;
		private ToolStripMenuItem _contextMenuAcceptThis;
		private ToolStripMenuItem _contextMenuRejectThis;
		private ToolStripMenuItem _contextMenuToggleThis;
		private ToolStripMenuItem _contextMenuAcceptWholeObject;
		private ToolStripMenuItem _contextMenuRejectWholeObject;
		private ToolStripMenuItem _contextMenuAcceptProject;
		private ToolStripMenuItem _contextMenuRejectProject;

		#region Fields

		/// <summary>
		/// Keyed by (left guid, right guid), where Guid.Empty stands for a missing side. Entries
		/// live until DisplayTwoProjects disposes them.
		/// </summary>
		private readonly LDictionary<Tuple<Guid, Guid>, IEmbeddedDiffViewer2> _cachedDiffViewers = new LDictionary<Tuple<Guid, Guid>, IEmbeddedDiffViewer2>(); 
		private ICompareProject _leftProject,
		                      _rightProject;
		/// <summary>
		/// The pair shown in the object panel, used for accept-state sync and the object cancel
		/// check.
		/// </summary>
		private Guid _leftObjectGuid,
		             _rightObjectGuid;
		private readonly IEnumerable<ICustomizedEmbeddedDiffViewerFactorySelector> _customizedEmbeddedDiffViewerFactorySelectors = APEnvironment.CreateCustomizedEmbeddedDiffViewerFactorySelectors();
		private ProjectDiffOptions _options;

		private IEmbeddedDiffViewer2 _currentObjectDiffViewer;
		private ProjectDiffView _currentProjectDiffViewer;
		/// <summary>
		/// Carries the tree selection from one comparison's tree to the next.
		/// </summary>
		private Guid _selectedObjectGuid;

		/// <summary>
		/// Guards used by OnProjectClosed, the cancel checks and MaybeCommitChanges respectively.
		/// </summary>
		private bool _bDuringUnload,
		             _bDuringAccept,
		             _duringClose;
		/// <summary>
		/// Set while transaction events are subscribed; it lets OnObjectModificationRequested stay
		/// silent after the first reported cancellation.
		/// </summary>
		private bool _bProjectStructureSubscribed;
		private bool _bHadCancelledActionDuringTransaction;
		private IContainer components;
		#endregion
	}
}

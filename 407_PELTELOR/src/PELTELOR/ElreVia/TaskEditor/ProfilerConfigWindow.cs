/*
 * Shows a task's profiler call tree in a TreeTableView with a name column, a timing checkbox and a
 * coverage checkbox. SetObject finds the profiler and subscribes to its CalltreeChanged event,
 * which rebuilds the view through ShowTask. ShowTask uses the profiler, so SetObject must run
 * first. ProfilingConfigNode mirrors the profiler's node tree and turns checkbox edits into the
 * Active and Coverage flags of whole subtrees. After each change it pushes the task
 * configuration's language model again. Only one task may own profiling at a time, through the
 * profiler's CurrentTaskGuid.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// Shows call graph of the current task and a timing and coverage profiling checkbox for every node of the task
	/// </summary>
	public class ProfilerConfigWindow : UserControl
	{	 
		/// <summary>
		/// Only disposed in Dispose; the designer code adds nothing to it.
		/// </summary>
		private System.ComponentModel.Container components = null;				
		/// <summary>
		///  The editor that contains this task list.
		/// </summary>
		private TaskEditor _editor;

		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _configView;
		/// <summary>
		/// Stays null until SetObject finds a profiler. It is also the instance whose
		/// CalltreeChanged event this window is subscribed to.
		/// </summary>
		private Profiler _profiler;

		/// <summary>
		/// Constructs the view and defines the columns that should be shown
		/// </summary>
		/// <param name="editor">The editor that contains this call list view</param>
		/// <since>3.5.9.0</since>
		public ProfilerConfigWindow(TaskEditor editor)
		{
			InitializeComponent();

			_editor = editor;
			_profiler = null;
		}

		/// <summary>
		/// Rebuilds the whole model from the editor's current task on every call tree change.
		/// Expanded state and column width are recomputed by ShowTask.
		/// </summary>
		void OnCalltreeChanged(object sender, EventArgs e)
		{
			// refresh the profiling menu
			ShowTask(_editor.GetTaskToRead());
		}

		/// <summary>
		/// Sets the object to be shown by this view. Must be called immediately
		/// after construction.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project the object is contained in</param>
		/// <param name="objectGuid">GUID of the object the call list is for</param>
		/// <since>3.5.9.0</since>
		public void SetObject(int nProjectHandle, System.Guid objectGuid)
		{
			// The profiler is looked up by the parent GUID of the task configuration object
			// together with the project handle.
			IMetaObject obj = _editor.GetTaskConfigObjectToRead().MetaObject;
			IProfiler profiler = APEnvironment.ProfilerMgr.GetProfiler(obj.ParentObjectGuid, nProjectHandle);
			// The handler is only moved when a different, non-null profiler is found.
			// Unsubscribing the old one first keeps at most one subscription alive, and calling
			// this again with the same profiler changes nothing.
			if (profiler != _profiler && profiler != null)
			{
				if (_profiler != null)
				{
					_profiler.CalltreeChanged -= new EventHandler(OnCalltreeChanged);
				}
				_profiler = profiler as Profiler;
				_profiler.CalltreeChanged += new EventHandler(OnCalltreeChanged);
			}
			return;
		}

		/// <summary>
		/// Shows the call graph of the given task in this TreeTableView
		/// </summary>
		/// <param name="task">The task whose call tree is shown</param>
		/// <since>3.5.9.0</since>
		public void ShowTask(ITaskObject task)
		{
			// get current call tree for this project and in this task
			IProfilingInfoNode root = _profiler.GetCallTree(task.Name);
			
			// BeginUpdate and SuspendLayout are paired in finally, so a failing model construction
			// cannot leave the view frozen.
			try
			{
				this.SuspendLayout();
				_configView.BeginUpdate();

				// tell tree-table-view to show data
				_configView.Model = new ProfilingConfigModel(_editor, task, root, _configView, _profiler);
				_configView.ExpandAll();
				// Runs after ExpandAll so the name column is sized with all nested names visible.
				_configView.AdjustColumnWidth(0, false);
			}
			finally
			{
				_configView.EndUpdate();
				this.ResumeLayout();
			}
		}
		/// <summary>
		/// Unsubscribes from the call tree changes of the profiler.
		/// </summary>
		/// <since>3.5.11.19</since>
		public void TreatHandleDestroyed()
		{
			// Must be called when the handle goes away. Otherwise the profiler keeps a reference
			// to this window through the event.
			if (_profiler != null)
				_profiler.CalltreeChanged -= new EventHandler(OnCalltreeChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				// Removing the handler also works if TreatHandleDestroyed already ran, because
				// removing an absent delegate does nothing.
				if (_profiler != null)
					_profiler.CalltreeChanged -= new EventHandler(OnCalltreeChanged);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfilerConfigWindow));
			this._configView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.SuspendLayout();
			// 
			// _configView
			// 
			_configView.BackColor = System.Drawing.SystemColors.Window;
			_configView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this._configView, "_configView");
			_configView.DoNotShrinkColumnsAutomatically = false;
			_configView.GridLines = false;
			_configView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			_configView.HideSelection = true;
			_configView.ImmediateEdit = false;
			_configView.Indent = 20;
			_configView.KeepColumnWidthsAdjusted = false;
			_configView.Model = null;
			_configView.MultiSelect = true;
			this._configView.Name = "_configView";
			_configView.OpenEditOnDblClk = false;
			_configView.Scrollable = true;
			_configView.ShowLines = true;
			_configView.ShowPlusMinus = true;
			_configView.ShowRootLines = true;
			this._configView.LostFocus += new EventHandler(this._configView_LostFocus);
			// 
			// ProfilerConfigWindow
			// 
			this.Controls.Add(this._configView);
			this.Name = "ProfilerConfigWindow";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}
		#endregion

		private void _configView_LostFocus(System.Object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Always reports failure: this view does not select by position.
		/// </summary>
		public bool Select(long lPosition)
		{
			return false;
		}

		public bool GetSelection(out long lPosition)
		{
			// -1 together with false means no position is selected.
			lPosition = -1;
			return false;
		}
	}

	/// <summary>
	/// Wraps one IProfilingInfoNode for the TreeTableView. The model, the root wrapper and the
	/// parent wrapper are kept so edits can reach the profiler and refresh other rows.
	/// </summary>
	internal class ProfilingConfigNode : ITreeTableNode
	{
		private TreeTableView _treeTableView;
		private IProfilingInfoNode _node;
		private ProfilingConfigNode _root;
		private ArrayList _alChildren = new ArrayList();
		private ProfilingConfigModel _model;
		private ProfilingConfigNode _parent;
		private const int COLUMN_ELEMENTNAME = 0;
		private const int COLUMN_PROFILE = 1;
		private const int COLUMN_COVERAGE = 2;
		/// <summary>
		/// Builds the whole wrapper tree eagerly and recursively. A null root marks this node as
		/// the root, and every descendant receives that same root.
		/// </summary>
		public ProfilingConfigNode(TreeTableView treeTableView, IProfilingInfoNode node, ProfilingConfigModel model, ProfilingConfigNode root, ProfilingConfigNode parent)
		{
			_treeTableView = treeTableView;
			_model = model;
			_node = node;
			if (root == null)
				_root = this;
			else
				_root = root;
			_parent = parent;
			foreach (IProfilingInfoNode child in _node.Children)
			{
				ProfilingConfigNode subnode = new ProfilingConfigNode(_treeTableView, child, model, _root, this);
				_alChildren.Add(subnode);
			}
			return;
		}

		public bool HasChildren
		{
			get
			{
				return _alChildren.Count != 0;
			}
		}

		public int ChildCount
		{
			get
			{
				return _alChildren.Count;
			}
		}

		public object GetValue(int nColumnIndex)
		{ 
			// A task counts as current when no task owns profiling (Guid.Empty) or when this task
			// owns it. Otherwise both checkboxes read as unchecked.
			bool bCurrentTask = false;
			Profiler profiler = _model.GetProfiler();
			ITaskObject task = _model.GetTask();
			if (profiler.CurrentTaskGuid == Guid.Empty || profiler.CurrentTaskGuid == task.MetaObject.ObjectGuid)
				bCurrentTask = true;
			switch (nColumnIndex)
			{
				case COLUMN_ELEMENTNAME:
					// Strips the 10-character "CALLTASK__" prefix, so "CALLTASK__Init" is shown as
					// "Init".
					if (_node.Name.StartsWith("CALLTASK__"))
						return _node.Name.Substring(10);
					else
						return _node.Name;
				case COLUMN_PROFILE:
					if (bCurrentTask)
						return _node.Active;
					else
						return false;
				case COLUMN_COVERAGE:
					if (bCurrentTask)
						return _node.Coverage;
					else
						return false;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");				
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			bool bCurrentTask = false;
			Profiler profiler = _model.GetProfiler();
			ITaskObject task = _model.GetTask();
			if (profiler.CurrentTaskGuid == Guid.Empty || profiler.CurrentTaskGuid == task.MetaObject.ObjectGuid)
				bCurrentTask = true;
			switch (nColumnIndex)
			{
				case COLUMN_ELEMENTNAME:	// we have to catch COLUMN_ELEMENTNAME here because the editor would allow to edit see Task.OnMouseDown
					break;
				case COLUMN_PROFILE:
				{
					bool bValue = (bool)value;
					// Checking a box claims profiling for this task. If another task already owns
					// profiling, a message with that task's name is shown and nothing changes.
					if (bValue)
					{
						if (!bCurrentTask)
						{
							string szCurrentTask = GetProfilingTaskName(profiler);
							string szMsg = String.Format(ProfilingConfigModel.I18N("ProfilingNotPossible"), szCurrentTask);
							APEnvironment.MessageService.Information(szMsg, "ProfilerMessage");
							return;
						}
						else
							profiler.CurrentTaskGuid = task.MetaObject.ObjectGuid;
					}
					// With one selected row only this subtree changes. With several rows selected,
					// each selected row's subtree gets the same value, whichever row was clicked.
					if (_treeTableView.SelectedNodes.Count == 1)
					{
						SelectTiming(this, bValue);
					}
					else
					{
						foreach (TreeTableViewNode ttvNode in _treeTableView.SelectedNodes)
						{
							ProfilingConfigNode node = _treeTableView.GetModelNode(ttvNode) as ProfilingConfigNode;
							SelectTiming(node, bValue);
						}
					}
					// Once unchecking leaves nothing active, ownership is released so another task
					// can start profiling.
					if (!bValue && !profiler.IsActive())
						profiler.CurrentTaskGuid = Guid.Empty;
					// The language model is pushed again so the changed profiling flags take
					// effect for the task configuration.
					APEnvironment.LanguageModelMgr.PutLanguageModel(_model.Editor.GetTaskConfigObjectToRead(), true);
					return;
				}
				case COLUMN_COVERAGE:
				{
					bool bValue = (bool)value;
					if (bValue)
					{
						if (!bCurrentTask)
						{
							string szCurrentTask = GetProfilingTaskName(profiler);
							string szMsg = String.Format(ProfilingConfigModel.I18N("ProfilingNotPossible"), szCurrentTask);
							APEnvironment.MessageService.Information(szMsg, "ProfilerMessage");
							return;
						}
						else
							profiler.CurrentTaskGuid = task.MetaObject.ObjectGuid;
					}
					// The root's coverage is never changed here. If the box was checked, ownership
					// was already claimed before this return.
					if (this == _root)	// coverage for main prg must be checked because this will change if program bits have to be included!
						return;
					if (_treeTableView.SelectedNodes.Count == 1)
					{
						SelectCoverage(this, bValue);
					}
					else
					{
						foreach (TreeTableViewNode ttvNode in _treeTableView.SelectedNodes)
						{
							ProfilingConfigNode node = _treeTableView.GetModelNode(ttvNode) as ProfilingConfigNode;
							SelectCoverage(node, bValue);
						}
					}
					if (!bValue && !profiler.IsActive())
						profiler.CurrentTaskGuid = Guid.Empty;
					APEnvironment.LanguageModelMgr.PutLanguageModel(_model.Editor.GetTaskConfigObjectToRead(), true);
					return;
				}
				default:
					throw new InvalidOperationException("Cannot modify the cells of this node.");
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Always -1; no child search is done.
			return -1;
		}

		/// <summary>
		/// Indexes outside the child list make ArrayList throw ArgumentOutOfRangeException.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			object o = _alChildren[nIndex1];
			_alChildren[nIndex1] = _alChildren[nIndex2];
			_alChildren[nIndex2] = o;
			return;
		}

		public ITreeTableNode GetChild(int nIndex)
		{ 
			return (ITreeTableNode)_alChildren[nIndex];
		}

		public bool IsEditable(int nColumnIndex)
		{
			return (nColumnIndex == COLUMN_PROFILE || nColumnIndex == COLUMN_COVERAGE);
		}
 
		public ITreeTableNode Parent
		{ 
			get{ return _parent;}
		}

		private string GetProfilingTaskName(Profiler profiler)
		{
			foreach (ITaskObject task in _model.Editor.GetTaskConfigObjectToRead().Tasks)
			{
				if (task.MetaObject.ObjectGuid == profiler.CurrentTaskGuid)
					return task.MetaObject.Name;
			}
			return string.Empty;
		}

		/// <summary>
		/// Walks the whole wrapper tree from the given node. It raises Changed for every wrapper
		/// around infoNode, passing that wrapper's parent and its index among its siblings. The
		/// starting node is given index 0.
		/// </summary>
		private void RefreshNode(ProfilingConfigNode configNode, IProfilingInfoNode infoNode, int index)
		{
			if (configNode._node == infoNode)
				_model.RaiseChanged(new TreeTableModelEventArgs(configNode._parent, index, configNode));
			int i = 0;
			foreach (ProfilingConfigNode subNode in configNode._alChildren)
			{
				RefreshNode(subNode, infoNode, i);
				++i;
			}
		}

		private void SelectTiming(ProfilingConfigNode configNode, bool bValue)
		{
			// Timing and coverage exclude each other. Setting Active to true clears Coverage,
			// while setting it to false leaves Coverage unchanged.
			configNode._node.Active = bValue;
			if (configNode._node.Active)
				configNode._node.Coverage = false;
			// Each node in the subtree triggers a full walk from the root. A subtree of k nodes in
			// a tree of n nodes therefore visits about k times n wrappers.
			RefreshNode(_root, configNode._node, 0);
			foreach (ProfilingConfigNode subnode in configNode._alChildren)
			{
				SelectTiming(subnode, bValue);
			}
		}

		private void SelectCoverage(ProfilingConfigNode configNode, bool bValue)
		{
			// Mirrors SelectTiming: coverage set to true clears Active, and the whole subtree
			// receives the same value.
			configNode._node.Coverage = bValue;
			if (configNode._node.Coverage)
				configNode._node.Active = false;
			RefreshNode(_root, configNode._node, 0);
			foreach (ProfilingConfigNode subnode in configNode._alChildren)
			{
				SelectCoverage(subnode, bValue);
			}
		}
	}
}

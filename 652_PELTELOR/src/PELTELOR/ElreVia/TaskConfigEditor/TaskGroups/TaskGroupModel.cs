/*
 * Tree-table model for the task-group editor. It holds the group/task bundles and the core list,
 * and on Refill it builds one root row per bundle. It has three columns: name, core and priority.
 * Name and core are editable only when groups are editable on the target; priority never is.
 * Through its view it stores and restores view state around rebuilds, collects and re-expands
 * group rows by name, and looks rows up by name or position.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
	public class TaskGroupModel : AbstractTreeTableModel
	{
		private ITaskGroupViewListener _taskGroupViewListener;
		private TaskGroupsTreeTableView _ttv;
		
		/// <summary>
		/// The controller's list, which it inserts into and removes from by the same indices as its
		/// own group list.
		/// </summary>
		private List<TaskGroupTaskBundle> _taskGroupsAndTasks;
		/// <summary>
		/// The same list instance the controller holds; each group row reads it to build its core
		/// combo box.
		/// </summary>
		private IList<int> _alCores;

		internal TaskGroupModel(ITaskGroupViewListener taskGroupViewListener, List<TaskGroupTaskBundle> taskGroupsAndTasks, IList<int> alCores)
		{
			_taskGroupViewListener = taskGroupViewListener;
			_taskGroupsAndTasks = taskGroupsAndTasks;
			_alCores = alCores;

			// Column editability is fixed here from the listener's flag at construction.
			UnderlyingModel.AddColumn(Resources.Groupname, HorizontalAlignment.Left, 
			                          TaskGroupTreeTableViewRenderer.Renderer,
			                          TextBoxTreeTableViewEditor.TextBox, 
			                          taskGroupViewListener.TaskGroupsEditable);

			UnderlyingModel.AddColumn(Resources.Core, HorizontalAlignment.Left, 
								new ComboBoxTreeTableViewRenderer(),
								new ComboBoxTreeTableViewEditor(),
			                          taskGroupViewListener.TaskGroupsEditable);
			
			UnderlyingModel.AddColumn(Resources.Priority, HorizontalAlignment.Left, 
			                          TaskGroupTreeTableViewRenderer.Renderer, 
			                          TextBoxTreeTableViewEditor.TextBox, 
			                          false);
		}
		/// <summary>
		/// Needed before Refill can run; ExpandNodes and GetExpandedNodes skip their work while it
		/// is unset.
		/// </summary>
		internal void SetTreeTableView(TaskGroupsTreeTableView owningTreeTableView)
		{
			_ttv = owningTreeTableView;
		}
		
		/// <summary>
		/// Linear search of the root rows for an exact name match; iIndex is the row position, or
		/// -1 together with a null result when nothing matches.
		/// </summary>
		internal TaskGroupNode FindNode(string stTaskGroupName, out int iIndex)
		{
			TaskGroupNode taskGroupNode = null;
			iIndex = 0;

			bool bFound = false;
			ITreeTableNode node = UnderlyingModel.Sentinel;
			while(!bFound && iIndex < node.ChildCount)
			{
				TaskGroupNode currentTaskGroupNode = node.GetChild(iIndex) as TaskGroupNode;
				bFound = (null != currentTaskGroupNode) && (currentTaskGroupNode.TaskGroup.Groupname == stTaskGroupName);
				if (bFound)
				{
					taskGroupNode = currentTaskGroupNode;
				}
				else
				{
					iIndex = iIndex + 1;
				}
			}
			
			if (null == taskGroupNode)
			{
				iIndex = -1;
			}
			
			return taskGroupNode;
		}

		/// <summary>
		/// Only changes the bundle list; the row appears after the next Refill.
		/// </summary>
		internal void AddTaskGroup(TaskGroupTaskBundle emptyTaskGroup)
		{
			_taskGroupsAndTasks.Add(emptyTaskGroup);
		}

		internal void InsertTaskGroup(TaskGroupTaskBundle emptyTaskGroup, int iIndex)
		{
			_taskGroupsAndTasks.Insert(iIndex, emptyTaskGroup);
		}

		/// <summary>
		/// Rebuilds every root row from the bundles. View state is stored before the rows are
		/// cleared and restored in the finally block after EndUpdate, so it is put back even if
		/// building a row throws.
		/// </summary>
		internal void Refill(ITaskGroupViewListener taskGroupViewListener)
		{
			try
			{
				_ttv.BeginUpdate();
				_ttv.SuspendLayout();
				
				_ttv.StoreState();

				UnderlyingModel.ClearRootNodes();
				foreach(TaskGroupTaskBundle taskGroupsAndTask in _taskGroupsAndTasks)
				{
					UnderlyingModel.AddRootNode(new TaskGroupNode(this, taskGroupViewListener, taskGroupsAndTask.TaskGroup, taskGroupsAndTask.Tasks));
				}
			}
			finally
			{
				_ttv.ResumeLayout();
				
				_ttv.EndUpdate();
				
				_ttv.RestoreState();
			}
		}
		
		internal List<TaskGroupTaskBundle> TaskGroupsAndTasks
		{
			get
			{
				return _taskGroupsAndTasks;
			}
		}
		
		public IList<int> Cores
		{
			get
			{
				return _alCores;
			}
		}
		/// <summary>
		/// Removes only the root row; the bundle list is left as it is.
		/// </summary>
		public void RemoveNode(TaskGroupNode groupNode)
		{
			UnderlyingModel.RemoveRootNode(groupNode);
		}
		
		/// <summary>
		/// Reference comparison over the root rows; returns -1 if the node is not a root row.
		/// </summary>
		public int IndexOf(TaskGroupNode groupNodeParam)
		{
			int iCount = UnderlyingModel.Sentinel.ChildCount;
			for (int ii = 0; ii < iCount; ii++)
			{
				if (UnderlyingModel.Sentinel.GetChild(ii) as TaskGroupNode == groupNodeParam)
					return ii;
			}
			return -1;
		}
		
		/// <summary>
		/// Returns null for an out-of-range index, which RemoveTaskGroup relies on to detect that
		/// no row follows.
		/// </summary>
		public TaskGroupNode GetNode(int iIndex)
		{
			if( (iIndex < 0) || (iIndex >= UnderlyingModel.Sentinel.ChildCount) )
				return null;
			
			return UnderlyingModel.Sentinel.GetChild(iIndex) as TaskGroupNode;
		}
		
		/// <summary>
		/// Collects the column-0 names of expanded root rows; the result is empty when no view is
		/// attached.
		/// </summary>
		internal string[] GetExpandedNodes()
		{
			List<string> expandedNodes = new List<string>();
			if (null != _ttv)
			{
				int iChildCount = base.Sentinel.ChildCount;
				for (int ii = 0 ; ii < iChildCount ; ii++)
				{
					ITreeTableNode node = base.Sentinel.GetChild(ii);
					TreeTableViewNode viewNode = _ttv.GetViewNode(node);
					if (null != viewNode && viewNode.Expanded)
					{
						expandedNodes.Add(node.GetValue(0).ToString());
					}
				}
			}
			return expandedNodes.ToArray();
		}
		
		/// <summary>
		/// Expands the root rows whose name is in nodesToExpand; a name listed twice makes
		/// Dictionary.Add throw before anything is expanded.
		/// </summary>
		internal void ExpandNodes(ICollection<string> nodesToExpand)
		{
			if (null != _ttv && null != nodesToExpand)
			{
				Dictionary<string, object> dictNodesToExpand = new Dictionary<string, object>();
				
				foreach (string node in nodesToExpand)
				{
					dictNodesToExpand.Add(node, null);
				}
				
				try
				{
					_ttv.BeginUpdate();
					_ttv.SuspendLayout();

					int iChildCount = base.Sentinel.ChildCount;
					for (int ii = 0 ; ii < iChildCount ; ii++)
					{
						ITreeTableNode node = base.Sentinel.GetChild(ii);
						string sNodeName = node.GetValue(0).ToString();
						if (dictNodesToExpand.ContainsKey(sNodeName))
						{
							TreeTableViewNode viewNode = _ttv.GetViewNode(node);
							if (null != viewNode)
							{
								viewNode.Expand();
							}
						}
					}
				}
				finally 
				{
					//BeginUpdate ended Expanding
					_ttv.ResumeLayout();
					_ttv.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Raises a change event for a root row, with the sentinel as parent and the row's position
		/// among the root rows.
		/// </summary>
		internal void RaiseChanged(TaskGroupNode node)
		{
			base.RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
		}
	}
}

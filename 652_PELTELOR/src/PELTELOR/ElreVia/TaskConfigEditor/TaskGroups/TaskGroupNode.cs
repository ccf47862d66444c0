/*
 * Root row of the task-group table for one group, with its tasks as child rows sorted by
 * TaskComparer. The core cell offers a combo box built from the model's core list. Edits to name
 * or core go to the view listener, which validates them and records undoable actions. Whether a
 * cell is editable depends only on the listener's online state and its TaskGroupsEditable flag.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigEditor.Common;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
	public class TaskGroupNode : ITreeTableNode2
	{
		/// <summary>
		/// Matches the order of the columns added in TaskGroupModel's constructor.
		/// </summary>
		internal const int COLIDX_GROUPNAME = 0;
		internal const int COLIDX_CORE = 1;
		internal const int COLIDX_PRIORITY = 2;
		
		private ITaskGroupViewListener _taskGroupViewListener;
		private TaskGroupModel _model;
		private ITaskGroup _taskGroup;
		private TaskNode[] _taskNodes;

		public TaskGroupNode(TaskGroupModel model, ITaskGroupViewListener taskGroupViewListener, ITaskGroup taskGroup, ITaskObject5[] containedTasks)
		{
			_model = model;
			_taskGroupViewListener = taskGroupViewListener;
			_taskGroup = taskGroup;
			// Array.Sort reorders the passed array in place, so the caller's task array is sorted
			// too.
			if (null != containedTasks)
			{
				Array.Sort<PELTELOR.ElreVia.TaskConfig.ITaskObject5>(containedTasks, TaskComparer.Instance);
			}
			if (null != containedTasks)
			{
				// Without tasks, _taskNodes stays null, which ChildCount reports as 0.
				this._taskNodes = new TaskNode[containedTasks.Length];
				for (int ii = 0; ii < containedTasks.Length; ii++)
				{
					this._taskNodes[ii] = new TaskNode(this, containedTasks[ii]);
				}
			}
		}

		internal TaskNode[] TaskNodes
		{
			get
			{
				return this._taskNodes;
			}
		}

		/// <summary>
		/// Position of this row among the root rows, as used by EndDragDrop.
		/// </summary>
		internal int GetIndex()
		{
			return _model.Sentinel.GetIndex(this);
		}
		#region ITreeTableNode Members

		public bool HasChildren
		{
			get { return 0 != ChildCount; }
		}

		public int ChildCount
		{
			get 
			{
				int iChildCount = 0;
				if (null != _taskNodes)
					iChildCount = _taskNodes.Length;
				
				return iChildCount;
			}
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_GROUPNAME:
					return this._taskGroup.Groupname;
				case COLIDX_CORE:
					{
						List<CoreItem> allCores = new List<CoreItem>();
						
						// For cores {-1, 0, 2}, the list gets three items: the localized
						// TaskGroupType name of -1, then 0 and 2.
						foreach (int core in this._model.Cores)
						{
							if (core < 0)
							{
								string displayValue = ((TaskGroupType)core).ToString();
								displayValue = Helper.I18N(displayValue);
								allCores.Add(new CoreItem(core, displayValue));
							}
							else if( core >= 0)
							{
								allCores.Add(new CoreItem(core, core.ToString()));
							}
						}
						
						// The selected item is built fresh from the group's own core, so it need
						// not be one of the listed cores.
						CoreItem selectedCore = null;

						if(this._taskGroup.Core < 0)
						{
							string displayValue = ((TaskGroupType) this._taskGroup.Core).ToString();
							displayValue = Helper.I18N(displayValue);
							selectedCore = new CoreItem(this._taskGroup.Core, displayValue);
						}
						else
						{
							selectedCore = new CoreItem(this._taskGroup.Core, this._taskGroup.Core.ToString());
						}
						
						return new EditableComboBoxValue(allCores, selectedCore, true);
					}
				case COLIDX_PRIORITY:
					// Group rows show no priority.
					return string.Empty;
				default:
					return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case COLIDX_GROUPNAME:
					{
						// The name goes to the listener without checks; the length and duplicate
						// checks happen there.
						string stGroupName = (string)value;
						_taskGroupViewListener.TaskGroupChanged(this, this._taskGroup, stGroupName);
					}
					break;
				case COLIDX_CORE:
					// A null core selection is ignored.
					if(value != null)
					{
						CoreItem selectedCore = (CoreItem)value;
						_taskGroupViewListener.CoreChanged(this, this._taskGroup, selectedCore);
					}
					break;
			}

			// The row is reported changed after every SetValue, even when the listener rejected
			// the value.
			this._model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
		}
		
		/// <summary>
		/// Finds the child by Equals; returns -1 when it is absent or there are no tasks. The
		/// controller uses this to spot a drop onto the task's own group.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			int iIndex = -1;
			if (null != _taskNodes)
			{
				foreach (TaskNode taskNode in _taskNodes)
				{
					iIndex++;
					if (taskNode.Equals(node))
					{
						return iIndex;
					}
				}
			}
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{

		}

		/// <summary>
		/// Throws only when there are no tasks; with tasks present, a bad index fails on the array
		/// access.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			if (!HasChildren)
				throw new ArgumentOutOfRangeException("nIndex");

			return _taskNodes[(int) nIndex];
		}

		/// <summary>
		/// Returns whether the cell at column index <c>nColumnIndex</c> is editable.
		/// </summary>
		/// <param name="nColumnIndex">column index</param>
		/// <returns><c>true</c> iff the cell at the specified column index is editable</returns>
		public bool IsEditable(int nColumnIndex)
		{
			// can not edit in online mode
			if(this._taskGroupViewListener.IsOnline())
				return false;

			// task groups must be editable on this target
			if(!this._taskGroupViewListener.TaskGroupsEditable)
				return false;

			// so we are editable
			return true;
		}

		/// <summary>
		/// Returns the parent treetable node (following a simple linked list style parent-pointer hierarchy)
		/// for root nodes always <c>null</c> will be returned
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public string GetToolTipText(int nColumnIndex)
		{
			return null;
		}
		#endregion

		public ITaskGroup TaskGroup
		{
			get
			{
				return this._taskGroup;
			}
		}
		public bool DefaultGroup
		{
			get
			{
				return this._taskGroup.DefaultGroup;
			}
		}
	}
}

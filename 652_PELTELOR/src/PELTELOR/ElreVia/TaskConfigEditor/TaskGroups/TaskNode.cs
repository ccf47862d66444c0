/*
 * Read-only leaf row for one task under its group row. It has no children and no editable cells.
 * It returns the task object itself in the name column and the task's priority in the priority
 * column, and exposes its group row through Parent.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
	public sealed class TaskNode : ITreeTableNode2
	{
		private readonly TaskGroupNode _owningTaskGroupNode;
		private readonly ITaskObject5 _task;

		internal TaskNode(TaskGroupNode owningTaskGroupNode, ITaskObject5 task)
		{
			_owningTaskGroupNode = owningTaskGroupNode;
			_task = task;
			// The name is read once here, so TaskName keeps the name the task had when the row was
			// built.
			this.TaskName = task.MetaObject.Name;
		}
		internal string TaskName
		{
			get; 
			private set;
		}
		internal ITaskObject5 Task
		{
			get
			{
				return this._task;
			}
		}
		internal bool AllowDrag
		{
			get
			{
				// Hidden tasks cannot be dragged; BeginDrag returns no data object for them.
				return ! (_task is IHiddenObject);
			}
		}
		#region ITreeTableNode Members

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case TaskGroupNode.COLIDX_GROUPNAME:
					// The task object itself is returned, not its name.
					return this._task;
				case TaskGroupNode.COLIDX_CORE:
					return string.Empty;
				case TaskGroupNode.COLIDX_PRIORITY:
					return this._task.Priority;
				default:
					return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}
		
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		
		/// <summary>
		/// EndDragDrop reads this to find the group a dragged task comes from.
		/// </summary>
		public ITreeTableNode Parent
		{
			get
			{
				return _owningTaskGroupNode;
			}
		}

		public string GetToolTipText(int nColumnIndex)
		{
			return null;
		}
		#endregion

	}
}

/*
 * Drives the task-group table. It reads the groups, cores and tasks from the task configuration
 * and pairs each group with its tasks to build the tree-table model. It then turns button clicks,
 * cell edits and drag-drops into undoable actions, each created with this controller as its
 * listener. The listener methods at the end change the shared group list, the configuration's
 * group array and the model's bundles in step, then rebuild or remove rows. SetEnabled recomputes
 * the Add and Remove buttons after each selection, login, logout and removal. SetOwningEditor must
 * run first, because it creates the lists and the model that the other methods use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SandBar;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
	internal sealed class TaskGroupController : PELTELOR.ElreVia.TaskConfigEditor.Common.TaskConfigController, ITaskGroupViewListener, PELTELOR.ElreVia.TaskConfigEditor.Common.ITaskConfigViewListener, ITaskGroupModel
	{
		private ITaskGroupModelListener _taskGroupModelListener;
		private TaskGroupModel _taskGroupModel;

		private TaskGroupNode _selectedNode;
		/// <summary>
		/// Set by BeginDrag even when the drag is refused; GetDragDropEffects uses it to reject the
		/// group that already holds the task.
		/// </summary>
		private TaskNode _draggedTaskNode;

		/// <summary>
		/// Read from the target info in SetOwningEditor and stays false if that info is missing,
		/// which disables both buttons and every group cell.
		/// </summary>
		private bool _bTaskGroupsEditable;
		/// <summary>
		/// Its order must match the model's bundles and root rows, because the listener methods
		/// insert and remove by the same index in all three.
		/// </summary>
		private List<ITaskGroup> _taskGroups;
		/// <summary>
		/// Core numbers offered for groups, with negative entries shown as TaskGroupType names;
		/// with fewer than two entries no model is built.
		/// </summary>
		private IList<int> _alCores;

		/// <summary>
		/// Kept between calls: SetEnabled recomputes it on every call and clears it when no node is
		/// selected or removing is not allowed.
		/// </summary>
		private bool _bRemoveEnabled;
		
		internal TaskGroupController(ITaskGroupModelListener taskGroupModelListener)
		{
			_taskGroupModelListener = taskGroupModelListener;
		}

		//Evolution#1242: Focus the edited cell
		protected override void OnActionUndoneOrRedone(object sender, UndoEventArgs e)
		{
			// Undo and redo report the edited cell as an EEditorPosition result; a zero low byte
			// means there is no cell to focus.
			if (e.Result is PELTELOR.ElreVia.TaskConfigEditor.Common.EEditorPosition)
			{
				PELTELOR.ElreVia.TaskConfigEditor.Common.EEditorPosition eEditorPosition = (PELTELOR.ElreVia.TaskConfigEditor.Common.EEditorPosition)e.Result;
				if ((byte)eEditorPosition != 0)
				{
					// The upper 16 bits carry the value passed as iPriority; for example,
					// 0x00030000 combined with the Core position gives 3 and column 1.
					int iPriority = ((int) eEditorPosition & unchecked((int) 0xFFFF0000)) >> 16;
					eEditorPosition = eEditorPosition & PELTELOR.ElreVia.TaskConfigEditor.Common.EEditorPosition.PositionMask;

					// Any position other than GroupName and Core keeps column 0.
					int iColumn = 0;
					switch (eEditorPosition)
					{
						case PELTELOR.ElreVia.TaskConfigEditor.Common.EEditorPosition.GroupName:
							iColumn = 0;
							break;
						case PELTELOR.ElreVia.TaskConfigEditor.Common.EEditorPosition.Core:
							iColumn = 1;
							break;
					}
					_taskGroupModelListener.FocusCell(iPriority, iColumn);
				}
			}
		}

		private void SetEnabled()
		{
			// Both buttons start disabled and stay so without a model, while online, or on targets
			// where groups are not editable.
			bool bAddEnabled = false;
			_bRemoveEnabled = false;
			
			if (null != _taskGroupModel && !_editor.IsOnline() && _bTaskGroupsEditable)
			{
				TaskGroupNode taskGroupNode = _selectedNode;
				if (null != taskGroupNode)
					_bRemoveEnabled = !taskGroupNode.HasChildren && 1 < _taskGroups.Count;
					
				// Adding needs at least two core entries, the same threshold below which
				// SetOwningEditor builds no model.
				bAddEnabled = 1 < _alCores.Count;
			}

			_taskGroupModelListener.SetEnabled(PELTELOR.ElreVia.TaskConfigEditor.Common.EEditorPosition.AddTaskGroup, bAddEnabled);
			_taskGroupModelListener.SetEnabled(PELTELOR.ElreVia.TaskConfigEditor.Common.EEditorPosition.RemoveTaskGroup, _bRemoveEnabled);
		}
		
		#region ITaskGroupModel Members

		public TaskGroupModel TaskGroupModel
		{
			get { return _taskGroupModel; }
		}

		#endregion

		/// <summary>
		/// Writes a task's group name on the object fetched for modification; the finally block
		/// hands that object back through SetObject whenever it was obtained, even when it is not
		/// an ITaskObject5 or the assignment throws.
		/// </summary>
		internal static void SetTaskGroup(int iProjectHandle, Guid gdObject, string stTaskGroup)
		{
			IMetaObject metaObj = null;

			try
			{
				metaObj = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, gdObject);
				if (null != metaObj)
				{
					ITaskObject5 taskObject = metaObj.Object as ITaskObject5;
					if (null != taskObject)
					{
						taskObject.TaskGroup = stTaskGroup;
					}
				}
			}
			finally
			{
				if (null != metaObj)
				{
					APEnvironment.ObjectMgr.SetObject(metaObj, true, null);
				}
			}
		}
		/// <summary>
		/// Builds the model from the task configuration. Any exception while reading is swallowed;
		/// the buttons are then updated and no model is built.
		/// </summary>
		public override void SetOwningEditor(TaskConfigEditor editor)
		{
			base.SetOwningEditor(editor);

			//Evolution#629
			ITaskObject[] taskObjectsInTaskConfig = null;
			try
			{
				// A null or non-ITaskConfigObject7 result makes the next line throw, and the catch
				// turns that into the no-model path.
				ITaskConfigObject7 taskConfigToRead = editor.GetTaskConfigObject(false) as ITaskConfigObject7;
			
				ITargetTaskInfo10 info = taskConfigToRead.GetITargetTaskInfo() as ITargetTaskInfo10;
				if (null != info)
					_bTaskGroupsEditable = info.TaskGroupsEditable;
				
				// The list is created before the core check, so it exists even when no model is
				// built.
				_taskGroups = new List<ITaskGroup>();
				_taskGroups.AddRange( taskConfigToRead.GetTaskGroups() );
			
				// The cast throws if the target info is not ITargetTaskInfo8, which also ends in
				// the catch.
				_alCores = ((ITargetTaskInfo8)editor.TargetTaskInfo).MultiCoreCores;
				// With fewer than two cores no model is built, and SetEnabled disables both
				// buttons.
				if (_alCores.Count < 2)
				{
					SetEnabled();
					return;
				}
				taskObjectsInTaskConfig = taskConfigToRead.Tasks;
			}
			catch
			{
				SetEnabled();
				return;
			}
			
			// Pairs each group with the tasks whose TaskGroup equals its name exactly; tasks that
			// are not ITaskObject5 are skipped, and groups with a null name get a bundle without
			// tasks.
			List<TaskGroupTaskBundle> taskGroupsAndTasks = new List<TaskGroupTaskBundle>();
			if (null != _taskGroups)
			{
				foreach (ITaskGroup taskGroup in _taskGroups)
				{
					TaskGroupTaskBundle taskGroupAndTask = new TaskGroupTaskBundle(taskGroup);
					if ((null != taskObjectsInTaskConfig) && (taskGroup.Groupname != null))
					{
						List<ITaskObject5> tasks = new List<ITaskObject5>();

						for(int ii = 0; ii < taskObjectsInTaskConfig.Length; ii++) 
						{
							ITaskObject5 taskObject = taskObjectsInTaskConfig[ii] as ITaskObject5;
							if (null != taskObject)
							{
								if (taskGroup.Groupname.Equals(taskObject.TaskGroup))
								{
									tasks.Add(taskObject);
								}
							}
						}
						// Tasks is assigned only when something matched, so an empty group keeps
						// the bundle's default value.
						if(0 < tasks.Count)
						{
							taskGroupAndTask.Tasks = tasks.ToArray();
						}
					}
					taskGroupsAndTasks.Add(taskGroupAndTask);
				}
			}

			// Refill uses the view given to SetTreeTableView, so that view must be attached to the
			// new model before Refill runs.
			_taskGroupModel = new TaskGroupModel(this, taskGroupsAndTasks, _alCores);
			_taskGroupModelListener.SetTableModel(_taskGroupModel);
			_taskGroupModel.Refill(this);
			
			SetEnabled();
		}

		#region ITaskGroupViewListener Members

		public void TaskGroupNodeSelected(TaskGroupNode selectedNode)
		{
			// A null node clears the selection, which disables Remove.
			_selectedNode = selectedNode;
			SetEnabled();
		}

		public void AddTaskGroup()
		{
			// 1) Create a set of all existing task group names
			HashSet<string> existingGroupNames = new HashSet<string>();
			foreach (ITaskGroup existingGroup in _taskGroups)
			{
				existingGroupNames.Add(existingGroup.Groupname);
			}
			
			// 2) Create a new Groupname by simply trying out "NewGroup", "NewGroup_1", "NewGroup_2", ...
			int iDupNameCounter = 1;
			string stGroupname = "NewGroup";
			// For example, with NewGroup and NewGroup_1 present, the loop tries NewGroup and
			// NewGroup_1, then settles on NewGroup_2.
			while(existingGroupNames.Contains(stGroupname))
			{
				stGroupname = string.Format("NewGroup_{0}", iDupNameCounter);
				iDupNameCounter++;
			}
			
			// 3) Find a Core for the new task group
			int nCore = -1; // default device/target recommended task = non-core
			// The first core entry is used; -1 remains only when that list is empty.
			if (_alCores.Count > 0)
				nCore = _alCores[0];
			
			
			// 4) create the new task group
			ITaskGroup taskGroup = TaskConfigToRead.CreateTaskGroup();
			taskGroup.Groupname = stGroupname;
			taskGroup.Core = nCore;
			taskGroup.Editable = true;

			//Add the new task group at the end of the list
			int iIndex = _taskGroups.Count;
			// Applied through an undoable action rather than directly, with this controller passed
			// as both listener arguments.
			IUndoableAction action = AddTaskGroupAction.CreateAction(taskGroup, iIndex, this, this);
			ExecuteUndoableAction(action);
		}

		public void RemoveTaskGroup()
		{
			// Does nothing unless SetEnabled last allowed removal, a row is selected and the
			// editor is not monitoring.
			if (_bRemoveEnabled && _selectedNode != null && !_editor.Monitoring)
			{
				ITaskGroup taskGroup = _selectedNode.TaskGroup;
				// Position among the root rows, which matches the group list order.
				int iWhichTaskGroup = _taskGroupModel.IndexOf(_selectedNode);
				IUndoableAction action = RemoveTaskGroupAction.CreateAction(taskGroup, iWhichTaskGroup, this, this);
				ExecuteUndoableAction(action);
			}
		}

		public void AfterLogin()
		{
			// Login and logout change IsOnline, which gates both buttons.
			SetEnabled();
		}

		public void AfterLogout()
		{
			SetEnabled();
		}

		#endregion

		#region ITaskGroupModel Members

		public bool TaskGroupsEditable
		{
			get { return _bTaskGroupsEditable; }
		}

		#endregion

		#region ITaskGroupNodeListener Members

		public bool IsOnline()
		{
			// Without an owning editor the table counts as offline.
			if (null == _editor)
			{
				return false;
			}

			return _editor.IsOnline();
		}

		public void TaskGroupChanged(TaskGroupNode node, ITaskGroup taskGroup, string stName)
		{
			// Names must be 1 to 49 characters; a 50-character name shows InvalidGroupName and
			// leaves the group unchanged.
			if (string.IsNullOrEmpty(stName) || stName.Length > 49)
			{
				APEnvironment.MessageService.Error(Resources.InvalidGroupName, "TaskGroupErrors");
				return;
			}
			// check for duplicate taskgroup names
			bool foundDuplicate = false;
			foreach (TaskGroupTaskBundle taskGroupAndTasks in _taskGroupModel.TaskGroupsAndTasks)
			{
				ITaskGroup tg = taskGroupAndTasks.TaskGroup;
				// The comparison ignores case and skips the group being renamed (by reference), so
				// renaming Fast to FAST is allowed while another group named fast blocks it.
				if ((tg != taskGroup) && (stName.ToUpperInvariant() == tg.Groupname.ToUpperInvariant()))
				{
					foundDuplicate = true;
					break;
				}
			}
			if (foundDuplicate)
			{
				APEnvironment.MessageService.Error(Resources.DuplicateGroupName, "TaskGroupErrors");
				return;
			}

			// Only a name that passed both checks reaches the undoable action; SetValue still
			// reports the row changed either way.
			IUndoableAction action = ChangeGroupNameTreeTableNodeAction.CreateAction(node, stName, this);
			ExecuteUndoableAction(action);
		}

		public void CoreChanged(TaskGroupNode node, ITaskGroup taskGroup, CoreItem core)
		{
			// Core changes are not validated here; any item the combo box supplies is accepted.
			IUndoableAction action = ChangeCoreTreeTableNodeAction.CreateAction(node, core, this);
			ExecuteUndoableAction(action);
		}

		#endregion

		#region ITaskGroupDragDropListener Members

		public TaskDragDropDataObject BeginDrag(object sender, TaskNode draggedNode, out DragDropEffects eDragDropEffects)
		{
			TaskDragDropDataObject taskDragDropDataObject = null;
			eDragDropEffects = DragDropEffects.None;

			// Recorded before the checks, so a refused drag still leaves this field set.
			_draggedTaskNode = draggedNode;

			// Null is returned while online, for a null node, and for a hidden task.
			if (!_editor.IsOnline())
			{
				if (null != draggedNode && draggedNode.AllowDrag)
				{
					taskDragDropDataObject = new TaskDragDropDataObject(draggedNode, sender);
				}
			}

			return taskDragDropDataObject;
		}

		public DragDropEffects GetDragDropEffects(object sender, TaskGroupNode taskGroupNodePotentialDropTarget, TaskDragDropDataObject dataObject)
		{
			if ((taskGroupNodePotentialDropTarget != null) && (_draggedTaskNode != null))
			{
				// A non-negative index means the target already holds the dragged task, so
				// dropping there is refused.
				if (0 <= taskGroupNodePotentialDropTarget.GetIndex(_draggedTaskNode))
				{
					taskGroupNodePotentialDropTarget = null;
				}
			}
			if (taskGroupNodePotentialDropTarget != null)
			{
				// Missing data, or data started from a different sender, also refuses the drop, so
				// only moves within the same source are allowed.
				if (null == dataObject)
				{
					taskGroupNodePotentialDropTarget = null;
				}
				else if (sender != dataObject.Sender)
				{
					taskGroupNodePotentialDropTarget = null;
				}
			}
			
			// Move is the only effect ever granted.
			if (null != taskGroupNodePotentialDropTarget)
				return DragDropEffects.Move;

			return DragDropEffects.None;
		}

		public void EndDragDrop(TaskGroupNode taskGroupNodeDropTarget, TaskDragDropDataObject dataObject) 
		{
			if (null != taskGroupNodeDropTarget && null != dataObject)
			{
				// The source group is the task row's parent; if that parent is not a group row,
				// the drop does nothing.
				TaskGroupNode taskGroupNodeSource = dataObject.TaskNode.Parent as TaskGroupNode;
				if (null != taskGroupNodeSource)
				{
					string stOldTaskGroupName = taskGroupNodeSource.TaskGroup.Groupname;
					string stNewTaskGroupName = taskGroupNodeDropTarget.TaskGroup.Groupname;
					// These are the root-row positions of the two groups, not positions of tasks.
					int nOldTaskNo = taskGroupNodeSource.GetIndex();
					int nNewTaskNo = taskGroupNodeDropTarget.GetIndex();
					//Undo/redo
					IUndoableAction action = ChangeTaskGroupAction.CreateAction(dataObject.TaskNode.Task, stOldTaskGroupName, stNewTaskGroupName, nOldTaskNo, nNewTaskNo, this, this);
					ExecuteUndoableAction(action);
				}
			}
		}
		#endregion

		#region ITaskGroupListener Members

		/// <summary>
		/// Appends the group to the shared list, writes the whole list back to the configuration,
		/// adds an empty bundle and rebuilds the rows, so the three lists keep the same order.
		/// </summary>
		public void AddTaskGroup(ITaskGroup taskGroup)
		{
			//
			// Add the new task group at the end of the list
			//
			ITaskConfigObject7 taskCfgObject = TaskConfigToModify;

			//Neue Groups update
			_taskGroups.Add(taskGroup);
			taskCfgObject.SetTaskGroups(_taskGroups.ToArray());
			
			//Neue TaskGroupModel aktualisieren
			_taskGroupModel.AddTaskGroup(new TaskGroupTaskBundle(taskGroup));
			_taskGroupModel.Refill(this);
		}

		/// <summary>
		/// Works like AddTaskGroup but at iIndex, which must be from 0 to the current count for
		/// both the group list and the bundles.
		/// </summary>
		public void InsertTaskGroup(ITaskGroup taskGroup, int iIndex)
		{
			//
			// Inseert the new taskgroup in the list
			//
			ITaskConfigObject7 taskCfgObject = TaskConfigToModify;
			
			//Neue Groups update
			_taskGroups.Insert(iIndex, taskGroup);
			taskCfgObject.SetTaskGroups(_taskGroups.ToArray());
			
			//Neue TaskGroupModel aktualisieren
			_taskGroupModel.InsertTaskGroup(new TaskGroupTaskBundle(taskGroup), iIndex);
			_taskGroupModel.Refill(this);
		}

		/// <summary>
		/// Removes index iWhichTaskGroup from the root rows, the bundles and the group list in
		/// turn, so all three must be aligned on entry; the shortened list is then written back.
		/// </summary>
		public void RemoveTaskGroup(int iWhichTaskGroup)
		{
			//
			// remove the specified task group
			//
			TaskGroupNode groupNode = _taskGroupModel.GetNode(iWhichTaskGroup);
			
			//Neue TaskGroupModel aktualisieren
			_taskGroupModel.RemoveNode(groupNode);
			if (null != _taskGroupModel.TaskGroupsAndTasks)
			{
				_taskGroupModel.TaskGroupsAndTasks.RemoveAt(iWhichTaskGroup);
			}
			
			//Neue Groups aktualisieren
			_taskGroups.RemoveAt(iWhichTaskGroup);
			ITaskConfigObject7 taskCfgObject = TaskConfigToModify;
			taskCfgObject.SetTaskGroups(_taskGroups.ToArray());
		
			//when removing the selected row the next row should be selected
			//this could not be done in the treetable
			TaskGroupNode nextNode = _taskGroupModel.GetNode(iWhichTaskGroup);
			if (null != nextNode)
			{
				_taskGroupModelListener.SelectNode(nextNode);
			}
			
			// The selection and the group count have changed, so the buttons are recomputed.
			SetEnabled();
		}
		#endregion

	}
}

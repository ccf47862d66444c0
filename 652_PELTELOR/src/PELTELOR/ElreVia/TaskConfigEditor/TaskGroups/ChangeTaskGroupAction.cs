/*
 * Undo and redo actions for the task group editor. Each class records, when it is created, the
 * values it needs to switch one edit back and forth, and its Undo and Redo apply the old or new
 * value and return the editor position to focus. Every action is built through a static
 * CreateAction, which returns null when the model's TaskConfigToModify is null and otherwise
 * captures the state before the edit. Renames and core changes update both the read-only group
 * shown in the tree and the writable group from TaskConfigToModify, then raise a change on the
 * model. Group add and remove go through the view listener, and moving a task goes through
 * TaskGroupController by project handle and object GUID.
 */
using System;
using System.Collections.Generic;

using Core = PELTELOR.ElreVia.Core;
using Components = PELTELOR.ElreVia.Core.Components;
using LObjects = PELTELOR.ElreVia.Core.Objects;
using Utilities = PELTELOR.ElreVia.Utilities;
using Res = PELTELOR.ElreVia.TaskConfigEditor.Resources;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigEditor.Common;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
	#region Klasse AbstractTaskGroupAction (done)
	/// <summary>
	/// Base for the group actions. It holds the model that every action reads and writes and, when
	/// one is passed in, the view listener that the add and remove actions call.
	/// </summary>
	abstract class AbstractTaskGroupAction : AbstractAction
	{
		#region Felder
		protected ITaskGroupModel _taskGroupModel;
		protected ITaskGroupViewListener _taskGroupViewListener;
		#endregion

		/// <summary>
		/// This constructor leaves _taskGroupViewListener null, so an action built with it must not
		/// call the listener. The rename and core actions use it and only touch the model.
		/// </summary>
		protected AbstractTaskGroupAction(ITaskGroupModel taskGroupModel)
		{
			_taskGroupModel = taskGroupModel;
		} // constructor

		protected AbstractTaskGroupAction(ITaskGroupModel taskGroupModel, ITaskGroupViewListener taskGroupViewListener)
		{
			_taskGroupModel = taskGroupModel;
			_taskGroupViewListener = taskGroupViewListener;
		} // constructor

	} // AbstractTaskGroupAction
	#endregion

	#region Klasse AbstractTaskGroupTreeTableNodeAction (done)
	/// <summary>
	/// Base for actions bound to one tree node, whose row index is used as the editor position.
	/// </summary>
	abstract class AbstractTaskGroupTreeTableNodeAction : AbstractTaskGroupAction
	{
		protected TaskGroupNode _node;

		protected AbstractTaskGroupTreeTableNodeAction(TaskGroupNode node, ITaskGroupModel taskGroupModel)
			: base(taskGroupModel)
		{
			_node = node;
		} // constructor

		/// <summary>
		/// The node's index is read at call time, so the position follows the node's current row.
		/// </summary>
		protected EEditorPosition GetEditorPosition(EEditorPosition eColumnPosition)
		{
			int iIndex = _node.GetIndex();
			return GetEditorPosition(iIndex, eColumnPosition);
		} // GetEditorPosition

	} // AbstractTaskGroupTreeTableNodeAction
	#endregion

	#region Klasse ChangeTaskGroupAction (done)
    /// <summary>
    /// Action for having an undo for moving a task to another task group
    /// </summary>
	sealed class ChangeTaskGroupAction : AbstractTaskGroupAction, LObjects.IUndoableAction
	{
		/// <summary>
		/// The task is held by project handle and object GUID, with its name kept only for the
		/// error message, so every Undo and Redo looks it up again through TaskGroupController.
		/// </summary>
		int _iProjectHandel = 0;
		Guid _gdObject;
		string _stTaskGroupSource;
		string _stTaskGroupTarget;
		/// <summary>
		/// Rows to focus after Undo (source) and after Redo (target).
		/// </summary>
		int _iIndexSource;
		int _iIndexTarget;
		string _stModifiedTask;
		
		/// <summary>
		/// The handle, GUID and name are read from the task's MetaObject straight away. Returns
		/// null when TaskConfigToModify is null.
		/// </summary>
		static internal LObjects.IUndoableAction CreateAction(ITaskObject5 task, string stTaskGroupSource, string stTaskGroupTarget, 
			int iIndexSource, int iIndexTarget, ITaskGroupModel taskGroupModel, ITaskGroupViewListener taskGroupViewListener)
		{
			LObjects.IUndoableAction actionRes = null;
			if (null != taskGroupModel.TaskConfigToModify)
				actionRes = new ChangeTaskGroupAction(task.MetaObject.ProjectHandle, task.MetaObject.ObjectGuid, task.MetaObject.Name, stTaskGroupSource, 
					stTaskGroupTarget, iIndexSource, iIndexTarget, taskGroupModel, taskGroupViewListener);
			return actionRes;
		} // CreateAction

		ChangeTaskGroupAction(int iProjectHandel, Guid gdObject, string stModifiedTask, string stTaskGroupSource, string stTaskGroupTarget, 
			int iIndexSource, int iIndexTarget, ITaskGroupModel taskGroupModel, ITaskGroupViewListener taskGroupViewListener)
			: base(taskGroupModel, taskGroupViewListener)
		{
			_iProjectHandel = iProjectHandel;
			_gdObject = gdObject;
			_stModifiedTask = stModifiedTask;
			_stTaskGroupSource = stTaskGroupSource;
			_stTaskGroupTarget = stTaskGroupTarget;
			_iIndexSource = iIndexSource;
			_iIndexTarget = iIndexTarget;
		} // constructor

		#region IUndoableAction Members
        /// <summary>
        /// See <see cref="Core.Objects.IUndoableAction"/>
        /// </summary>
        public string Description
		{
			get
			{
                // Fills the localized template with the source and target group names, in that
                // order.
                return string.Format(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Res), "ChangeTaskGroupAction_Description")), _stTaskGroupSource, _stTaskGroupTarget);
			}
		} // Description

		/// <summary>
		/// Undo and Redo differ only in which group name and row they pass to SetTaskGroup.
		/// </summary>
		public object Undo()
		{
			return SetTaskGroup(_stTaskGroupSource, _iIndexSource);
		} // Undo

		public object Redo()
		{
			return SetTaskGroup(_stTaskGroupTarget, _iIndexTarget);
		} // Redo

		/// <summary>
		/// If the task no longer exists, InvalidObjectGuidException is caught and an error naming
		/// the stored task is shown. The editor position for iIndex is returned either way.
		/// </summary>
		EEditorPosition SetTaskGroup(string stTaskGroup, int iIndex)
		{
			try
			{
				TaskGroupController.SetTaskGroup(_iProjectHandel, _gdObject, stTaskGroup);
			}
			catch (PELTELOR.ElreVia.Core.Objects.InvalidObjectGuidException)
			{
				// Hinweis: Warning Objekt nicht mehr vorhanden
				string stMessage = String.Format(Res.TaskNotFoundError, _stModifiedTask);
                APEnvironment.MessageService.Error(stMessage, "TaskNotFoundError");
			}
			return GetEditorPosition(iIndex, EEditorPosition.GroupName);
		} // SetTaskGroup
		#endregion IUndoableAction Members
	} // ChangeTaskGroupAction
	#endregion
	
	#region Klasse RemoveTaskGroupAction (done)
    /// <summary>
    /// Action for having an undo for removing a task group
    /// </summary>
	sealed class RemoveTaskGroupAction : AbstractTaskGroupAction, LObjects.IUndoableAction
	{
		/// <summary>
		/// The removed group is kept as an object so that Undo can insert that same instance again
		/// at its old row.
		/// </summary>
		ITaskGroup _taskGroup;
		int _iIndex;
		
		static internal LObjects.IUndoableAction CreateAction(ITaskGroup taskGroup, int iIndex, 
			ITaskGroupModel taskGroupModel, ITaskGroupViewListener taskGroupViewListener)
		{
			LObjects.IUndoableAction actionRes = null;
			if (null != taskGroupModel.TaskConfigToModify)
				actionRes = new RemoveTaskGroupAction(taskGroup, iIndex, taskGroupModel, taskGroupViewListener);
			return actionRes;
		} // CreateAction

		RemoveTaskGroupAction(ITaskGroup taskGroup, int iIndex, 
			ITaskGroupModel taskGroupModel, ITaskGroupViewListener taskGroupViewListener)
			: base(taskGroupModel, taskGroupViewListener)
		{
			_taskGroup = taskGroup;
			_iIndex = iIndex;
		} // constructor

		#region IUndoableAction Members
        /// <summary>
        /// See <see cref="IUndoableAction"/>
        /// </summary>
        public string Description
		{
			get
			{
                return String.Format(String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Res), "RemoveTaskGroupTreeTableNodeAction_Description")), _taskGroup.Groupname);
			}
		} // Description

		public object Undo()
		{
			// Inserts the group back at its old index and focuses that row.
			_taskGroupViewListener.InsertTaskGroup(_taskGroup, _iIndex);
			return GetEditorPosition(_iIndex, EEditorPosition.GroupName);
		} // Undo

		public object Redo()
		{
			// After the removal, focus moves to the row above, and Math.Max keeps it at 0 when the
			// first group was removed. For example, removing row 3 focuses row 2, and removing row
			// 0 focuses row 0.
			_taskGroupViewListener.RemoveTaskGroup(_iIndex);
			int iIndex = Math.Max(0, _iIndex - 1);
			return GetEditorPosition(iIndex, EEditorPosition.GroupName);
		} // Redo
		#endregion IUndoableAction Members

	} // RemoveTaskGroupAction
	#endregion
	
	#region Klasse AddTaskGroupAction
    /// <summary>
    /// Action for having an undo for adding a task group
    /// </summary>
	sealed class AddTaskGroupAction : AbstractTaskGroupAction, LObjects.IUndoableAction
	{
		ITaskGroup _taskGroup;
		/// <summary>
		/// The number of groups before the add, which is also the row the appended group gets. With
		/// 4 existing groups, the new group sits at index 4.
		/// </summary>
		int _iCountTaskgroupsAlreadyExisting;
		
		static internal LObjects.IUndoableAction CreateAction(ITaskGroup taskGroup, int iCountTaskgroupsAlreadyExisting, 
			ITaskGroupModel taskGroupModel, ITaskGroupViewListener taskGroupViewListener)
		{
			LObjects.IUndoableAction actionRes = null;
			if (null != taskGroupModel.TaskConfigToModify)
				actionRes = new AddTaskGroupAction(taskGroup, iCountTaskgroupsAlreadyExisting, taskGroupModel, taskGroupViewListener);
			return actionRes;
		} // CreateAction

		AddTaskGroupAction(ITaskGroup taskGroup, int iCountTaskgroupsAlreadyExisting,
			ITaskGroupModel taskGroupModel, ITaskGroupViewListener taskGroupViewListener)
			: base(taskGroupModel, taskGroupViewListener)
		{
			_taskGroup = taskGroup;
			_iCountTaskgroupsAlreadyExisting = iCountTaskgroupsAlreadyExisting;
		} // constructor

		#region IUndoableAction Members
        /// <summary>
        /// see <see cref="IUndoableAction"/>
        /// </summary>
        public string Description
		{
			get
			{
                return String.Format(String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Res), "AddTaskGroupTreeTableNodeAction_Description")), _taskGroup.Groupname);
			}
		} // Description

		public object Undo()
		{
			// Removes the row at that index, which is the appended group, and focuses the row
			// before it (index 3 in the example), or row 0 if it was the only group.
			_taskGroupViewListener.RemoveTaskGroup(_iCountTaskgroupsAlreadyExisting);
			int iIndex = Math.Max(0, _iCountTaskgroupsAlreadyExisting - 1);
			return GetEditorPosition(iIndex, EEditorPosition.GroupName);
		} // Undo

		public object Redo()
		{
			// AddTaskGroup appends, so the group lands at _iCountTaskgroupsAlreadyExisting again
			// only while the group count matches the one at creation.
			_taskGroupViewListener.AddTaskGroup(_taskGroup);
			return GetEditorPosition(_iCountTaskgroupsAlreadyExisting, EEditorPosition.GroupName);
		} // Redo
		#endregion IUndoableAction Members
	
	} // AddTaskGroupAction
	#endregion

    #region Klasse ChangeGroupNameTreeTableNodeAction (done)
    /// <summary>
    /// Action for having an undo for IEC-taskgroup-names
    /// </summary>
    sealed class ChangeGroupNameTreeTableNodeAction : AbstractTaskGroupTreeTableNodeAction, LObjects.IUndoableAction
    {
        #region Felder
        /// <summary>
        /// The old and new names are kept together with their default-group flags, so that Undo and
        /// Redo restore both.
        /// </summary>
        string _stOldName;
        string _stNewName;
        bool _bOldDefaultGroup;
        bool _bNewDefaultGroup;
        /// <summary>
        /// GUIDs of the tasks in the group when the action was made, and the project handle used to
        /// move them. The handle stays -1 when the group had no tasks.
        /// </summary>
        List<Guid> _lstTaskObjectGuids;
        int _iProjectHandel;
        #endregion

        /// <summary>
        /// The new group is flagged as the default only when the new name is exactly IEC-Tasks. An
        /// action is made only for a real change: old name set and new name empty, old name empty
        /// and new name set, or both set and different by ordinal comparison. Renaming Group to
        /// group creates an action; Group to Group, or null to empty, returns null.
        /// </summary>
        static internal LObjects.IUndoableAction CreateAction(TaskGroupNode node, string value, ITaskGroupModel taskGroupModel)
        {
            LObjects.IUndoableAction actionRes = null;
            string stValue = value;
            string stName = node.TaskGroup.Groupname;
            bool bOld = node.TaskGroup.DefaultGroup;
            bool bNew = ("IEC-Tasks" == stValue);
            if ( ((!string.IsNullOrEmpty(stName) && string.IsNullOrEmpty(stValue)) || (string.IsNullOrEmpty(stName) && !string.IsNullOrEmpty(stValue))
                || (!string.IsNullOrEmpty(stName) && !string.IsNullOrEmpty(stValue) && !stValue.Equals(stName))) )
            {
                if (null != taskGroupModel.TaskConfigToModify)
                    actionRes = new ChangeGroupNameTreeTableNodeAction(node, stName, stValue, bOld, bNew, taskGroupModel);
            }
            return actionRes;
        } // CreateAction


        ChangeGroupNameTreeTableNodeAction(TaskGroupNode node, string stOldName, string stNewName, bool bOldDefaultGroup, bool bNewDefaultGroup, 
            ITaskGroupModel taskGroupModel)
            : base(node, taskGroupModel)
        {
            _stOldName = stOldName;
            _stNewName = stNewName;
            _bOldDefaultGroup = bOldDefaultGroup;
            _bNewDefaultGroup = bNewDefaultGroup;
            _lstTaskObjectGuids = new List<Guid>();
            _iProjectHandel = -1;
            // Captures the tasks that are in the group now. The project handle is overwritten for
            // each task in turn, so the last task's handle is kept.
            if (null != node && node.HasChildren)
            {
                foreach (TaskNode tn in _node.TaskNodes)
                {
                    _lstTaskObjectGuids.Add(tn.Task.MetaObject.ObjectGuid);
                    _iProjectHandel = tn.Task.MetaObject.ProjectHandle;
                }
            }
        } // constructor


        #region IUndoableAction Members
        /// <summary>
        /// See <see cref="Core.Objects.IUndoableAction"/>
        /// </summary>
        public string Description
        {
            get
            {
                return String.Format(String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Res), "ChangeGroupNameTreeTableNodeAction_Description")), _stOldName, _stNewName);
            }
        } // Description

        public object Undo()
        {
            // The flag only chooses which error text is shown if the target name is already taken.
            return SetGroupName(_stOldName, _bOldDefaultGroup, true);
        } // Undo

        public object Redo()
        {
            return SetGroupName(_stNewName, _bNewDefaultGroup, false);
        } // Redo

        /// <summary>
        /// Sets the name on any group. The default flag is written only when the group also
        /// implements ITaskGroup2.
        /// </summary>
        void SetGroupName(ITaskGroup taskGroup, string stName, bool bDefaultGroup)
        {
            taskGroup.Groupname = stName;
            ITaskGroup2 taskGroup2 = taskGroup as ITaskGroup2;
            if (null != taskGroup2)
                taskGroup2.DefaultGroup = bDefaultGroup;
        } // SetGroupName

        /// <summary>
        /// Checks that the target name is free, moves the recorded tasks to that name, renames the
        /// read-only and writable groups, saves the config object and refreshes the node.
        /// </summary>
        EEditorPosition SetGroupName(string stName, bool bDefaultGroup, bool bCalledFromUndo)
        {
            // Hinweis: Gruppenname nochmals nachschauen, denn
            // Es is bei Undo/Redo durch aus möglich, dass der Gruppenname bereits existiert!
            ITaskGroup taskGroupNewNameExists = _taskGroupModel.TaskConfigToRead.GetTaskGroup(stName);
            // When the name exists, the method returns Undefined before anything is changed, tasks
            // included.
            if (null != taskGroupNewNameExists)
            {
                // Hinweis: Gruppenname läßt sich nicht setzen, da Name bereits auf einer anderen Gruppe existiert!
                string stError = (bCalledFromUndo) ? "ChangeGroupNameNotPossibleUndo" : "ChangeGroupNameNotPossibleRedo";
                string stMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Res), stError), stName);
                APEnvironment.MessageService.Error(stMessage, "ChangeGroupNameNotPossible");
                return EEditorPosition.Undefined;
            }

            // Hinweis: Hier noch die Tasks bei Name-Änderung anpassen!
            // TaskConfig vom Task muss den gleichen sein als von TaskGroup!
            if (0 < _lstTaskObjectGuids.Count)
            {
                foreach(Guid gd in _lstTaskObjectGuids)
                {
                    // Each recorded task is moved by GUID to the new group name, all under the one
                    // stored project handle.
                    TaskGroupController.SetTaskGroup(_iProjectHandel, gd, stName);
                }
            }

            ITaskConfigObject7 taskConfigObject = _taskGroupModel.TaskConfigToModify;
            // Hinweis: ReadOnly!
            ITaskGroup tgRO = _node.TaskGroup;
            // Hinweis: RW!
            ITaskGroup tg = taskConfigObject.GetTaskGroup(tgRO.Groupname);
            SetGroupName(tgRO, stName, bDefaultGroup);
            SetGroupName(tg, stName, bDefaultGroup);
            APEnvironment.ObjectMgr.SetObject(taskConfigObject.MetaObject, true, null);

            // Raises the change only after the tasks, both groups and the saved config hold the
            // new name.
            _taskGroupModel.TaskGroupModel.RaiseChanged(_node);
            
            return GetEditorPosition(EEditorPosition.GroupName);
        } // SetGroupName
        #endregion IUndoableAction Members
    } // ChangeGroupNameTreeTableNodeAction
    #endregion

    #region Klasse ChangeCoreTreeTableNodeAction (done)
    /// <summary>
    /// Undoable change of a task group's core number. Only the group name is stored, and the node
    /// is found again by name on each Undo and Redo.
    /// </summary>
    sealed class ChangeCoreTreeTableNodeAction : AbstractTaskGroupAction, LObjects.IUndoableAction
    {
        #region Felder
        int _iOldCore;
        int _iNewCore;
        string _stTaskGroup;
        #endregion

        /// <summary>
        /// Returns null when the selected core equals the group's current core, or when
        /// TaskConfigToModify is null.
        /// </summary>
        static internal LObjects.IUndoableAction CreateAction(TaskGroupNode node, CoreItem value, ITaskGroupModel taskGroupModel)
        {
            LObjects.IUndoableAction actionRes = null;
            int iNewCore = value.Core;
            int iOldCore = node.TaskGroup.Core;
            if (iNewCore != iOldCore)
            {
                if (null != taskGroupModel.TaskConfigToModify)
                    actionRes = new ChangeCoreTreeTableNodeAction(iOldCore, iNewCore, node?.TaskGroup?.Groupname, taskGroupModel);
            }
            return actionRes;
        } // CreateAction

        ChangeCoreTreeTableNodeAction(int iOldCore, int iNewCore, string stTaskGroup, ITaskGroupModel taskGroupModel)
            : base(taskGroupModel)
        {
            _iOldCore = iOldCore;
            _iNewCore = iNewCore;
            _stTaskGroup = stTaskGroup;
        } // constructor

        #region IUndoableAction Members
        /// <summary>
        /// See <see cref="Core.Objects.IUndoableAction"/>
        /// </summary>
        public string Description
        {
            get
            {
                // Fills the localized template with the old and new core numbers.
                return String.Format(String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Res), "ChangeCoreTreeTableNodeAction_Description")), _iOldCore, _iNewCore);
            }
        } // Description

        public object Undo()
        {
            return SetCore(_iOldCore);
        } // Undo

        public object Redo()
        {
            return SetCore(_iNewCore);
        } // Redo

        /// <summary>
        /// Sets the core in the taskgroup and exchanges the task and the taskgroup with its RW-version in TaskConfigToModify for an undo-/redo-modification.
        /// The go on processing with the exchanged modification on updateview!!!
        /// </summary>
        /// <param name="iCore">The core</param>
        /// <returns><see cref="EEditorPosition"/>: Jump to the core</returns>
        EEditorPosition SetCore(int iCore)
        {
            int iIndex = -1;
            // FindNode reports the node's row through iIndex, and that row sets the editor
            // position on the core column.
            TaskGroupNode tGroupNode = _taskGroupModel.TaskGroupModel.FindNode(_stTaskGroup, out iIndex);
            if (null != tGroupNode)
            {
                // Hinweis: Erst ReadOnly-Version setzen, damit das UpdateView durchlaufen wird
                ITaskGroup tGroup = tGroupNode.TaskGroup;
                tGroup.Core = iCore;
                // Hinweis: Jetzt ReadWrite-Versionen im Model ophalen und entsprechend abändern, damit ein anschliessendes Save das Task-Config in den richtigen Zustand versetzt
                tGroup = _taskGroupModel.TaskConfigToModify.GetTaskGroup(tGroup.Groupname);
                tGroup.Core = iCore;
                _taskGroupModel.TaskGroupModel.RaiseChanged(tGroupNode);
            }
            // If no node has the stored name, no core is changed, but a position is still
            // returned.
            return GetEditorPosition(iIndex, EEditorPosition.Core);
        } // SetCore
        #endregion IUndoableAction Members

    } // ChangeCoreTreeTableNodeAction
    #endregion
}

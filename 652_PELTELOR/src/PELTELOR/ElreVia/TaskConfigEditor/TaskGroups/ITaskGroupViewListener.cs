/*
 * Declares the callbacks a task-group view uses to report user actions to its listener: node
 * selection, adding, inserting and removing groups, login and logout, name and core changes, and
 * drag and drop. The listener also answers questions back to the view: whether groups are editable
 * and whether it is online. For drag and drop, BeginDrag creates a TaskDragDropDataObject,
 * GetDragDropEffects checks a candidate group node and EndDragDrop completes the drop.
 */
using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigEditor.Common;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups {

    public interface ITaskGroupViewListener : ITaskConfigViewListener {

        void TaskGroupNodeSelected(TaskGroupNode selectedNode);

        void AddTaskGroup();

        void RemoveTaskGroup();

        void AfterLogin();

        void AfterLogout();

        bool TaskGroupsEditable { get; }

        bool IsOnline();

        void TaskGroupChanged(TaskGroupNode node, ITaskGroup taskGroup, String stName);

        void CoreChanged(TaskGroupNode node, ITaskGroup taskGroup, CoreItem core);

        /// <summary>
        /// Returns the drag payload and, through the out parameter, the drag effects allowed for
        /// it.
        /// </summary>
        TaskDragDropDataObject BeginDrag(object sender, TaskNode draggedNode, out System.Windows.Forms.DragDropEffects eDragDropEffects);

        System.Windows.Forms.DragDropEffects GetDragDropEffects(object sender, TaskGroupNode taskGroupNodePotentialDropTarget,
            TaskDragDropDataObject dataObject);

        void EndDragDrop(TaskGroupNode taskGroupNodeDropTarget, TaskDragDropDataObject dataObject);

        /// <summary>
        /// Unlike the parameterless overload, this one receives the group to add.
        /// </summary>
        void AddTaskGroup(ITaskGroup taskGroup);

        void InsertTaskGroup(ITaskGroup taskGroup, int iIndex);

        /// <summary>
        /// Selects the group by index, while the parameterless overload names none.
        /// </summary>
        void RemoveTaskGroup(int iWhichTaskGroup);
    }
}

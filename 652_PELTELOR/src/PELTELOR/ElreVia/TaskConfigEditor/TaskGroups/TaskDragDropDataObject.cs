/*
 * Drag-and-drop payload that carries the dragged task row together with the object that started
 * the drag, so that a drop can be checked against its source.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
	public sealed class TaskDragDropDataObject : DataObject
	{
		private TaskNode _taskNode;
		private object _sender;
		
		internal TaskDragDropDataObject(TaskNode taskNode, object sender)
		{
			_taskNode = taskNode;
			_sender = sender;
		}
		
		internal TaskNode TaskNode
		{
			get { return _taskNode; }
		}

		internal object Sender
		{
			get { return _sender; }
		}
	}
}

/*
 * Holds a task group together with an array of its task objects, which callers assign after
 * construction; until then Tasks is null.
 */
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
    public sealed class TaskGroupTaskBundle
    {
        private ITaskGroup _taskGroup;
        private ITaskObject5[] _tasks;

        internal TaskGroupTaskBundle(ITaskGroup taskGroup)
        {
            _taskGroup = taskGroup;
        }

        internal ITaskGroup TaskGroup
        {
            get { return _taskGroup; }
        }

        internal ITaskObject5[] Tasks
        {
            get { return _tasks; }
            set { _tasks = value; }
        }
    }
}

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>
    /// A POU call of a task as an object of its own below the task: the call's comment and the id
    /// of the task's POU entry it stands for.
    /// </summary>
    [ReleasedInterface]
    public interface ITaskPOUCallObject : IObject
    {
        string Comment { get; set; }

        long Id { get; set; }
    }
}

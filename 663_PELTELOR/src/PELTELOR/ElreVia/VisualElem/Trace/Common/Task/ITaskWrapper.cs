namespace PELTELOR.ElreVia.VisualElem.Trace.Common.Task
{
    /// <summary>
    /// Interface to a task.
    /// </summary>
    public interface ITaskWrapper
    {
        /// <summary>
        /// Returns the task name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the task cycle time for a given application.
        /// </summary>
        /// <param name="iProjectHandle">handle of the project</param>
        /// <param name="gdApplication">GUID of the application</param>
        ulong? GetTaskCycleTimeMicros(int iProjectHandle, System.Guid gdApplication);

        /// <summary>
        /// Returns \c true if valid, otherwise \c false.
        /// </summary>
        bool Valid { get; }
    }
}

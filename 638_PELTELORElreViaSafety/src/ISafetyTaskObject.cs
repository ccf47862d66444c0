namespace PELTELOR.ElreVia.Safety
{
  using System;
  using System.Diagnostics.CodeAnalysis;

  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.DeviceObject;

  /// <summary>
  /// TASK Object interface
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyTaskObject : ISafetyCodeObject
  {
    // mandatory methods
    /// <summary>
    /// Updates the task list entries using the checkbox map.
    /// </summary>
    void UpdateTaskListEntries();

    // custom methods
    /// <summary>
    /// Gets or sets the cycle time.
    /// </summary>
    /// <value>The cycle time.</value>
    double CycleTime { get; set; }

    /// <summary>
    /// Gets or sets the task list entries.
    /// </summary>
    [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    ISafetyTaskListEntry[] TaskListEntries { get; set; }

    /// <summary>
    /// Subscribe to UpdateObjectChanged event to save old object state before it is going to be changed.<br/>
    /// </summary>
    /// <param name="taskOld">Task object that holds old values.</param>
    void CommitObjectChange(ISafetyTaskObject taskOld);

    /// <summary>
    /// Occurs when the task object changed.
    /// </summary>
    [SuppressMessage("AP.Patterns", "EventPattern")]
    event TaskListChangedEventHandler TaskObjectChanged;
  }

  /// <summary>
	/// method called when the Cycle changed.
	/// </summary>
  [ReleasedDelegate()]
  public delegate void TaskListChangedEventHandler(object sender, TaskListChangedEventArgs e);
}

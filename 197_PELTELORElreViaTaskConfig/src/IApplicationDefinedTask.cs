using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfig
{
	#region Description of IApplicationDefinedTask
  /// <summary>
  /// Interface name: IApplicationDefinedTask
  /// This interface provides basic functionality of a application defined task.
  /// This includes the methods for getting task parameters and create a call of the task.
  /// </summary>
	[ReleasedInterface]
	public interface IApplicationDefinedTask
	{
    #region Properties
    /// <summary>
    /// Gets the default task priority.
    /// </summary>
    /// <value>The default task prioriry</value>
    int DefaultTaskPriority
    {
      // Implementations give the priority a new application defined task starts with.
      get;
    }
    /// <summary>
    /// Gets the default task cycle time.
    /// </summary>
    /// <value>cycle time as a string</value>
    string CycleTimeDefault
    {
      get;
    }
    #endregion
	}
	#endregion
}

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfig
{
	#region Description of IApplicationDefinedTask2
  /// <summary>
  /// Interface name: IApplicationDefinedTask2
  /// This interface provides enhanced functionality of a application defined task.
  /// This includes the methods for getting task parameters and create a call of the task.
  /// </summary>
	[ReleasedInterface]
	public interface IApplicationDefinedTask2 : IApplicationDefinedTask
	{
    #region Properties
    /// <summary>
    /// Gets the default kind of task.
    /// </summary>
    /// <value>The default kind of task PT as default</value>
    KindOfTask DefaultKindOfTask
    {
      // Implementations report PT here when nothing else is set, as the value documentation
      // states.
      get;
    }
    /// <summary>
    /// Gets the default event name.
    /// </summary>
    /// <value>Empty string as default</value>
    string DefaultEventName
    {
      // An empty string means the task is bound to no event.
      get;
    }
    #endregion
	}
	#endregion
}

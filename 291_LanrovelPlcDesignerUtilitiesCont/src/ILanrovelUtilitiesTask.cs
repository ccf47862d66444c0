using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Task helpers; cycle times are Int64 values, and 0 or -1 mean no usable task.
  /// </summary>
  public interface ILanrovelUtilitiesTask
  {
    /// <summary>
    /// get cycle time from specified bus cycle task
    /// </summary>
    /// <param name="connector">bus connector and task setting container</param>
    /// <returns>cycle time of bus task</returns>
    long GetBusTaskCycleTime(IConnector connector);

    /// <summary>
    /// find cycle time of first no master/slave device task of project
    /// </summary>
    /// <returns>cycle time greater than 0 on found else 0</returns>
    Int64 GetBusTaskCycleOfUnspecificTask(IDeviceObject2 device);

    /// <summary>
    /// gather bus cycle task
    /// </summary>
    /// <param name="connector">connector</param>
    /// <returns>task object or null</returns>
    ITaskObject2 GetBusCycleTask(IConnector9 connector);

    /// <summary>
    /// Get cycle task properties (intervall and priority)
    /// returns false on no cycle task
    /// </summary>
    /// <param name="task"></param>
    /// <param name="interval"></param>
    /// <param name="priority"></param>
    /// <returns>true - passed task is cycle task</returns>
    bool GetCycleTaskProperties(
      ITaskObject task,
      out Int64 interval,
      out Int32 priority);

    /// <summary>
    /// Gets task with highest priority of a project
    /// </summary>
    /// <param name="project">elrevia project folder object</param>
    /// <returns>task with highest priority (first task with this setting) or null</returns>
    ITaskObject GetHighestPriorityTask(IProject project);

    /// <summary>
    /// checks if specified task is a bus cycle task of another connector
    /// caution is not capable for taskobjects of ethercat and profibus connectors
    /// (use GetBusTaskCycleTime, returns -1 in any case)
    /// </summary>
    /// <param name="applObjectGuid">application object guid</param>
    /// <param name="taskName">task name</param>
    /// <returns>true -> task a bustask of another connector, false -> not a bustask</returns>
    bool IsTaskBusCycleTask(Guid applObjectGuid, string taskName);

    /// <summary>
    /// Set bus cycle task of a connector
    /// </summary>
    /// <param name="applObjectGuid">application guid</param>
    /// <param name="taskObjectGuid">corresponding task guid</param>
    void SetBusCycleTask(Guid applObjectGuid, Guid taskObjectGuid);

    /// <summary>
    /// write specified task settings into a newly created plc device (usage of project open/new dialog)
    /// </summary>
    /// <param name="project"></param>
    /// <param name="busCycleTask"></param>
    /// <param name="plcDeviceObject"></param>
    bool SetBusCycleTaskInPlc(IProject project, ITaskObject busCycleTask, IDeviceObject2 plcDeviceObject);
  }
}

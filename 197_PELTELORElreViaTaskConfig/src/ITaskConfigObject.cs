using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig 
{
	#region ITaskConfigObject
    /// <summary>
    /// This interface provides a system event list, a task checker for a event dialog, and all tasks 
    /// (of types IEC task) of a task configuration object. 
    /// </summary>
	[ReleasedInterface]
    public interface ITaskConfigObject : IObject, ILanguageModelProvider
    {
        #region Attributes and Properties
        /// <summary>
        /// The system event list object, which holds all available operating system events.
        /// </summary>
        [Obsolete("DO NOT USE. Use ISysEvent instead.")]
        ISystemEventList SystemEvents 
        {
            get;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Instantiates a new system event, without parameters but with a unique id.
        /// </summary>
        /// <returns>The new system event</returns>
        [Obsolete("DO NOT USE. Use ISysEvent instead.")]
        ISystemEvent CreateSystemEvent();

        /// <summary>
        /// Returns the concrete older class; GetITargetTaskInfo on ITaskConfigObject2 gives the
        /// interface instead.
        /// </summary>
        [Obsolete("DO NOT USE. Use GetITargetTaskInfo of ITaskConfigObject2 instead")]
        TargetTaskInfo GetTargetTaskInfo();
        #endregion

        #region Properties
        /// <summary>
        /// The task checker object, checks a name for its inclusion in the current task configuration.
        /// </summary>
        ITaskChecker Checker
        {
            // The checker used to validate names against this task configuration.
            get;
        }

        /// <summary>
        /// Returns the tasks (of type ITaskObject) of this task configuration object.
        /// </summary>
        ITaskObject[] Tasks
        {
            // Holds only the IEC tasks of this configuration.
            get;
        }
        #endregion

    }
    #endregion

    #region ITaskConfigObject3
    /// <summary>
    /// This interface provides a system event list, a task checker for a event dialog, and all tasks 
    /// (of types IEC task) of a task configuration object. 
    /// </summary>
	[ReleasedInterface]
    public interface ITaskConfigObject3 : ITaskConfigObject2
    {
        #region Properties
        /// <summary>
        /// List diff external events
        /// </summary>
        List<string> ExternalEvents { set; get; }
        #endregion     
    }
    #endregion   
}

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig 
{
	#region ITaskConfigObject2
    /// <summary>
    /// This interface provides a system event list, a task checker for a event dialog, and all tasks 
    /// (of types IEC task) of a task configuration object. 
    /// </summary>
	[ReleasedInterface]
    public interface ITaskConfigObject2 : ITaskConfigObject
    {
		#region Functions
        /// <summary>
        /// The target task information object, which was read from an XML description file.
        /// </summary>
        /// <returns>The TargetTaskInfo</returns>
        ITargetTaskInfo GetITargetTaskInfo();
		#endregion
    }
    #endregion
}

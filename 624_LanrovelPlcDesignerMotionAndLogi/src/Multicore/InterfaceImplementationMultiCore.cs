using PELTELOR.ElreVia.TaskConfig;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Contracts;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    /// <summary>
    /// Implementation of the ILanrovelMultiCore
    /// </summary>
    internal class InterfaceImplementationMultiCore : ILanrovelMultiCore
    {
        /// <summary>
        /// Check whether it is a sync task
        /// </summary>
        public bool IsSyncTask(ITaskObject taskObject)
        {
            // Delegates entirely to the shared task utility, so both callers use the same rule.
            return MultiCoreTaskUtilities.IsSyncTask(taskObject);
        }
    }
}

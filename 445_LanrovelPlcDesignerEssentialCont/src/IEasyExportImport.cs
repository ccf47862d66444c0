using System;

namespace Lanrovel.PlcDesigner.Essential.Contracts
{
    /// <summary>
    /// Lets other add-on parts reach export and import features by function name and object guids,
    /// without a compile-time dependency on the implementing class.
    /// </summary>
    public interface IEasyExportImport
    {
        /// <summary>
        /// Check if a function is available for a given guids
        /// </summary>
        /// <returns>true if it is enabled</returns>
        bool IsFunctionEnabled(string functionName, Guid[] objectsGuid);

        /// <summary>
        /// Execute a function
        /// </summary>
        /// <returns>true if ok</returns>
        bool ExecuteFunction(string functionName, Guid[] objectsGuid, string[] arguments);
    }
}

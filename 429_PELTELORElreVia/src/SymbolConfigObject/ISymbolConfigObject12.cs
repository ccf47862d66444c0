using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Symbol config object interface to access the iec varaccess library within
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolConfigObject12 : ISymbolConfigObject11
    {
        /// <summary>
        /// Returns whether symbol config libraries are embedded in target application
        /// </summary>
        bool IsBelowDeviceApplication { get; }

        /// <summary>
        /// Try to refresh the embedded iec varaccess library.
        /// </summary>
        /// <param name="pushToDeviceApplication">whether push to device application (if available)</param>
        /// <returns>null if no problem occurred during refresh; e.g. the component might be outdated</returns>
        string TryToRefreshIecVaraccessLibrary(bool pushToDeviceApplication = false);

        /// <summary>
        /// Try to refresh the embedded iec varaccess library.
        /// </summary>
        /// <param name="applicationGuid">the Guid of the application containing the srever to push the updates to</param>
        /// <returns>null if no problem occurred during refresh; e.g. the component might be outdated</returns>
        string TryToRefreshIecVaraccessLibrary(Guid applicationGuid);
    }
}

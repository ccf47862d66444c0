using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Service interface for cases with different behavior for update element versions of different visualization profile versions.
    /// </summary>
    [ReleasedInterface]
    public interface IElementVersionUpdaterService
    {
        /// <summary>
        /// Determines whether update visual elements is necessary.
        /// </summary>
        /// <param name="oldVisuProfileVersion">The old visualization profile version.</param>
        /// <param name="newVisuProfileVersion">The new visualization profile version.</param>
        /// <returns><c>true</c> if it is to update(to upgrade or to downgrade); otherwise, <c>false</c>.</returns>
        bool IsToUpdate(Version oldVisuProfileVersion, Version newVisuProfileVersion);
     }
}

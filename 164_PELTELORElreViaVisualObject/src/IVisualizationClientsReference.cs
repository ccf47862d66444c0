using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface describing reference to visualization clients
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationClientsReference : IGenericObject, System.ICloneable
    {
        /// <summary>
        /// Gets the resulting name
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <returns>A string containing the resulting name</returns>
        string GetResultingName(int nProjectHandle);
        /// <summary>
        /// A list of all depending visualization client objects as Guids
        /// </summary>
        Guid[] ClientObjectGuids { get; }

        /// <summary>
        /// HashCode calculation function
        /// </summary>
        /// <returns>Interger hash code</returns>
        int GetHashCode();

        /// <summary>
        /// Equality check
        /// </summary>
        /// <param name="obj">object to check against</param>
        /// <returns>true if objects are equal, otherwise false</returns>
        bool Equals(Object obj);
    }
}

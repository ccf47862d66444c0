using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyEditor
{
    /// <summary>
    /// Provides information for safety monitoring tag editor.
    /// </summary>
    [ReleasedInterface]
    public interface ISafetyMonitoringTag
    {
        /// <summary>
        /// Array of individual variable paths of binary coded instance of device.
        /// </summary>
        /// <returns>Array of ints of binary coded variable path</returns>
        Int32[] GetBinaryInstancePath();
        
        /// <summary>
        /// Device name (using PlcDevTextProperty.Name property.
        /// </summary>
        String Device { get; }
        
        /// <summary>
        /// Value of CPC variable.
        /// </summary>
        Object Value { get; }
        
        /// <summary>
        /// Cycle value of item.
        /// </summary>
        UInt64 Cycle { get; }
    }
}

using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Update information
    /// </summary>
    [ReleasedInterface("3.5.0.0")]
    public interface IUpdateInfo
    {
        /// <summary>
        /// The update type
        /// </summary>
        [ReleasedProperty("3.5.0.0")]
        UpdateType UpdateType { get; }

        /// <summary>
        /// The target URL to check for update information
        /// </summary>
        [ReleasedProperty("3.5.0.0")]
        string UpdateURL { get; }

        /// <summary>
        /// The version of the update
        /// </summary>
        [ReleasedProperty("3.5.0.0")]
        string Version { get; }

        /// <summary>
        /// Additional information
        /// </summary>
        [ReleasedProperty("3.5.0.0")]
        string Info { get; }

        /// <summary>
        /// Unique package identifier used by Automation Server Connection feature.
        /// </summary>
        [ReleasedProperty("3.5.20.0")]
        string Identifier { get; }
    }
}

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater
{
    /// <summary>
    /// updates the trend storage to a target version or higher
    /// </summary>
    internal interface ITrendStorageUpdater
    {
        /// <summary>
        /// perform the update
        /// </summary>
        void PerformUpdate();

        /// <summary>
        /// minimum version that the storage created by this has
        /// (Undefined if update is incompatible in principle)
        /// </summary>
        ETrendStorageVersions TargetVersion { get; }
    }
}

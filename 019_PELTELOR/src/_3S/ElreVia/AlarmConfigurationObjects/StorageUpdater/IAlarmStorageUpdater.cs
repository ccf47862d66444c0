namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater
{
    using PELTELOR.ElreVia.Core.Objects;

    internal interface IAlarmStorageUpdater
    {
        /// <summary>
        /// When this succeeds, the database should stand at TargetVersion.
        /// </summary>
        void PerformUpdate();

        /// <summary>
        /// The TargetVersion which shall be set by the updater when the update is successfully performed.
        /// </summary>
        EAlarmStorageVersions TargetVersion { get; }
   
    }
}

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes where the parameter value is taken from.
    /// </summary>
    public enum ParameterValueDataSource
    {
        /// <summary>
        /// From a connected device.
        /// </summary>
        Device = 0,

        /// <summary>
        /// The name the service data upload (063) reads over the device's connection under.
        /// </summary>
        Connection = Device,

        /// <summary>
        /// From the offline value.
        /// </summary>
        Offline = 1,

        /// <summary>
        /// The SliceIO combo boxes' name for <see cref="Offline"/>: the drive's offline data set.
        /// </summary>
        DriveOfflineDataSet = Offline,

        /// <summary>
        /// The value a view shows: the device value while the device is online, else the offline value.
        /// </summary>
        View = 2,

        /// <summary>
        /// The value kept in the project.
        /// </summary>
        Project = 3,

        /// <summary>
        /// From the device while it is online.
        /// </summary>
        Online = 4,

        // Names the parameter implementations (509) use: a device read result, the offline value
        // shown after a disconnect, and the cached (offline) value that a dependency reads.
        DeviceProject = Device,

        LastValueOffline = Offline,

        CachedValue = Offline,

        // The i900 and i750 diagnosis pages' name for it.
        Cache = Offline,

        // The i750 diagnosis page's name for it.
        UploadOnline = Offline,

        // The ixxx pages' names: a value from the offline project's data set, and one read from the device.
        DatasetValues = Project,

        ReadFromDevice = Device,

        // The oscilloscope device adapter's (262) name for a read from the device.
        Read = Device,

        // The soft plc parameters' (627) names for the offline value of the device model.
        DataSourceOffline = Offline,

        Object = Offline,

        // A read result whose source is not known; the datalogger adapters (027) count it as a failed read.
        Unknown = -1,
        // The 8400 data export and import (005) read the cached offline value (Cache, above) and apply values as a
        // user's change, which go where a view's edit goes.
        ChangeRequest = View,
        // The ixxx fieldbus diagnosis pages' (118) name for a value the parameter manager holds, not read from the device.
        Manager = Offline,
        // The i900 grids' (351) names: a value of the template (the project's offline data set) and one read from a file.
        TemplateDb = Project,
        File = Offline
    }
}

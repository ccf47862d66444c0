namespace Lanrovel.AddIn.Devicei500.FunctionExtensions.DeviceApplicationUpload
{
    internal class IoLinkPortData
    { 
        /// <summary>
        /// Setting of the "Validation method" parameter.
        /// </summary>
        internal enum ValidationMethodSetting
        {
            /// <summary>
            /// Unknown comes first, so it is the enum's default value (0).
            /// </summary>
            Unknown,
            NoCheck,
            TypeCompatible
        }

        /// <summary>
        /// Setting of the "Backup method" parameter.
        /// </summary>
        internal enum BackupMethodSetting
        {
            /// <summary>
            /// Unknown is the default value (0) of this enum.
            /// </summary>
            Unknown,
            NoDataStorage,
            BackupAndRestore,
            Restore
        }

        /// <summary>
        /// Setting of the "Revision ID" parameter.
        /// </summary>
        internal enum RevisionIdSetting
        {
            /// <summary>
            /// Unknown is the default value (0) of this enum.
            /// </summary>
            Unknown,
            NoCheck,
            Revision_1_0,
            Revision_1_1
        }

        /// <summary>
        /// Takes all values at once; only BackupMethod and RevisionId can change afterwards, the
        /// other properties stay fixed for the object's lifetime.
        /// </summary>
        internal IoLinkPortData(bool iolIsActivated, uint configuredVendorId, uint configuredDeviceId, uint currentVendorId,
            uint currentDeviceId, ValidationMethodSetting validationMethod, BackupMethodSetting backupMethod,
            RevisionIdSetting revisionId)
        {
            // General information about IO-Link status
            IolIsActivated = iolIsActivated;

            // Configured device identification
            ConfiguredVendorId = configuredVendorId;
            // Configured identifiers are the stored values; comparing them with the current ones
            // shows whether the connected device differs.
            ConfiguredDeviceId = configuredDeviceId;

            // State of connected device
            CurrentVendorId = currentVendorId;
            // Current identifiers describe whatever device is connected now and may differ from
            // the configured pair.
            CurrentDeviceId = currentDeviceId;

            // Parameterization of the device
            ValidationMethod = validationMethod;
            // BackupMethod and RevisionId have setters, so callers can change them after
            // construction.
            BackupMethod = backupMethod;
            RevisionId = revisionId;
        }


        /// <summary>
        /// Gets whether IO-Link is activated.
        /// </summary>
        internal bool IolIsActivated { get; }

        /// <summary>
        /// Gets the configured vendor ID.
        /// </summary>
        internal uint ConfiguredVendorId { get; }

        /// <summary>
        /// Gets the configured device ID.
        /// </summary>
        internal uint ConfiguredDeviceId { get; }

        /// <summary>
        /// Gets the current vendor ID.
        /// </summary>
        internal uint CurrentVendorId { get; }

        /// <summary>
        /// Gets the current device ID.
        /// </summary>
        internal uint CurrentDeviceId { get; }

        /// <summary>
        /// Gets the validation method.
        /// </summary>
        internal ValidationMethodSetting ValidationMethod { get; }

        /// <summary>
        /// Gets/sets the backup method.
        /// </summary>
        internal BackupMethodSetting BackupMethod { get; set; }

        /// <summary>
        /// Gets/sets the revision ID.
        /// </summary>
        internal RevisionIdSetting RevisionId { get; set; }
    }
}

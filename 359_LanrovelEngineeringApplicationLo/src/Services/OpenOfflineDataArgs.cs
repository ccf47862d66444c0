namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
    using Lanrovel.Engineering.Properties;

    /// <summary>
    /// Contains additional arguments for the "Open offline data" process.
    /// </summary>
    public class OpenOfflineDataArgs
    {
        /// <summary>
        /// Initializes new instance of the <see cref="OpenOfflineDataArgs"/> class.
        /// </summary>
        /// <param name="sourceDirectory">The directoy of the offline files.</param>
        /// <param name="deviceFiles">The offline files in this directory.</param>
        public OpenOfflineDataArgs(
            DirectoryInfo sourceDirectory, 
            IEnumerable<IDeviceFile> deviceFiles)
        {
            // Null arguments fail here at construction, so later consumers can rely on the NotNull
            // contract of SourceDirectory without checking.
            this.SourceDirectory = sourceDirectory ?? 
                throw new ArgumentNullException(nameof(sourceDirectory));
            // Only null is rejected; an empty sequence is accepted, and the sequence is stored as
            // given, so a lazy enumerable is evaluated each time it is enumerated.
            this.DeviceFiles = deviceFiles ?? 
                throw new ArgumentNullException(nameof(deviceFiles));
        }

        /// <summary>
        /// Gets the directory of the offline files.
        /// </summary>
        /// <value>
        /// The offline data directory.
        /// </value>
        [NotNull]
        public DirectoryInfo SourceDirectory { get; }
         
        /// <summary>
        /// Gets the offline files in this directory.
        /// </summary>
        /// <value>
        /// The device files.
        /// </value>
        [NotNull]
        public IEnumerable<IDeviceFile> DeviceFiles { get; }

        /// <summary>
        /// Gets or sets a value indicating whether online devices shall be added.
        /// </summary>
        /// <value>The value which controls if online devices shall be added.</value>
        public bool AddOnlineDevices { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device description should be taken from the file header.
        /// </summary>
        /// <value>The value which controls if the device description shall be taken from the file header.</value>
        public bool UseFileDeviceDescription { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the "Offline Folder (root)" shall be selected after loading offline data.
        /// </summary>
        /// <value>The value which controls if the "Offline Folder (root)" shall be selected.</value>
        public bool SelectOfflineFolderRoot { get; set; } = true;
    }
}

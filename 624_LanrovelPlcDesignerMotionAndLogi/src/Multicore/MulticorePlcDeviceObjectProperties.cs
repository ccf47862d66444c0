using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfig;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    /// <summary>
    /// Multicore settings for plc devices.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{95BAE8A5-369F-42DF-8E8B-DD71222AE9BD}")]
    [StorageVersion("4.1.1.0")]
    public class MulticorePlcDeviceObjectProperties : GenericObject2, IObjectProperty
    {
        /// <summary>
        /// Identifier of this object type.
        /// </summary>
        internal static readonly Guid GUID = new Guid("{95BAE8A5-369F-42DF-8E8B-DD71222AE9BD}");

        /// <summary>
        /// Flag to indicate whether this device is a multicore device.
        /// </summary>
        [StorageVersion("4.1.1.0")]
        [DefaultSerialization("isMulticoreAvailable")]
        [ELREVIA.Objects.Attributes.StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private bool _isMulticoreAvailable;

        /// <summary>
        /// Initializes a new instance of the <see cref="MulticorePlcDeviceObjectProperties" /> class.
        /// </summary>
        public MulticorePlcDeviceObjectProperties()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MulticorePlcDeviceObjectProperties" /> class.
        /// </summary>
        /// <param name="inIsSyncTask">If multicore is available for the device.</param>
        public MulticorePlcDeviceObjectProperties(bool inIsSyncTask)
        {
            // Despite its parameter name, this argument sets whether multicore is available for
            // the device, not a sync-task flag.
            _isMulticoreAvailable = inIsSyncTask;
        }

        /// <summary>
        /// Gets or sets a value indicating whether multicore is available for this device.
        /// </summary>
        public bool isMulticoreAvailable
        {
            get
            {
                return _isMulticoreAvailable;
            }

            // The value is persisted under the key "isMulticoreAvailable"; renaming that key would
            // make stored projects load with the default of false.
            set
            {
                _isMulticoreAvailable = value;
            }
        }
    }
}

using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfig;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    /// <summary>
    /// Multicore settings for tasks.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{1E0B1DBA-15F4-471D-B2C6-C13599467F19}")]
    [StorageVersion("4.1.1.0")]
    public class MulticoreTaskObjectProperties : GenericObject2, IObjectProperty
    {
        /// <summary>
        /// Identifier of this object type.
        /// </summary>
        internal static readonly Guid GUID = new Guid("{1E0B1DBA-15F4-471D-B2C6-C13599467F19}");

        /// <summary>
        /// Flag to indicate whether this task is a multicore specific datasync task.
        /// </summary>
        [StorageVersion("4.1.1.0")]
        [DefaultSerialization("IsSyncTask")]
        [ELREVIA.Objects.Attributes.StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private bool _isSyncTask;

        /// <summary>
        /// Initializes a new instance of the <see cref="MulticoreTaskObjectProperties"/> class.
        /// </summary>
        public MulticoreTaskObjectProperties()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MulticoreTaskObjectProperties"/> class.
        /// </summary>
        /// <param name="inIsSyncTask">If task is SyncTask or normal cycle task.</param>
        public MulticoreTaskObjectProperties(bool inIsSyncTask)
        {
            // Only this constructor can set the flag at creation; the parameterless one leaves it
            // at the storage default of false.
            _isSyncTask = inIsSyncTask;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is motion task.
        /// </summary>
        public bool IsSyncTask
        {
            get
            {
                return _isSyncTask;
            }

            // The value is stored under the serialization key "IsSyncTask", which the overview
            // model reads back by that exact string, so the key must not be renamed.
            set
            {
                _isSyncTask = value;
            }
        }
    }
}

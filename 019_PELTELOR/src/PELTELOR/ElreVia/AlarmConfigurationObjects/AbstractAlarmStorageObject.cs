#region Using directives

using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;
using Attrib = PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Abstract base class of all alarm storage objects <see cref="IAlarmStorageObject"/>.
    /// </summary>
    internal abstract class AbstractAlarmStorageObject : AlarmConfigurationChildObject, IDatabaseFileAlarmStorageObject
    {
        #region IDatabaseFileAlarmStorageObject implementation

        /// <summary>
        /// Each concrete storage provides its own namespace so that templates and real storages
        /// stay apart.
        /// </summary>
        public abstract Guid Namespace
        {
            get;
        }

        /// <see cref="IDatabaseFileAlarmStorageObject"/>
        [DefaultSerialization("SubDirectory")]
        [Attrib.StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected string _stSubDirectory;
        /// <see cref="IDatabaseFileAlarmStorageObject"/>
        public string SubDirectory
        {
            get { return _stSubDirectory; }
            set { _stSubDirectory = value; }
        }

        /// <summary>
        /// The max. file size with unit.
        /// </summary>
        [DefaultSerialization("Limit")]
        [Attrib.StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Recreate)]
        protected IFileLimit _fileLimit = new NoLimit();
        /// <summary>
        /// The max. file size with unit.
        /// </summary>
        public IFileLimit FileLimit
        {
            get { return _fileLimit; }
            set { _fileLimit = value; }
        }

        /// <see cref="IDatabaseFileAlarmStorageObject"/>
        [DefaultSerialization("CircularBuffer")]
        [Attrib.StorageVersion("3.4.3.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected bool _bCircularBuffer = false;
        /// <see cref="IDatabaseFileAlarmStorageObject"/>
        public bool CircularBuffer
        {
            get { return _bCircularBuffer; }
            set { _bCircularBuffer = value; }
        }

        /// <summary>
        /// Copies all properties of a alarm storage.
        /// </summary>
        /// <param name="source">All alarm storage properties from this storage</param>
        /// <param name="target">to this alarm storage</param>
        protected void Copy(AbstractAlarmStorageObject source, AbstractAlarmStorageObject target)
        {
            // Keep this list in line with the serialized fields above; a new persisted field has
            // to be added here too.
            target._stSubDirectory = source._stSubDirectory;
            // Only the reference is copied, so source and target share the same limit instance.
            target._fileLimit = source._fileLimit;
            target._bCircularBuffer = source._bCircularBuffer;
        }

        #endregion IDatabaseFileAlarmStorageObject implementation
    }
}

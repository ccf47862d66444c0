/*
 * Defines the three serializable file limit kinds for alarm storage. Each reports a fixed
 * FileLimit value through Type so callers can tell them apart. NoLimit carries no data,
 * StorageSizeLimit stores a size together with its unit, and CountRecordsLimit stores a number of
 * records. Their fields are persisted under the names given in DefaultSerialization and copied
 * deeply when an object is duplicated.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /*V 3.4.3.0 If you change the names of the members in the serialized part of these classes
     * you must increment the version number!*/

    [TypeGuid("{928B4C89-EF73-4200-A9A5-3C2743CEB8B1}")]
    [StorageVersion("3.4.3.0")]
    sealed class NoLimit : GenericObject2, IFileLimit
    {
        #region IFileLimit Members

        public FileLimit Type
        {
            get { return FileLimit.NoLimit; }
        }

        #endregion
    }

    [TypeGuid("{64BF5F12-0BF6-4934-8BE1-BC454DB759EB}")]
    [StorageVersion("3.4.3.0")]
    sealed class StorageSizeLimit : GenericObject2, IStorageSizeLimit
    {
        /// <summary>
        /// The size is only meaningful together with Unit; a new object starts at 0 with unit Kb.
        /// </summary>
        [DefaultSerialization("Size")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ulong _ulSize;
        [DefaultSerialization("Unit")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private StorageSizeUnit _unit = StorageSizeUnit.Kb;

        #region IStorageSizeLimit Members

        public ulong Size
        {
            get { return _ulSize; }
            set { _ulSize = value; }
        }

        public StorageSizeUnit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        #endregion

        #region IFileLimit Members

        public FileLimit Type
        {
            get { return FileLimit.StorageSizeLimit; }
        }

        #endregion
    }

    [TypeGuid("{09113B45-ACB8-4910-8ACD-1982334B8CE4}")]
    [StorageVersion("3.4.3.0")]
    sealed class CountRecordsLimit : GenericObject2, ICountRecordsLimit
    {
        /// <summary>
        /// Stored as ulong, so the record count cannot be negative; a new object starts at 0.
        /// </summary>
        [DefaultSerialization("CountRecords")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ulong _ulCountRecords;

        #region ICountRecordsLimit Members

        public ulong CountRecords
        {
            get { return _ulCountRecords; }
            set { _ulCountRecords = value; }
        }

        #endregion

        #region IFileLimit Members

        public FileLimit Type
        {
            get { return FileLimit.CountRecordsLimit; }
        }

        #endregion
    }
}

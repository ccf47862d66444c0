/*
 * Holds a record-count limit for trend storage. It stores one unsigned count and reports itself as
 * FileLimit.CountRecordsLimited through Type, so callers can switch on the kind before reading
 * CountRecords.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Limits
{
    [TypeGuid("{C8240798-5E24-4ECB-BB4F-B7C7A766C414}")]
    [StorageVersion("3.5.5.0")]
    internal sealed class CountRecordsLimit : GenericObject2, ICountRecordsLimit
    {
        /// <summary>
        /// Nothing here checks this value, so zero is accepted.
        /// SetDefaultValuesFromDeviceDesciption only builds this limit when the target value is
        /// above zero.
        /// </summary>
        [DefaultSerialization("CountRecords")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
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
            get { return FileLimit.CountRecordsLimited; }
        }

        #endregion

    }
}

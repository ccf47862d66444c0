/*
 * Holds a storage size limit as a number plus a unit and reports FileLimit.SizeLimited through
 * Type. Size and Unit are independent. CreateInstance sets 16 with MB, and
 * CalculatBigStorageSizeLimit sets both after scaling a byte count.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Limits
{
    [TypeGuid("{852D9F11-9705-4F18-A8B2-2505AFBD9BF1}")]
    [StorageVersion("3.5.5.0")]
    internal sealed class StorageSizeLimit : GenericObject2, IStorageSizeLimit
    {
        [DefaultSerialization("Size")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private ulong _ulSize = 0;


        /// <summary>
        /// The unit starts at KB, so a limit that only has Size assigned is read as that many KB.
        /// Nothing here converts Size when Unit changes.
        /// </summary>
        [DefaultSerialization("Unit")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private StorageSizeUnit _unit = StorageSizeUnit.KB;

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
            get { return FileLimit.SizeLimited; }
        }
        #endregion
    }
}

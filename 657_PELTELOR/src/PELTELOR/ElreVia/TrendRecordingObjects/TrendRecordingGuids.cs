using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>
    /// versions of the underlying storage (not of a storage file!)
    /// Values need to be strictly increasing. 
    /// </summary>
    enum ETrendStorageVersions
    {
        /// <summary>
        /// Undefined marks an update that cannot be done in principle, as the updater's
        /// TargetVersion states.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Values must stay strictly increasing, since updaters compare them to pick a minimum
        /// target version; append new versions at the end.
        /// </summary>
        Version1_Initial = 1,

        /// <summary>
        /// old table trend configuration (no table configuration id) 
        /// </summary>
        Version2_TblRootPages = 2,

        /// <summary>
        /// Version3_TblTrendConfiguration:
        /// self-describing table trend configuration (with table configuration id)
        /// </summary>
        Version3_TblTrendConfiguration = 3,

        /// <summary>
        /// Version4_TblDiagramConfiguration:
        /// add user trend diagram configuration table
        /// </summary>
        Version4_TblDiagramConfiguration = 4,

        /// <summary>
        /// Version5_TblTrendConfiguration:
        /// new format of table trend configuration
        /// </summary>
        Version5_TblTrendConfiguration = 5,

        /// <summary>
        /// Version6_TblTrendConfiguration:
        /// table trend configuration without tcId key
        /// </summary>
        Version6_TblTrendConfiguration = 6,
    }

    /// <summary>
    /// incompatible changes
    /// </summary>
    enum ETrendStorageVersionsIncompatibleChanges
    {
        /// <summary>
        /// No explicit values, so order fixes the numbers; inserting an entry would shift every
        /// later value.
        /// </summary>
        Version0_Initial,

        /// <summary>
        /// Version1_PageSize:
        /// new pageSize stored in fileheader -- it is not possible to upgrade
        /// </summary>
        Version1_PageSize
    }
}

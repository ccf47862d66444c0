using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    ///  <summary>
    ///  Enumeration of versions of the alarm archive database in which an incompatible change was performed.
    ///  This was first introduced with version 4.7.0.0, so this is the oldest version this enumeration lists.
    ///  </summary>
    enum EAlarmStorageVersionsIncompatibleChanges
    {
        ///  <summary>
        ///  Versions before this aren't listed. They're NOT guaranteed to be compatible.
        ///  </summary>
        Version0_Initial = 0,

        ///  <summary>
        ///  With version 1 of this enum, the page size must not be changed.
        ///  </summary>
        Version1_PageSize = 1,
    }

    ///  <summary>
    ///  Enumeration of versions of the alarm archive database.
    ///  Must be synchronized with its equivalent value in ELREVIA's codeENUM.h file!
    ///  </summary>
    enum EAlarmStorageVersions
    {
        /// <summary>
        /// Undefined. Also default value for legacy projects.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Initial version.
        /// Version number / database name made explicit with ELREVIA v4.5.1.0.
        /// </summary>
        Version1_Initial = 1,

        /// <summary>
        /// Database tables holding the IDs of rows that hold still-active alarms and events introduced with ELREVIA v4.6.0.0.
        /// </summary>
        Version2_TblRootPages = 2,

        /// <summary>
        /// Database table holding the latch variable composite strings introduced with ELREVIA v4.8.0.0.
        /// </summary>
        Version3_TblLatchVarStrings = 3,

        /// <summary>
        /// Database table holding the UTC offset in seconds introduced with ELREVIA v4.9.1.0.
        /// </summary>
        Version4_TblUtcOffset = 4,

        /// <summary>
        /// Removed latch variable composite strings, changed to index table. Not released to public.
        /// </summary>
        Version5_TblLatchVarStringsUpdate = 5,

        /// <summary>
        /// Database table holding the remote device identification string introduced with ELREVIA v4.12.0.0.
        /// </summary>
        Version6_TblRemoteDevice = 6,

        /// <summary>
        /// Database table holding the comments added in the new application introduced with ELREVIA v4.17.0.0.
        /// </summary>
        Version7_AlarmComments = 7,
    }
}

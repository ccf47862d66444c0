using System.Diagnostics;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater
{
    using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Impl;

    /// <summary>Singleton.</summary>
    internal sealed class AlarmStorageUpdaterFactory
    {
        /// <summary>
        /// Created lazily on first access without locking, so two threads racing on the first call
        /// may each build an instance.
        /// </summary>
        private static AlarmStorageUpdaterFactory s_Instance;

        private AlarmStorageUpdaterFactory()
        { }

        internal static AlarmStorageUpdaterFactory Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new AlarmStorageUpdaterFactory();
                }
                return s_Instance;
            }
        }

        /// <summary>Create the Updater for the provided version.</summary>
        /// <param name="version">Current version of the Alarmstorage.</param>
        /// <param name="stAlarmStorageFileName">Filename of Alarmstorage.</param>
        /// <returns>An Updater if necessary, otherwise null.</returns>
        internal IAlarmStorageUpdater CreateInstance(EAlarmStorageVersions version, string stAlarmStorageFileName)
        {
            // Stays null for any version without a case, so callers must handle a null updater.
            IAlarmStorageUpdater updater = null;
            switch (version)
            {
                case EAlarmStorageVersions.Version2_TblRootPages:
                    // Widens TblAlarm to two latch columns; the enlarger recounts the current
                    // columns itself, so the 2 passed as current is overwritten.
                    updater = new TblAlarmEnlarger(stAlarmStorageFileName, 2, 2);
                    break;
                case EAlarmStorageVersions.Version3_TblLatchVarStrings:
                    updater = new TblLatchVarStringsCreator(stAlarmStorageFileName);
                    break;
                case EAlarmStorageVersions.Version4_TblUtcOffset:
                    updater = new TblOffsetUpdater(stAlarmStorageFileName);
                    break;
                case EAlarmStorageVersions.Version5_TblLatchVarStringsUpdate:
                    updater = new TblLatchVarStringsUpdater(stAlarmStorageFileName);
                    break;
                case EAlarmStorageVersions.Version6_TblRemoteDevice:
                    updater = new TblRemoteDeviceUpdater(stAlarmStorageFileName);
                    break;
                case EAlarmStorageVersions.Version7_AlarmComments:
                    updater = new TblAlarmCommentsUpdater(stAlarmStorageFileName);
                    break;
                default:
                    // Only fires in debug builds; release builds silently return null for an
                    // unhandled version.
                    Debug.Assert(false, string.Format("{0} missing in AlarmStorageUpdaterFactory.CreateInstance", version));
                    break;
            }
            return updater;
        }

        /// <summary>
        /// Used when the configured number of latch variables grows, independently of the stored
        /// version.
        /// </summary>
        internal IAlarmStorageUpdater CreateInstance(string stAlarmStorageFileName, int iCountLatchVariablesCurr, int iCountLatchVariablesMax)
        {
            return new TblAlarmEnlarger(stAlarmStorageFileName, iCountLatchVariablesCurr, iCountLatchVariablesMax);
        }

        /// <summary>
        /// Return the updater to synchronize the Version-table value.<br/>
        /// The TblVersion table didn't exist in the first version of Alarmstorage,
        /// so the Version table has to get synchronized after the table has been
        /// created in the last alarmstorage update.
        /// </summary>
        /// <param name="stAlarmStorageFileName">Filename of Alarmstorage.</param>
        /// <returns></returns>
        internal IAlarmStorageUpdater CreateVersionUpdater(string stAlarmStorageFileName)
        {
            // Must run after every other update, because TblVersion only exists once an earlier
            // step has created it.
            return new TblVersionUpdater(stAlarmStorageFileName);
        }
    }
}

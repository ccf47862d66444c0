/*
 * Gives the alarm configuration access to target settings by path through the environment's target
 * settings provider. Plain properties return the registered setting object for a path. The Help
 * methods instead return a value for a given target settings object. They try the registered
 * setting first and, if that throws, read the same path directly from the supplied settings with a
 * default, so unregistered settings still yield a value. All Help methods go through one generic
 * helper specialised for int and bool.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{3BB1BC71-692D-4F11-BC41-4A9887D1419B}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// The three storage paths are public constants. The four below are private and are read
        /// only through the Help methods, which need the path string for their fallback.
        /// </summary>
        public const string STORAGE_LIMITTYPE = "alarmmanager\\storage\\limit";
        public const string STORAGE_LIMITVALUE = "alarmmanager\\storage\\limitvalue";
        public const string STORAGE_SUBDIRECTORY = "alarmmanager\\storage\\Subdirectory";
        private const string STORAGE_MAXNUMALARMS = "alarmmanager\\storage\\maxnumofalarms";
        private const string STORAGE_MAXSTORAGESIZE = "alarmmanager\\storage\\maxsizeofalarmstorage";
        private const string SORTING_LIMITED_FORHISTORY = "alarmmanager\\sorting\\maxnumalarmsforhistory";
        private const string ONLINE_CONFIGURATION_CHANGE_LICENSED = "runtime_features\\online_configuration_change_licensed";

        /// <summary>
        /// Each call asks the provider again; no setting object is cached in this class.
        /// </summary>
        internal static IRegisteredTargetSetting Alarms
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("alarmmanager\\alarms"); }
        }

        internal static IRegisteredTargetSetting Storage
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("alarmmanager\\storage"); }
        }

        internal static IRegisteredTargetSetting Pagesize
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("alarmmanager\\pagesize"); }
        }

        internal static IRegisteredTargetSetting RuntimeVersion
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); } //from AC 3.4.4.0
        }

        private static IRegisteredTargetSetting SortingMaxNumOfAlarmsForHistory
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(SORTING_LIMITED_FORHISTORY); }
        }

        private static IRegisteredTargetSetting StorageMaxNumOfAlarms
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(STORAGE_MAXNUMALARMS); }
        }

        private static IRegisteredTargetSetting StorageMaxStorageSize
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(STORAGE_MAXSTORAGESIZE); }
        }

        private static IRegisteredTargetSetting OnlineConfigurationChangeLicensed
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(ONLINE_CONFIGURATION_CHANGE_LICENSED); }
        }

        internal static IRegisteredTargetSetting StorageLimitType
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(STORAGE_LIMITTYPE); }
        }

        internal static IRegisteredTargetSetting StorageLimitValue
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(STORAGE_LIMITVALUE); }
        }

        internal static IRegisteredTargetSetting StorageSubdirectory
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(STORAGE_SUBDIRECTORY); }
        }

        /// <summary>
        /// Returns 0 when neither route yields a value, for example when the registered lookup
        /// fails and ts is null.
        /// </summary>
        internal static int SortingMaxNumOfAlarmsForHistoryHelp(ITargetSettings ts)
        {
            return GetOptionallyRegisteredTargetSettingsIntValue(
                ts: ts,
                tsGetter: () => LocalTargetSettings.SortingMaxNumOfAlarmsForHistory,
                tsPath: SORTING_LIMITED_FORHISTORY,
                defaultValue: 0);
        }

        internal static int StorageMaxNumOfAlarmsHelp(ITargetSettings ts)
        {
            return GetOptionallyRegisteredTargetSettingsIntValue(
                ts: ts,
                tsGetter: () => LocalTargetSettings.StorageMaxNumOfAlarms,
                tsPath: STORAGE_MAXNUMALARMS,
                defaultValue: 0);
        }

        internal static int StorageMaxStorageSizeHelp(ITargetSettings ts)
        {
            return GetOptionallyRegisteredTargetSettingsIntValue(
                ts: ts,
                tsGetter: () => LocalTargetSettings.StorageMaxStorageSize,
                tsPath: STORAGE_MAXSTORAGESIZE,
                defaultValue: 0);
        }

        /// <summary>
        /// Same fallback scheme for a bool flag, with false as the default when neither source
        /// yields a value.
        /// </summary>
        internal static bool OnlineConfigurationChangeLicensedHelp(ITargetSettings ts)
        {
            return GetOptionallyRegisteredTargetSettingsBoolValue(
                ts: ts,
                tsGetter: () => LocalTargetSettings.OnlineConfigurationChangeLicensed,
                tsPath: ONLINE_CONFIGURATION_CHANGE_LICENSED,
                defaultValue: false);
        }

        /// <summary>
        /// Cycle times are in microseconds; AlarmSettingsCheck divides them by 1000 to compare
        /// against task intervals in milliseconds.
        /// </summary>
        internal static IRegisteredTargetSetting CycleTimeMinUs
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\cycletimemin_us"); }
        }

        internal static IRegisteredTargetSetting CycleTimeMaxUs
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\cycletimemax_us"); }
        }

        internal static IRegisteredTargetSetting SupportMulticore
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\support-multicore"); }
        }

        /// <summary>
        /// tsGetter is a delegate rather than a value so that the provider lookup itself runs
        /// inside the try block, and its failures also lead to the fallback.
        /// </summary>
        private static T GetOptionallyRegisteredTargetSettingsValue<T>(ITargetSettings ts, Func<IRegisteredTargetSetting> tsGetter, string tsPath, T defaultValue, Func<IRegisteredTargetSetting, ITargetSettings, T> regGetter, Func<ITargetSettings, string, T, T> fallbackGetter)
        {
            try
            {
                return regGetter(tsGetter(), ts);
            }
            catch //register setting is not registered -> need to work on a ts as fallback solution
            {
                // Any exception from the lookup or the read selects the fallback, not only a
                // missing registration. Exceptions thrown by fallbackGetter itself are not caught
                // and reach the caller. Example: if the lookup fails with ts null and default 0,
                // the result is 0; if ts is given, ts.GetIntValue(path, 0) decides.
                return ts == null ? defaultValue : fallbackGetter(ts, tsPath, defaultValue);
            }
        }

        /// <summary>
        /// Supplies the int readers for both routes, so the registered read and the direct path
        /// read stay paired.
        /// </summary>
        private static int GetOptionallyRegisteredTargetSettingsIntValue(ITargetSettings ts, Func<IRegisteredTargetSetting> tsGetter, string tsPath, int defaultValue)
        {
            return GetOptionallyRegisteredTargetSettingsValue(ts, tsGetter, tsPath, defaultValue, GetIntFromRegisteredSetting, GetIntFromTargetSettings);
        }

        private static bool GetOptionallyRegisteredTargetSettingsBoolValue(ITargetSettings ts, Func<IRegisteredTargetSetting> tsGetter, string tsPath, bool defaultValue)
        {
            return GetOptionallyRegisteredTargetSettingsValue(ts, tsGetter, tsPath, defaultValue, GetBoolFromRegisteredSetting, GetBoolFromTargetSettings);
        }

        private static int GetIntFromRegisteredSetting(IRegisteredTargetSetting rts, ITargetSettings ts)
        {
            return rts.GetIntValue(ts);
        }

        /// <summary>
        /// Used only as the fallback, passing the caller's default on to ts.GetIntValue.
        /// </summary>
        private static int GetIntFromTargetSettings(ITargetSettings ts, string path, int defaultValue)
        {
            return ts.GetIntValue(path, defaultValue);
        }

        private static bool GetBoolFromRegisteredSetting(IRegisteredTargetSetting rts, ITargetSettings ts)
        {
            return rts.GetBoolValue(ts);
        }

        private static bool GetBoolFromTargetSettings(ITargetSettings ts, string path, bool defaultValue)
        {
            return ts.GetBoolValue(path, defaultValue);
        }
    }
}

using PELTELOR.ElreVia.Core.TargetSettings;
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
	/// <summary>
	/// defines local targetsettings i.e. not targetsettings of any target extension
	/// </summary>
	[Core.Components.TypeGuidAttribute("{A6E6D242-0AF7-4C37-8231-60CA1127B437}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
        /// <summary>
        /// TS Path string constant
        /// </summary>
		public const string HIDENOLIMIT = "alarmmanager\\storage\\HideNoLimit";

		private const string STORAGE_MAXNUMALARMS = "alarmmanager\\storage\\maxnumofalarms";
		private const string STORAGE_MAXSTORAGESIZE = "alarmmanager\\storage\\maxsizeofalarmstorage";
		
		/// <summary>
		/// make number of alarms controls read only if no limit is set
		/// </summary>
		internal static IRegisteredTargetSetting HideNoLimit
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting(LocalTargetSettings.HIDENOLIMIT);
			}
		}

		/// <summary>
		/// returns the value of MaxNumofAlarms from current target setting
		/// </summary>
		/// <param name="ts">current target setting</param>
		/// <returns>the value of MaxNumofAlarms from current target setting</returns>
		internal static int StorageMaxNumOfAlarmsHelp(ITargetSettings ts)
		{
			// A default of 0 is used when the setting is neither registered nor present in the
			// target settings.
			return GetOptionallyRegisteredTargetSettingsIntValue(ts, () => StorageMaxNumOfAlarms, STORAGE_MAXNUMALARMS, 0);
		}

		/// <summary>
		/// returns the value of MaxStorageSize from current target setting
		/// </summary>
		/// <param name="ts">current target setting</param>
		/// <returns>the value of MaxStorageSize from current target setting</returns>
		internal static int StorageMaxStorageSizeHelp(ITargetSettings ts)
		{
			return GetOptionallyRegisteredTargetSettingsIntValue(ts, () => StorageMaxStorageSize, STORAGE_MAXSTORAGESIZE, 0);
		}

		/// <summary>
		/// minimum cycle time in microseconds
		/// </summary>
		internal static IRegisteredTargetSetting CycleTimeMinUs
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\cycletimemin_us");
			}
		}

		/// <summary>
		/// maximum cycle time in microseconds
		/// </summary>
		internal static IRegisteredTargetSetting CycleTimeMaxUs
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\cycletimemax_us");
			}
		}

        /// <summary>
        /// returns MaxNumOfAlarms
        /// </summary>
		private static IRegisteredTargetSetting StorageMaxNumOfAlarms
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting(LocalTargetSettings.STORAGE_MAXNUMALARMS);
			}
		}

        /// <summary>
        /// returns MaxStorageSize
        /// </summary>
		private static IRegisteredTargetSetting StorageMaxStorageSize
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting(LocalTargetSettings.STORAGE_MAXSTORAGESIZE);
			}
		}

		private static int GetOptionallyRegisteredTargetSettingsIntValue(ITargetSettings ts, Func<IRegisteredTargetSetting> tsGetter, string tsPath, int defaultValue)
		{
			try
			{
				// Registered settings are preferred; an unregistered one throws and falls back to
				// a direct path lookup.
				return tsGetter().GetIntValue(ts);
			}
			// the target setting that is addressed is not registered
			catch
			{
				// With no target settings there is nothing to look up, so the default is returned.
				if (ts == null)
				{
					return defaultValue;
				}
				return ts.GetIntValue(tsPath, defaultValue);
			}
		}
	}
}

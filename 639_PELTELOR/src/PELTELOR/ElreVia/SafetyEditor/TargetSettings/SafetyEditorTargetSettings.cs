/*
 * Registers the safety editor's target-setting definitions with the environment's target-settings
 * manager and exposes them as static handles. InitSettings looks the manager up through
 * APEnvironment, caches it, and creates sixteen settings: three task-cycle values, the module IO
 * size limit, two network-variable settings and ten execution versions. Each is created under a
 * backslash-separated path with its own default value. Every static getter calls InitSettings
 * again while its field is still null, and SettingSafetyExecVersionX maps an index from 0 to 9
 * onto the version settings. All state is static, so every instance and caller shares the same
 * handles.
 */
namespace PELTELOR.ElreVia.SafetyEditor.TargetSettings
{
	using System;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.TargetSettings;

	/// <summary>
	/// Instances hold no state of their own; constructing one reruns InitSettings, which recreates
	/// and reassigns every setting whenever the manager is available.
	/// </summary>
	[TypeGuid("{D015EC0B-5A98-4241-8B16-A09629D588E1}")]
	internal class SafetyEditorTargetSettings : ITargetSettingsUser
	{

		public SafetyEditorTargetSettings()
		{
			InitSettings();
		}

		#region initialize

		/// <summary>
		/// Cached on the first successful lookup; if the environment returns null, the field stays
		/// null and the next InitSettings call looks it up again.
		/// </summary>
		private static ITargetSettingsManager3 s_tsm;

		/// <summary>
		/// Each handle stays null until InitSettings has run with a manager present; the getters
		/// treat null as "not yet created".
		/// </summary>
		private static IRegisteredTargetSetting s_rtsTaskConfigCycleDefault;
		private static IRegisteredTargetSetting s_rtsTaskConfigCycleMin;
		private static IRegisteredTargetSetting s_rtsTaskConfigCycleMax;
		private static IRegisteredTargetSetting s_rtsSafetyLimitsMaxSize;
		private static IRegisteredTargetSetting s_rtsSafetyNetVarsSupported;
		private static IRegisteredTargetSetting s_rtsSafetyNetVarsUDPConfMode;
		private static IRegisteredTargetSetting s_rtsSafetyExecVersion0;
		private static IRegisteredTargetSetting s_rtsSafetyExecVersion1;
		private static IRegisteredTargetSetting s_rtsSafetyExecVersion2;
		private static IRegisteredTargetSetting s_rtsSafetyExecVersion3;
		private static IRegisteredTargetSetting s_rtsSafetyExecVersion4;
		private static IRegisteredTargetSetting s_rtsSafetyExecVersion5;
		private static IRegisteredTargetSetting s_rtsSafetyExecVersion6;
		private static IRegisteredTargetSetting s_rtsSafetyExecVersion7;
		private static IRegisteredTargetSetting s_rtsSafetyExecVersion8;
		private static IRegisteredTargetSetting s_rtsSafetyExecVersion9;

		/// <summary>
		/// Setting paths are built as section + backslash + key, for example
		/// "taskconfiguration\cycletimemin_us".
		/// </summary>
		private const string TGT_SECTION_TASKCONF = "taskconfiguration";
		private const string TGT_CYCLE_MIN = "cycletimemin_us";
		private const string TGT_CYCLE_MAX = "cycletimemax_us";
		private const string TGT_CYCLE_DEFAULT = "cycletimedefault";
		/// <summary>
		/// This section already contains a backslash, so the version paths run from
		/// "safety-logic\safety_execution_versions\version0" to "...\version9".
		/// </summary>
		private const string TGT_SECTION_EXEC = @"safety-logic\safety_execution_versions";
		private const string VERSION_PREFIX = @"version";

		/// <summary>
		/// The limits and network-variable keys nest two levels below this section, for example
		/// "safety_sil3\limits\max_size_module_io".
		/// </summary>
		private const string TGT_SECTION_SAFETY = "safety_sil3";
		private const string TGT_SECTION_LIMITS = @"limits";
		private const string TGT_SETTING_MAX_SIZE = @"max_size_module_io";

		private const string TGT_SECTION_NETVARS = @"safety_netvars";
		private const string TGT_SETTING_NETVARSSUPPORTED = @"supported";
		private const string TGT_SETTING_NETVARS_UDPCONFMODE = @"udp_conf_mode";

		private static void InitSettings()
		{
			// The environment is queried only when no manager is cached yet.
			if (s_tsm == null)
			{
				s_tsm = APEnvironment.TargetSettingsMgr;
			}
			// Without a manager nothing is created, all handles stay null, and every getter
			// returns null after retrying.
			if (s_tsm == null)
			{
				return;
			}

			// The default cycle time is a string setting with an empty default, unlike the integer
			// minimum and maximum that default to 0. The trailing arguments are a display text, an
			// empty string and two default-constructed Version objects.
			s_rtsTaskConfigCycleDefault = s_tsm.CreateSetting(TGT_SECTION_TASKCONF + @"\" + TGT_CYCLE_DEFAULT, string.Empty, "CycleTime-Default (String)", string.Empty, new Version(), new Version());
			s_rtsTaskConfigCycleMin = s_tsm.CreateSetting(TGT_SECTION_TASKCONF + @"\" + TGT_CYCLE_MIN, 0, "CycleTime-Min (us)", string.Empty, new Version(), new Version());
			s_rtsTaskConfigCycleMax = s_tsm.CreateSetting(TGT_SECTION_TASKCONF + @"\" + TGT_CYCLE_MAX, 0, "CycleTime-Max (us)", string.Empty, new Version(), new Version());

			// The only integer setting here whose default is not 0.
			s_rtsSafetyLimitsMaxSize = s_tsm.CreateSetting(TGT_SECTION_SAFETY + @"\" + TGT_SECTION_LIMITS + @"\" + TGT_SETTING_MAX_SIZE, 268435455, "Safety Limits MaxSize", string.Empty, new Version(), new Version());

			// Both network-variable settings default to 0 and share the
			// "safety_sil3\safety_netvars" prefix.
			s_rtsSafetyNetVarsSupported = s_tsm.CreateSetting(TGT_SECTION_SAFETY + @"\" + TGT_SECTION_NETVARS + @"\" + TGT_SETTING_NETVARSSUPPORTED, 0, "Safety NetVars Supported", string.Empty, new Version(), new Version());
			s_rtsSafetyNetVarsUDPConfMode = s_tsm.CreateSetting(TGT_SECTION_SAFETY + @"\" + TGT_SECTION_NETVARS + @"\" + TGT_SETTING_NETVARS_UDPCONFMODE, 0, "Safety NetVars UDP Config mode", string.Empty, new Version(), new Version());

			// Ten settings, version0 through version9, each defaulting to 0;
			// SettingSafetyExecVersionX depends on this 0-to-9 numbering.
			s_rtsSafetyExecVersion0 = s_tsm.CreateSetting(TGT_SECTION_EXEC + @"\" + VERSION_PREFIX + @"0", 0, "Safety Execution Version 0", string.Empty, new Version(), new Version());
			s_rtsSafetyExecVersion1 = s_tsm.CreateSetting(TGT_SECTION_EXEC + @"\" + VERSION_PREFIX + @"1", 0, "Safety Execution Version 1", string.Empty, new Version(), new Version());
			s_rtsSafetyExecVersion2 = s_tsm.CreateSetting(TGT_SECTION_EXEC + @"\" + VERSION_PREFIX + @"2", 0, "Safety Execution Version 2", string.Empty, new Version(), new Version());
			s_rtsSafetyExecVersion3 = s_tsm.CreateSetting(TGT_SECTION_EXEC + @"\" + VERSION_PREFIX + @"3", 0, "Safety Execution Version 3", string.Empty, new Version(), new Version());
			s_rtsSafetyExecVersion4 = s_tsm.CreateSetting(TGT_SECTION_EXEC + @"\" + VERSION_PREFIX + @"4", 0, "Safety Execution Version 4", string.Empty, new Version(), new Version());
			s_rtsSafetyExecVersion5 = s_tsm.CreateSetting(TGT_SECTION_EXEC + @"\" + VERSION_PREFIX + @"5", 0, "Safety Execution Version 5", string.Empty, new Version(), new Version());
			s_rtsSafetyExecVersion6 = s_tsm.CreateSetting(TGT_SECTION_EXEC + @"\" + VERSION_PREFIX + @"6", 0, "Safety Execution Version 6", string.Empty, new Version(), new Version());
			s_rtsSafetyExecVersion7 = s_tsm.CreateSetting(TGT_SECTION_EXEC + @"\" + VERSION_PREFIX + @"7", 0, "Safety Execution Version 7", string.Empty, new Version(), new Version());
			s_rtsSafetyExecVersion8 = s_tsm.CreateSetting(TGT_SECTION_EXEC + @"\" + VERSION_PREFIX + @"8", 0, "Safety Execution Version 8", string.Empty, new Version(), new Version());
			s_rtsSafetyExecVersion9 = s_tsm.CreateSetting(TGT_SECTION_EXEC + @"\" + VERSION_PREFIX + @"9", 0, "Safety Execution Version 9", string.Empty, new Version(), new Version());
		}

		#endregion initialize

		#region interface
		/// <summary>
		/// Lazy getter: when the field is null it calls InitSettings, which recreates all sixteen
		/// settings, not only this one, and returns null if the manager is still unavailable.
		/// </summary>
		internal static IRegisteredTargetSetting SettingTaskConfigCycleDefault
		{
			get
			{
				if (s_rtsTaskConfigCycleDefault == null)
				{
					InitSettings();
				}
				return s_rtsTaskConfigCycleDefault;
			}
		}

		internal static IRegisteredTargetSetting SettingTaskConfigCycleMin
		{
			get
			{
				if (s_rtsTaskConfigCycleMin == null)
				{
					InitSettings();
				}
				return s_rtsTaskConfigCycleMin;
			}
		}

		internal static IRegisteredTargetSetting SettingTaskConfigCycleMax
		{
			get
			{
				if (s_rtsTaskConfigCycleMax == null)
				{
					InitSettings();
				}
				return s_rtsTaskConfigCycleMax;
			}
		}

		/// <summary>
		/// Same lazy pattern as the cycle-time getters; a null result means no target-settings
		/// manager could be obtained.
		/// </summary>
		internal static IRegisteredTargetSetting SettingSafetyLimitsMaxSize
		{
			get
			{
				if ( s_rtsSafetyLimitsMaxSize == null )
				{
					InitSettings();
				}
				return s_rtsSafetyLimitsMaxSize;
			}
		}

		internal static IRegisteredTargetSetting SettingSafetyNetVarsSupported
		{
			get
			{
				if ( s_rtsSafetyNetVarsSupported == null )
				{
					InitSettings();
				}
				return s_rtsSafetyNetVarsSupported;
			}
		}
		/// <summary>
		/// Same lazy pattern; like every other getter, this one can return null.
		/// </summary>
		internal static IRegisteredTargetSetting SettingSafetyNetVarsUDPConfMode
		{
			get
			{
				if ( s_rtsSafetyNetVarsUDPConfMode == null )
				{
					InitSettings();
				}
				return s_rtsSafetyNetVarsUDPConfMode;
			}
		}

		/// <summary>
		/// The ten version getters below follow the identical pattern; each one retriggers a full
		/// InitSettings only while its own field is null.
		/// </summary>
		internal static IRegisteredTargetSetting SettingSafetyExecVersion0
		{
			get
			{
				if (s_rtsSafetyExecVersion0 == null)
				{
					InitSettings();
				}
				return s_rtsSafetyExecVersion0;
			}
		}
		internal static IRegisteredTargetSetting SettingSafetyExecVersion1
		{
			get
			{
				if (s_rtsSafetyExecVersion1 == null)
				{
					InitSettings();
				}
				return s_rtsSafetyExecVersion1;
			}
		}
		internal static IRegisteredTargetSetting SettingSafetyExecVersion2
		{
			get
			{
				if (s_rtsSafetyExecVersion2 == null)
				{
					InitSettings();
				}
				return s_rtsSafetyExecVersion2;
			}
		}
		internal static IRegisteredTargetSetting SettingSafetyExecVersion3
		{
			get
			{
				if (s_rtsSafetyExecVersion3 == null)
				{
					InitSettings();
				}
				return s_rtsSafetyExecVersion3;
			}
		}
		internal static IRegisteredTargetSetting SettingSafetyExecVersion4
		{
			get
			{
				if (s_rtsSafetyExecVersion4 == null)
				{
					InitSettings();
				}
				return s_rtsSafetyExecVersion4;
			}
		}
		internal static IRegisteredTargetSetting SettingSafetyExecVersion5
		{
			get
			{
				if (s_rtsSafetyExecVersion5 == null)
				{
					InitSettings();
				}
				return s_rtsSafetyExecVersion5;
			}
		}
		internal static IRegisteredTargetSetting SettingSafetyExecVersion6
		{
			get
			{
				if (s_rtsSafetyExecVersion6 == null)
				{
					InitSettings();
				}
				return s_rtsSafetyExecVersion6;
			}
		}
		internal static IRegisteredTargetSetting SettingSafetyExecVersion7
		{
			get
			{
				if (s_rtsSafetyExecVersion7 == null)
				{
					InitSettings();
				}
				return s_rtsSafetyExecVersion7;
			}
		}
		internal static IRegisteredTargetSetting SettingSafetyExecVersion8
		{
			get
			{
				if (s_rtsSafetyExecVersion8 == null)
				{
					InitSettings();
				}
				return s_rtsSafetyExecVersion8;
			}
		}
		internal static IRegisteredTargetSetting SettingSafetyExecVersion9
		{
			get
			{
				if (s_rtsSafetyExecVersion9 == null)
				{
					InitSettings();
				}
				return s_rtsSafetyExecVersion9;
			}
		}

		/// <summary>
		/// Maps an index onto the matching version setting; for example, n = 3 returns
		/// SettingSafetyExecVersion3, which may be null if no manager exists.
		/// </summary>
		internal static IRegisteredTargetSetting SettingSafetyExecVersionX( UInt32 n )
		{
			switch ( n )
			{
				case 0:
					return SettingSafetyExecVersion0;
				case 1:
					return SettingSafetyExecVersion1;
				case 2:
					return SettingSafetyExecVersion2;
				case 3:
					return SettingSafetyExecVersion3;
				case 4:
					return SettingSafetyExecVersion4;
				case 5:
					return SettingSafetyExecVersion5;
				case 6:
					return SettingSafetyExecVersion6;
				case 7:
					return SettingSafetyExecVersion7;
				case 8:
					return SettingSafetyExecVersion8;
				case 9:
					return SettingSafetyExecVersion9;
				// An index above 9 also yields null, so callers cannot tell an out-of-range index
				// from a missing manager by the result alone.
				default:
					return null;
			}
		}
		#endregion interface
	}

}

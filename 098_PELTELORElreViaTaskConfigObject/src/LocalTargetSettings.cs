/*
 * Exposes target settings for the task configuration as static properties of one class, each
 * resolving a backslash-separated key through APEnvironment.TargetSettingsProvider.GetSetting. The
 * keys fall into three groups: runtime_identification, runtime_features and taskconfiguration.
 * Nothing is cached here, so every property read performs a new lookup and returns whatever the
 * provider currently holds for that key.
 */
namespace PELTELOR.ElreVia.TaskConfigObject
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.TargetSettings;
	
	/// <summary>
	/// The TypeGuid attribute ties the class to a fixed GUID; although it implements
	/// ITargetSettingsUser, it declares no instance members, so callers reach every setting through
	/// the static properties.
	/// </summary>
	[TypeGuid("{CBADA82F-3CDB-464E-B6FB-097470A73089}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// Each setting is a getter rather than a stored field, so the lookup runs again on every
		/// access. The doubled backslash in the C# literal yields a single backslash in the key
		/// passed to the provider.
		/// </summary>
		internal static IRegisteredTargetSetting RuntimeVersion 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version");}}
		internal static IRegisteredTargetSetting CycleControlInIec 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\cycle_control_in_iec");}}
		internal static IRegisteredTargetSetting SimpleCycle 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\simple_cycle");}}
		internal static IRegisteredTargetSetting SupportProfiling 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\supportprofiling");}}
		/// <summary>
		/// Unlike its neighbours, this key comes from the shared constant
		/// CGConstants.TRG_BYTESUPPORT rather than a literal, so its path is set wherever that
		/// constant is declared.
		/// </summary>
		internal static IRegisteredTargetSetting ByteSupport 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_BYTESUPPORT);}}
		internal static IRegisteredTargetSetting SupportMicroseconds 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\supportmicroseconds");}}
		internal static IRegisteredTargetSetting SupportFreewheeling 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\supportfreewheeling");}}
		internal static IRegisteredTargetSetting SupportInterval 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\supportinterval");}}
		internal static IRegisteredTargetSetting SupportExternal 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\supportexternal");}}
		internal static IRegisteredTargetSetting SupportEvent 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\supportevent");}}
		internal static IRegisteredTargetSetting SupportExtendedWatchdog 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\supportextendedwatchdog");}}
		/// <summary>
		/// Property names are not derived from the keys, so renaming a property leaves the key it
		/// looks up unchanged; the key literal alone decides which setting is read.
		/// </summary>
		internal static IRegisteredTargetSetting WatchdogtimeMaxUs 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\watchdogtimemax_us");}}
		internal static IRegisteredTargetSetting MaxWatchdogSensitivity 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\maxwatchdogsensitivity");}}
		internal static IRegisteredTargetSetting SupportStatus 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\supportstatus");}}
		/// <summary>
		/// The limits on the overall task count and on each task kind are separate keys. This class
		/// does not check them against each other, so any consistency check is left to the code
		/// that reads the values.
		/// </summary>
		internal static IRegisteredTargetSetting MaxNumOfTasks 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\maxnumoftasks");}}
		internal static IRegisteredTargetSetting MaxEventTasks 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\maxeventtasks");}}
		internal static IRegisteredTargetSetting MaxStatusTasks 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\maxstatustasks");}}
		internal static IRegisteredTargetSetting MaxIntervalTasks 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\maxintervaltasks");}}
		internal static IRegisteredTargetSetting MaxExternalEvents 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\maxexternalevents");}}
		internal static IRegisteredTargetSetting MaxFreeTasks 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\maxfreetasks");}}
		/// <summary>
		/// Default, minimum and maximum priority are fetched independently; nothing here enforces
		/// that the default lies between the other two.
		/// </summary>
		internal static IRegisteredTargetSetting DefaultTaskPriority 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\defaulttaskpriority");}}
		internal static IRegisteredTargetSetting MinTaskPriority 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\mintaskpriority");}}
		internal static IRegisteredTargetSetting MaxTaskPriority 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\maxtaskpriority");}}
		internal static IRegisteredTargetSetting CycleTimeDefault 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\cycletimedefault");}}
		internal static IRegisteredTargetSetting ExternalEventCycletime 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\externaleventcycletime");}}
		/// <summary>
		/// Key texts mix styles, with underscores, hyphens and suffixes such as _us and _percent,
		/// and each literal must match the provider's registered name as written.
		/// </summary>
		internal static IRegisteredTargetSetting CycleTimeMinUs 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\cycletimemin_us");}}
		internal static IRegisteredTargetSetting CycleTimeMaxUs 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\cycletimemax_us");}}
		internal static IRegisteredTargetSetting SystemTick 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\systemtick");}}
		internal static IRegisteredTargetSetting TimeSlicePlcPercent 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\timesliceplc_percent");}}
		internal static IRegisteredTargetSetting ProhibitDuplicatePriorities 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\prohibit-duplicate-priorities");}}
		internal static IRegisteredTargetSetting ExternalEvents 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\externalevents");}}
		internal static IRegisteredTargetSetting MultiCoreCores 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\multicore-cores");}}
		/// <summary>
		/// This key sits one level deeper, under taskconfiguration\taskgroups, so GetSetting is
		/// given a full path rather than a section and a name.
		/// </summary>
		internal static IRegisteredTargetSetting TaskGroupsEditable 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\taskgroups\\taskgroups-editable");}}
		/// <summary>
		/// These last two, like RuntimeVersion's neighbours CycleControlInIec and SimpleCycle, read
		/// from runtime_features rather than taskconfiguration.
		/// </summary>
		internal static IRegisteredTargetSetting SupportMulticore 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\support-multicore");}}
		internal static IRegisteredTargetSetting CompactDownload 
		{get{return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\compact_download");}}
	}
}

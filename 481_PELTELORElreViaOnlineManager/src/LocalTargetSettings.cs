/*
 * Exposes a fixed set of target settings as static properties, each resolving a "section\name" key
 * through APEnvironment.TargetSettingsProvider. The keys fall into runtime identification, runtime
 * features, device user management, online manager, code generator and memory layout sections. Two
 * of them take their key text from CGConstants instead of a literal. Every property is
 * expression-bodied, so each read calls GetSetting again and nothing is held in this class.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// The class is tagged with a literal GUID through the TypeGuid attribute; nothing in this
	/// class reads that value itself.
	/// </summary>
	[TypeGuid("{03122F93-2390-49F2-8841-AE67CF7D879B}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// The doubled backslash is a C# escape, so the key handed to GetSetting has a single
		/// backslash between section and name, e.g. runtime_identification\version.
		/// </summary>
		internal static IRegisteredTargetSetting RuntimeVersion => APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version");

		/// <summary>
		/// The unit appears only in the key name; no conversion happens here, and the registered
		/// setting is returned as the provider gives it.
		/// </summary>
		internal static IRegisteredTargetSetting InteractiveLoginTimeoutSeconds => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\interactive_login_timeout_seconds");

		internal static IRegisteredTargetSetting LockedModeSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\locked_mode_supported");

		internal static IRegisteredTargetSetting OperationalModeSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\operational_mode_supported");

		internal static IRegisteredTargetSetting CompactDownload => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\compact_download");

		/// <summary>
		/// Property names mirror the key names in the runtime_features section, but the lookup uses
		/// only the string literal, so renaming a property leaves the key untouched.
		/// </summary>
		internal static IRegisteredTargetSetting OnlyExplicitFeaturesSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\only_explicit_features_supported");

		internal static IRegisteredTargetSetting CoreApplicationHandlingSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\core_application_handling_supported");

		internal static IRegisteredTargetSetting BootApplicationSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\boot_application_supported");

		internal static IRegisteredTargetSetting ForceVariablesSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\force_variables_supported");

		internal static IRegisteredTargetSetting WriteVariablesSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\write_variables_supported");

		internal static IRegisteredTargetSetting ConnectDeviceSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\connect_device_supported");

		internal static IRegisteredTargetSetting FileTransferSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\file_transfer_supported");

		internal static IRegisteredTargetSetting BreakpointsSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\breakpoints_supported");

		internal static IRegisteredTargetSetting DataBreakpointsSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\data_breakpoints_supported");

		internal static IRegisteredTargetSetting ConditionalBreakpointsSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\conditional_breakpoints_supported");

		internal static IRegisteredTargetSetting SourceDownloadAllowed => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\source_download_allowed");

		/// <summary>
		/// Like MaxNumberOfApps further down, this key names a limit rather than a flag, yet the
		/// property type is the same IRegisteredTargetSetting as for the flags.
		/// </summary>
		internal static IRegisteredTargetSetting MaxSourceDownloadSize => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\max_source_download_size");

		internal static IRegisteredTargetSetting InteractiveLoginWink => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\interactive_login_wink");

		internal static IRegisteredTargetSetting CycleIndependentMonitoringSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\cycle_independent_monitoring_supported");

		internal static IRegisteredTargetSetting BootApplicationOnlineCreateSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\boot_application_online_create_supported");

		internal static IRegisteredTargetSetting OnlineChangeSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\online_change_supported");

		internal static IRegisteredTargetSetting MaxNumberOfApps => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\max_number_of_apps");

		/// <summary>
		/// The device-user-management keys use hyphens where the runtime_features keys use
		/// underscores; the literal is passed as is, so the spelling has to match exactly.
		/// </summary>
		internal static IRegisteredTargetSetting UsersAndGroups => APEnvironment.TargetSettingsProvider.GetSetting("device-user-management\\users-and-groups");

		internal static IRegisteredTargetSetting Rights => APEnvironment.TargetSettingsProvider.GetSetting("device-user-management\\rights");

		/// <summary>
		/// This is the only key from the onlinemanager section.
		/// </summary>
		internal static IRegisteredTargetSetting CommunicationBufferSize => APEnvironment.TargetSettingsProvider.GetSetting("onlinemanager\\communication-buffer-size");

		internal static IRegisteredTargetSetting Int64AsInt32 => APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\int64-as-int32");

		internal static IRegisteredTargetSetting LintDataTypes => APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\lint-data-types");

		/// <summary>
		/// These two keys come from constants in Core.LanguageModel.CGConstants, so their text is
		/// defined there and not in this file.
		/// </summary>
		internal static IRegisteredTargetSetting PritatroByteOrder => APEnvironment.TargetSettingsProvider.GetSetting(Core.LanguageModel.CGConstants.TRG_PRITATROBYTEORDER);

		internal static IRegisteredTargetSetting ByteSupport => APEnvironment.TargetSettingsProvider.GetSetting(Core.LanguageModel.CGConstants.TRG_BYTESUPPORT);

		internal static IRegisteredTargetSetting CodegeneratorGuid => APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\codegenerator-guid");

		/// <summary>
		/// The memory-layout keys are grouped here: byte-addressing, code-segment-header-size and
		/// constants-in-own-segment.
		/// </summary>
		internal static IRegisteredTargetSetting ByteAddressing => APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\byte-addressing");

		internal static IRegisteredTargetSetting CodeSegmentHeaderSize => APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\code-segment-header-size");

		internal static IRegisteredTargetSetting ConstantsInOwnSegment => APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\constants-in-own-segment");

		internal static IRegisteredTargetSetting NewVfTable => APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\new_vf_table");

		/// <summary>
		/// The property name drops the word "enforce" that appears in the key; the key actually
		/// read is runtime_features\enforce_encrypted_communication.
		/// </summary>
		internal static IRegisteredTargetSetting EncryptedCommunication => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\enforce_encrypted_communication");

		internal static IRegisteredTargetSetting PreservingPersistentVarsLoadingOfflineBootAppSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\preserving_persistent_vars_loading_offline_bootapp_supported");
	}
}

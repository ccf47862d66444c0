using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// Common TargetSettings for LanguageModelComponent and ApplicationObject
	/// </summary>
	[TypeGuid("{4797F132-A876-490D-B67E-595D5DFAB18C}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// Get setting for version
		/// </summary>
		internal static IRegisteredTargetSetting Version { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_identification\version"); } }
		/// <summary>
		/// Get setting for compact downlaod
		/// </summary>
		internal static IRegisteredTargetSetting CompactDownload { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\compact_download"); } }
		/// <summary>
		/// Get setting for encrypted download supported
		/// </summary>
		internal static IRegisteredTargetSetting EncryptedDownloadSupported { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\encrypted_download_supported"); } }
		/// <summary>
		/// Get setting for dynamic memory supported
		/// </summary>
		internal static IRegisteredTargetSetting DynamicMemorySupported { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\dynamic_memory_supported"); } }
		/// <summary>
		/// Get setting for default dunamic memory size
		/// </summary>
		internal static IRegisteredTargetSetting DefaultDynamicMemorySize { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\default_dynamic_memory_size"); } }
		/// <summary>
		/// Get setting for default for application info download
		/// </summary>
		internal static IRegisteredTargetSetting DefaultForApplicationInfoDownload { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\default_for_application_info_download"); } }
		/// <summary>
		/// Get setting for max number of applications
		/// </summary>
		internal static IRegisteredTargetSetting MaxNumberOfApps { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\max_number_of_apps"); } }
		/// <summary>
		/// Get setting for fixed application name
		/// </summary>
		internal static IRegisteredTargetSetting FixedAppName { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\fixed_app_name"); } }
		/// <summary>
		/// Get setting for default for download
		/// </summary>
		internal static IRegisteredTargetSetting BootProjectOnDownloadDefault { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\boot_project\boot_project_on_download_default"); } }
		/// <summary>
		/// Get setting for default for online change
		/// </summary>
		internal static IRegisteredTargetSetting BootProjectOnOnlineChangeDefault { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\boot_project\boot_project_on_online_change_default"); } }
		/// <summary>
		/// Get setting for default for remind flag
		/// </summary>
		internal static IRegisteredTargetSetting RemindBootProjectDefault { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\boot_project\remind_boot_project_default"); } }
		/// <summary>
		/// Get setting for supporting boot project in online change
		/// </summary>
		internal static IRegisteredTargetSetting SupportBootProjectOnOnlineChange { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\boot_project\support_boot_project_on_online_change"); } }
		/// <summary>
		/// Get setting for supporting marking boot project
		/// </summary>
		internal static IRegisteredTargetSetting BootProjectOnDownloadTag { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\boot_project\boot_project_on_download_tag"); } }
		/// <summary>
		/// Get setting for read only settings
		/// </summary>
		internal static IRegisteredTargetSetting BootProjectReadOnlySettings { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\boot_project\read_only_settings"); } }
		/// <summary>
		/// Get setting for online change support
		/// </summary>
		internal static IRegisteredTargetSetting OnlineChangeSupported { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\online_change_supported"); } }
		/// <summary>
		/// Get setting for Pritatro byte order
		/// </summary>
		internal static IRegisteredTargetSetting PritatroByteOrder { get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_PRITATROBYTEORDER); } }
		/// <summary>
		/// Get setting for memory size
		/// </summary>
		internal static IRegisteredTargetSetting MemorySize { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\memory-size"); } }
		/// <summary>
		/// Get setting for input size
		/// </summary>
		internal static IRegisteredTargetSetting InputSize { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\input-size"); } }

		/// <summary>
		/// Get setting for output size
		/// </summary>
		internal static IRegisteredTargetSetting OutputSize { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\output-size"); } }

		/// <summary>
		/// Get setting for statics
		/// </summary>
		internal static IRegisteredTargetSetting StaticAreaSize { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\static-area\size"); } }

		/// <summary>
		/// Get setting for allowance to set static area user folder
		/// </summary>
		internal static IRegisteredTargetSetting StaticAreaAllowUserDefinedSize { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\static-area\allow-user-defined-size"); } }
	}
}

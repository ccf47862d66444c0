using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// Publishes the target setting keys read by this plug-in. Each property looks up its setting
	/// again every time it is read.
	/// </summary>
	[TypeGuid( "{F87A078C-147E-4306-B6FB-1AA135314B84}" )]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		#region target setting list

		/// <summary>
		/// Defines if the variables of task-local GVLs are extended persistent (retentive).
		/// </summary>
		internal static IRegisteredTargetSetting ExtendedPersistentVariables =>
			APEnvironment.TargetSettingsProvider.GetSetting( "gvl_editor\\extended_persistent_variables" );

		/// <summary>
		/// Defines if target supports multicore
		/// </summary>
		internal static IRegisteredTargetSetting MultiCoreSupportedByDevice =>
			APEnvironment.TargetSettingsProvider.GetSetting( "runtime_features\\support-multicore" );

		/// <summary>
		/// Defines if the persistent varibales in the boot application are preserved in memory during an offline change
		/// and loaded after the switch to the new boot application.
		/// </summary>
		internal static IRegisteredTargetSetting PreservingPersistentVarsLoadingOfflineBootAppSupported =>
			APEnvironment.TargetSettingsProvider.GetSetting( "runtime_features\\preserving_persistent_vars_loading_offline_bootapp_supported" );
		#endregion
	}
}

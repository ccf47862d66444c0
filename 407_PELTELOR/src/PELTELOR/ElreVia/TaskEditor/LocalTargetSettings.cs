using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// Provides settings to store task editor specific settings
	/// which are not defined by the engine dll description
	/// </summary>
	[TypeGuid("{84FF3AF3-E2DB-409A-9FC0-DCF33896BF49}")]
	class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// Profiling-support flag read from the task configuration target settings; looked up again
		/// on every access.
		/// </summary>
		internal static IRegisteredTargetSetting SupportProfiling
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\supportprofiling");
			}
		}

	}
}

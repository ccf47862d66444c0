using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Target settings used by this assembly.
	/// </summary>
	[TypeGuid("{1E2A70DA-7025-4AEB-89FC-B4AB344C0721}")]
	class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// Target setting holding the blacklisted libraries.
		/// </summary>
		internal static IRegisteredTargetSetting BlacklistedLibraries
		{
			get
			{
				// The setting is looked up again on every access instead of being cached.
				return APEnvironment.TargetSettingsProvider.GetSetting(
					"library-management\\blacklisted-libraries");
			}
		}
	}
}

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Defines the interface that is for feature support checking implemented by Online device object (at this time).
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineFeatureChecker
	{
		/// <summary>
		/// Check the support of the given features from the runtime (if an application is active).
		/// </summary>
		/// <param name="feature">To be checked feature</param>
		/// <param name="bOverrideTargetSettings">If this is true, the target settings wil be overwrited (this may result in a corruption) </param>
		/// <returns>True if runtime can handle the feature</returns>
		bool CheckActiveApplicationFeatureSupport(OnlineFeatureEnum feature, out bool bOverrideTargetSettings);
	}
}

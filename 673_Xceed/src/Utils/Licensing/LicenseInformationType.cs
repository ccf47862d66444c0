/*
 * Two internal enums, listing trial stages and notification kinds, each numbered upward from zero.
 */
namespace Xceed.Utils.Licensing
{
	internal enum TrialState
	{
		Welcome = 0,
		FirstTrial,
		Trial
	}

	internal enum LicenseInformationType
	{
		NoNotification = 0,
		TrialWelcome,
		FirstTrial,
		Trial,
		TrialExpired,
		RegisteredOlderVersion,
		FeatureRequireUpgrade,
		AdvancedFeature
	}
}

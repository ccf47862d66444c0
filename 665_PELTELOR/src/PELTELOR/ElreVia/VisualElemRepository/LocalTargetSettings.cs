/*
 * Exposes the registered target setting for activated visualization extensions, fetched from the
 * environment's settings provider on every read.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	[TypeGuid("{1052BB3A-7226-4147-8C47-CEEBAFF71AD8}")]
	class LocalTargetSettings : ITargetSettingsUser
	{
		internal static IRegisteredTargetSetting ActivatedVisualizationExtensions
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting(@"visualization\targetsupport\ActivatedVisualizationExtensions");
			}
		}
	}
}

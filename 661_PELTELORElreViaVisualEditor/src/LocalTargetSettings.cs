/*
 * Static accessors for the target settings the visual editor reads. Each property looks up one
 * registered setting by its path key through APEnvironment.TargetSettingsProvider on every get,
 * and nothing is cached. Path segments are separated by backslashes, which are escaped in the
 * string literals.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.VisualEditor.PropertyView2;

namespace PELTELOR.ElreVia.VisualEditor
{
	[TypeGuid("{8B34BDC1-E37A-4458-B766-BB3ABB675B8F}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		internal static IRegisteredTargetSetting Alarms
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("alarmmanager\\alarms");
			}
		}

		internal static IRegisteredTargetSetting TrendRecordingDisabled
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("trendrecording\\disabled");
			}
		}

		/// <summary>
		/// This setting and the two offset settings below share one path prefix and differ only in
		/// the last segment.
		/// </summary>
		internal static IRegisteredTargetSetting VisualizationEditorDeviceImageName
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\VisualizationEditorDeviceImageSettings\\ImageName");
			}
		}

		internal static IRegisteredTargetSetting VisualizationEditorDeviceImageOffsetX
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\VisualizationEditorDeviceImageSettings\\OffsetX");
			}
		}

		internal static IRegisteredTargetSetting VisualizationEditorDeviceImageOffsetY
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\VisualizationEditorDeviceImageSettings\\OffsetY");
			}
		}

		internal static IRegisteredTargetSetting TargetvisualizationAntialiasingPerSingleElement
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_antialiasing_per_single_element");
			}
		}

		/// <summary>
		/// The key comes from CGConstants rather than a literal path, so it stays tied to that
		/// constant's value.
		/// </summary>
		internal static IRegisteredTargetSetting PritatroByteOrder
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_PRITATROBYTEORDER);
			}
		}
	}
}

using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualStyles
{
	/// <summary>
	/// Provides feature-setting dependent switches that are common for
	/// the visualization style handling.
	/// </summary>
	static public class Common
	{
		/// <summary>
		/// This accessor may be used to detect, depending on feature settings,
		/// whether the styles repository dialog should be used by editors.
		/// </summary>
		static public bool EnableRepositoryDialog
		{
			get
			{
				IFeatureSettingsManager fsm = APEnvironment.FeatureSettingsMgrOrNull;
				return fsm == null || fsm.GetFeatureSettingValue("visualization-styles", "enable-repository-dialog", false);
			}
		}

        /// <summary>
        /// This accessor may be used to detect, depending on feature settings,
        /// whether the simplified handling of visualization styles should be
        /// supported.
        /// </summary>
        static public bool EnableSimplifiedStylesHandling
        {
            get
            {
                IFeatureSettingsManager fsm = APEnvironment.FeatureSettingsMgrOrNull;
                return fsm != null && fsm.GetFeatureSettingValue("visualization-styles", "enable-simplified-visualization-styles-handling", false);
            }
        }
	}
}

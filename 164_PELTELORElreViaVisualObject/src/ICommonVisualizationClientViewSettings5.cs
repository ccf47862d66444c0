namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides the common visualization client view settings.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface ICommonVisualizationClientViewSettings5
		:ICommonVisualizationClientViewSettings4
		,ICommonVisualizationClientViewSettings3
		,ICommonVisualizationClientViewSettings2
		,ICommonVisualizationClientViewSettings
	{
		/// <summary>
		/// Specifies whether to use the current setting for the Best Fit, Scale Type and
		/// Anti Aliasing options in visualization dialogs. If this option is disable, the original settings
		/// of the dialog, as they are stored in the visualization library, are used.
		/// </summary>
		bool UseScalingOptionsForDialogs { get; set; } 
	}
}

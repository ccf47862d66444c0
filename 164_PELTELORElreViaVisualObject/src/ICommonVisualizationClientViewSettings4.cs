namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides the common visualization client view settings.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface ICommonVisualizationClientViewSettings4
		:ICommonVisualizationClientViewSettings3
		,ICommonVisualizationClientViewSettings2
		,ICommonVisualizationClientViewSettings
	{
		/// <summary>
		/// Specifies whether the scale type of the client visualization is isotropic or not.
		/// If <c>false</c> the scale type is anisotropic. The default value is false.
		/// </summary>
		bool ScaleTypeIsotropic { get; set; } 
	}
}

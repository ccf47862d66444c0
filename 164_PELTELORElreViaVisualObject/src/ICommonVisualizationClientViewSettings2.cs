namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides the common visualization client view settings.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface ICommonVisualizationClientViewSettings2:ICommonVisualizationClientViewSettings
	{
		/// <summary>
		/// Specifies whether to use anti aliasing when displaying the client visualization. 
		/// The anti aliasing is effective only if the device also supports this feature.
		/// If supported, the default value is <c>true</c>.
		/// </summary>
		bool AntiAliasing { get; set; }
	}
}

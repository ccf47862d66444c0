namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides the common visualization client view settings.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface ICommonVisualizationClientViewSettings3:ICommonVisualizationClientViewSettings2,ICommonVisualizationClientViewSettings
	{
		/// <exclude/>
		new string StartVisu { get; set; }

		/// <summary>
		/// Specifies whether to fit the visualization to the control or not.
		/// </summary>
		/// <value>
		/// <term><c>true</c></term>
		/// <description>Fit the visiualization to the control.</description>
		/// <term><c>false</c></term>
		/// <description>Don't fit the visualization to the control.</description>
		/// </value>
		bool BestFit { get; set; } 
	}
}

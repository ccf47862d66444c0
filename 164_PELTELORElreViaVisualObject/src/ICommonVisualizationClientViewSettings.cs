namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides the common visualization client view settings.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface ICommonVisualizationClientViewSettings
	{
		/// <exclude/>
		string StartVisu {
			// Read-only here; ICommonVisualizationClientViewSettings3 redeclares StartVisu with a
			// setter.
			get;
		}
	}
}

namespace PELTELOR.ElreVia.PropertyView2
{
	/// <summary>
	/// Marks a property view model provider that the tree-table property view (PropertyView2) shows;
	/// the first property view shows the providers without it. Written from the two views' callers.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyView2Support
	{
	}
}

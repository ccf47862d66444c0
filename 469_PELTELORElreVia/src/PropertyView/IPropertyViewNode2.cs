namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Interface extends IPropertyViewNode. Interface is required for grouping in categorized views.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewNode2 : PELTELOR.ElreVia.PropertyView.IPropertyViewNode
	{
		/// <summary>
		/// Finds a child by position, which categorized grouping needs.
		/// </summary>
		IPropertyViewNode GetChild(int iIndex);
	}
}

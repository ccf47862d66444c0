using PELTELOR.ElreVia.PropertyView;
namespace PELTELOR.ElreVia.PropertyView2
{
	/// <summary>
	/// Returns the base node and item interfaces, so callers must cast to reach richer types.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyView2NodeItemFactory
	{
		/// <summary>
		/// Gets a data structure that implements <see cref="PELTELOR.ElreVia.PropertyView2.IPropertyView2Node"/>.
		/// </summary>
		IPropertyViewNode CreatePropertyViewNode();
		/// <summary>
		/// Gets a data structure that implements <see cref="PELTELOR.ElreVia.PropertyView2.IPropertyView2Item"/>.
		/// </summary>
		IPropertyViewItem CreatePropertyViewItem();
	}
}

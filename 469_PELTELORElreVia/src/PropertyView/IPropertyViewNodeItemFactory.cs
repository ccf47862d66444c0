namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Lets plug-ins create node and item instances without knowing the concrete types.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewNodeItemFactory
	{
		/// <summary>
		/// Gets a data structure that implements <see cref="PELTELOR.ElreVia.PropertyView.IPropertyViewNode"/>.
		/// </summary>
		IPropertyViewNode CreatePropertyViewNode();

		/// <summary>
		/// Gets a data structure that implements <see cref="PELTELOR.ElreVia.PropertyView.IPropertyViewItem"/>.
		/// </summary>
        IPropertyViewItem CreatePropertyViewItem();
	}
}

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Interface extends IPropertyViewNode4. Interface is required for the category filter provider.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewNode5 : PELTELOR.ElreVia.PropertyView.IPropertyViewNode4
	{
		/// <summary>
		/// Gets/sets a IPropertyViewItem given by a client, optionally an own type with enforced object semantics (value semantics for example).
		/// </summary>
		IPropertyViewItem ItemNoClone{get;set;}
	}
}

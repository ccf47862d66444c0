namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Interface extends IPropertyViewNode3. Interface is required for additional flags for property view nodes.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewNode4 : PELTELOR.ElreVia.PropertyView.IPropertyViewNode3
	{
		/// <summary>
		/// Gets/sets IPropertyViewNodeAdditionalFlag, can be combined OR.
		/// </summary>
		int AdditionalFlag{get;set;}
	}
}

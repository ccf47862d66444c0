/*
 * Declares a per-node filter result of show, hide or hide-with-children, plus a settable category
 * string.
 */
namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewFilter
	{
		PropertyViewFilterType Filter(IPropertyViewNode node);
		string SortByCategory
		{
			get;set;
		}
	}
}

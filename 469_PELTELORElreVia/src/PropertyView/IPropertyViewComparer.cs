/*
 * Declares a comparison of two nodes with settable flags for sorting by type and direction.
 */
namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewComparer
	{
		int Compare(IPropertyViewNode node1, IPropertyViewNode node2);
		bool SortByType
		{
			get;
			set;
		}

		bool SortAscending
		{
			get;
			set;
		}
	}
}

/*
 * Has the same three members, in the same order, as FullTextSearchMatchType.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
	internal enum MatchType
	{
		Comment,
		Partial,
		Exact
	}
}

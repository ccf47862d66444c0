/*
 * Outcome of one filter entry: no say, hide or show.
 */
namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
	internal enum FilterEntryMatch
	{
		NotApplicable,
		Hide,
		Show
	}
}

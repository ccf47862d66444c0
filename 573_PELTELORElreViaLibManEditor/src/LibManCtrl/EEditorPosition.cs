/*
 * Lists editor positions apart from the same-named parent-namespace enum; Undefined, being first,
 * is zero and the default.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
	public enum EEditorPosition
	{
		Undefined,
		Parameters,
		Placeholders,
		Repository,
		DownloadMissingLibraries,
		Properties,
		Details,
		Delete,
		TryToReload,
		Export
	}
}

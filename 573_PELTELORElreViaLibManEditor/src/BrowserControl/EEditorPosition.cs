/*
 * Editor parts of the library browser; expert mode is the only named part.
 */
namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
	public enum EEditorPosition
	{
		Undefined,
		ExpertMode
	}
}

/*
 * A parameterless action that UpdateLibrarySelection runs to change the selection.
 */
namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
	public delegate void GenericLibrarySelectionModifyingAction();
}

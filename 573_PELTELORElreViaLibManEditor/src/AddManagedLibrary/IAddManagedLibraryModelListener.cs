/*
 * Single callback that lets the model enable or disable one editor part.
 */
namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
	interface IAddManagedLibraryModelListener
	{
		void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
	}
}

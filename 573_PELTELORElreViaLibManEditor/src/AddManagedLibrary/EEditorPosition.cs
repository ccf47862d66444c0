/*
 * Names editor parts that the listeners show, hide, enable or disable.
 */
namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
	public enum EEditorPosition
	{
		Undefined,
		Ok,
		LibrarySelectionFixedVersion,
		LibrarySelectionDefaultVersion,
		LibrarySelectionByPlaceholder,
		LibraryRepository,
		ShowDetails
	}
}

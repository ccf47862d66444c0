using System.Windows.Forms;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// The text box of the time input. Its edits reach the task through the editor's own undoable
	/// actions, so it adds nothing to the text box it is.
	/// </summary>
	public class TextBoxUndoRedoByEditor : TextBox
	{
	}
}

using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{
	/// <summary>
	/// A text box for a whole number (the stack size) whose undo and redo are the editor's: the
	/// view leaves them to the editor's undo manager, and only digits can be typed.
	/// </summary>
	internal class IntegerTextBoxUndoRedoByEditor : TextBox, ISuppressStandardControlHandling
	{
		public bool HandleStandardCommandByView(Guid gdStandardCommand)
		{
			return Guids.EDIT_UNDO == gdStandardCommand || Guids.EDIT_REDO == gdStandardCommand;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
				e.Handled = true;
			base.OnKeyPress(e);
		}
	}
}

/*
 * Text box whose text can't be changed from the keyboard: its KeyDown handler suppresses every key
 * except the arrows, Home, End, Page Up and Page Down, so the caret can still be moved.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
	public class ReadonlyTextBox : TextBox
	{
		public ReadonlyTextBox()
		{
			KeyDown += new KeyEventHandler( OnKeyDown );
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Pfeiltasten nicht unterdrücken
			if (Keys.Left != e.KeyCode &&
				Keys.Right != e.KeyCode &&
				Keys.Up != e.KeyCode &&
				Keys.Down != e.KeyCode &&
				Keys.Home != e.KeyCode &&
				Keys.Prior != e.KeyCode &&
				Keys.Next != e.KeyCode &&
				Keys.End != e.KeyCode)
			{
				e.SuppressKeyPress = true;
				e.Handled = true;
			}
		}
	}
}

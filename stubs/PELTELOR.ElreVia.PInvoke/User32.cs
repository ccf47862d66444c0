// The window messages that callers send to edit controls, and the calls they make, done on the WinForms
// controls themselves so they run under Mono. Called members only.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PInvoke
{
    /// <summary>Window messages.</summary>
    public enum Msgs
    {
        WM_CUT = 0x0300,
        WM_COPY = 0x0301,
        WM_PASTE = 0x0302,
        WM_CLEAR = 0x0303,
        WM_UNDO = 0x0304,
    }

    /// <summary>A point in screen coordinates, as the native window calls take it.</summary>
    public struct POINT
    {
        public int X;
        public int Y;
    }

    public static partial class User32
    {
        /// <summary>Yields the thread until a message may be waiting; Mono's message queue is not reachable, so it waits a moment.</summary>
        public static bool WaitMessage()
        {
            System.Threading.Thread.Sleep(10);
            return true;
        }

        /// <summary>The window of the control that has the keyboard focus, or zero.</summary>
        public static IntPtr GetFocus()
        {
            foreach (Form form in Application.OpenForms)
            {
                Control control = form.ActiveControl;
                while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null)
                    control = ((ContainerControl)control).ActiveControl;
                if (control != null && control.Focused)
                    return control.Handle;
            }
            return IntPtr.Zero;
        }

        /// <summary>Carries out an edit message on the text box (or combo box) the window belongs to.</summary>
        public static int SendMessage(IntPtr hWnd, int nMsg, int wParam, int lParam)
        {
            Control control = Control.FromChildHandle(hWnd);
            TextBoxBase textBox = control as TextBoxBase;
            ComboBox comboBox = control as ComboBox;
            switch ((Msgs)nMsg)
            {
                case Msgs.WM_CUT:
                    if (textBox != null) textBox.Cut();
                    else if (comboBox != null && comboBox.SelectionLength > 0) { Clipboard.SetText(comboBox.SelectedText); comboBox.SelectedText = string.Empty; }
                    break;
                case Msgs.WM_COPY:
                    if (textBox != null) textBox.Copy();
                    else if (comboBox != null && comboBox.SelectionLength > 0) Clipboard.SetText(comboBox.SelectedText);
                    break;
                case Msgs.WM_PASTE:
                    if (textBox != null) textBox.Paste();
                    else if (comboBox != null && Clipboard.ContainsText()) comboBox.SelectedText = Clipboard.GetText();
                    break;
                case Msgs.WM_CLEAR:
                    if (textBox != null) textBox.SelectedText = string.Empty;
                    else if (comboBox != null) comboBox.SelectedText = string.Empty;
                    break;
                case Msgs.WM_UNDO:
                    if (textBox != null && textBox.CanUndo) textBox.Undo();
                    break;
            }
            return 0;
        }
    }
}

using System.Windows.Forms;

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// Called by the WinForms controls that host a WPF view (017's safety editor, 005's Extras page)
    /// from ProcessCmdKey, declared by no part: a key-down message that the host's window receives
    /// while the focus is in a child window (the hosted view) is addressed to that child, so the
    /// view handles the key before the host's dialog keys do.
    /// </summary>
    public static class WpfWinFormsInteropHelper
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        public static void UpdateMessageIfNecessary(ref Message msg, Keys keys)
        {
            if ((msg.Msg != WM_KEYDOWN && msg.Msg != WM_SYSKEYDOWN) || keys == Keys.None)
            {
                return;
            }
            var host = Control.FromChildHandle(msg.HWnd) as ContainerControl;
            var focused = host;
            while (focused?.ActiveControl != null)
            {
                var active = focused.ActiveControl;
                if (!(active is ContainerControl inner))
                {
                    if (active.Focused && active.Handle != msg.HWnd)
                    {
                        msg.HWnd = active.Handle;
                    }
                    return;
                }
                focused = inner;
            }
        }
    }
}

// The user32 calls of the navigator control (part 594): the message beep, and the non-client hit test
// answered from the WinForms control's own scroll bar. Called members only.
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PInvoke
{
    public static partial class User32
    {
        private const int WM_NCHITTEST = 0x84;
        private const int HTNOWHERE = 0;
        private const int HTCLIENT = 1;
        private const int HTVSCROLL = 7;

        /// <summary>Plays the system beep.</summary>
        public static bool MessageBeep(uint uType)
        {
            SystemSounds.Beep.Play();
            return true;
        }

        /// <summary>
        /// WM_NCHITTEST: where the screen point (X in the low word, Y in the high word of lParam) lies on the control:
        /// on its vertical scroll bar, in its client area, or nowhere. Other messages go to the edit messages above.
        /// </summary>
        public static int SendMessage(IntPtr hWnd, int nMsg, uint wParam, uint lParam)
        {
            if (nMsg != WM_NCHITTEST)
                return SendMessage(hWnd, nMsg, unchecked((int)wParam), unchecked((int)lParam));
            Control control = Control.FromChildHandle(hWnd);
            if (control == null)
                return HTNOWHERE;
            Point point = control.PointToClient(new Point((short)(lParam & 0xFFFF), (short)(lParam >> 16)));
            if (point.Y < 0 || point.Y >= control.Height || point.X < 0 || point.X >= control.Width)
                return HTNOWHERE;
            ScrollableControl scrollable = control as ScrollableControl;
            if (scrollable != null && scrollable.VerticalScroll.Visible && point.X >= control.ClientSize.Width)
                return HTVSCROLL;
            return HTCLIENT;
        }
    }
}

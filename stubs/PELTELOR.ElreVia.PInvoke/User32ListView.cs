// The list-view header calls of the platform's user32 bindings that the static analysis metrics view (649)
// makes for its column tooltips (LVM_GETHEADER answers zero through the edit messages: Mono's list view
// draws its column header itself, with no window of its own), done on the WinForms controls so they run under Mono. Called members only.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PInvoke
{
    /// <summary>A rectangle in screen coordinates, as the native window calls give it.</summary>
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>What mouse events a window asks to be told of.</summary>
    public struct TRACKMOUSEEVENTS
    {
        public uint cbSize;
        public uint dwFlags;
        public IntPtr hWnd;
        public uint dwHoverTime;
    }

    /// <summary>A list-view hit test: the point in, the item and column out.</summary>
    public struct LVHITTESTINFO
    {
        public POINT pt;
        public uint flags;
        public int iItem;
        public int iSubItem;
    }

    public static partial class User32
    {
        private const int LVM_SUBITEMHITTEST = 0x1039;

        /// <summary>LVM_SUBITEMHITTEST: the item and column of the list view under the point (-1 where none).</summary>
        public static int SendMessage(IntPtr hWnd, int nMsg, uint wParam, ref LVHITTESTINFO info)
        {
            info.iItem = -1;
            info.iSubItem = -1;
            ListView listView = Control.FromHandle(hWnd) as ListView;
            if (nMsg != LVM_SUBITEMHITTEST || listView == null)
                return -1;
            ListViewHitTestInfo hit = listView.HitTest(new Point(info.pt.X, info.pt.Y));
            if (hit.Item == null)
                return -1;
            info.iItem = hit.Item.Index;
            info.iSubItem = hit.SubItem != null ? hit.Item.SubItems.IndexOf(hit.SubItem) : 0;
            return info.iItem;
        }

        /// <summary>The screen rectangle of the control the window belongs to; false for an unknown window.</summary>
        public static bool GetWindowRect(IntPtr hWnd, ref RECT rect)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
                return false;
            Rectangle bounds = control.RectangleToScreen(control.ClientRectangle);
            rect.left = bounds.Left;
            rect.top = bounds.Top;
            rect.right = bounds.Right;
            rect.bottom = bounds.Bottom;
            return true;
        }

        /// <summary>WinForms under Mono raises hover and leave by itself, so nothing needs to be asked for.</summary>
        public static bool TrackMouseEvent(ref TRACKMOUSEEVENTS tme)
        {
            return tme.hWnd != IntPtr.Zero;
        }
    }
}

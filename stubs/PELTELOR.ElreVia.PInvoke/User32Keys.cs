// The key-state and window-parent calls of the platform's user32 bindings that the property view's
// tree-table view (633) makes, answered from the WinForms controls so they run under Mono. Called members only.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PInvoke
{
    public static partial class User32
    {
        public const int VK_SHIFT = 0x10;
        public const int VK_CONTROL = 0x11;
        public const int VK_MENU = 0x12;

        /// <summary>The state of a modifier key: the high bit is set while it is down.</summary>
        public static ushort GetKeyState(int nVirtKey)
        {
            Keys modifier = nVirtKey == VK_SHIFT ? Keys.Shift : nVirtKey == VK_CONTROL ? Keys.Control : nVirtKey == VK_MENU ? Keys.Alt : Keys.None;
            return modifier != Keys.None && (Control.ModifierKeys & modifier) == modifier ? (ushort)0x8000 : (ushort)0;
        }

        /// <summary>The handle of the control's parent, or zero.</summary>
        public static IntPtr GetParent(IntPtr hWnd)
        {
            Control control = Control.FromHandle(hWnd);
            return control != null && control.Parent != null ? control.Parent.Handle : IntPtr.Zero;
        }
    }
}

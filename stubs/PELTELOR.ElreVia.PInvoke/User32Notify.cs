// The notification header of the platform's user32 bindings that the property view's tree-table view (633)
// reads from WM_NOTIFY messages of its list-view header. Called members only.
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.PInvoke
{
    /// <summary>The header that starts every WM_NOTIFY message: the sending window, its id and the code.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NMHDR
    {
        public IntPtr hwndFrom;
        public IntPtr idFrom;
        public int code;
    }
}

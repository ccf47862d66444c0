using System.Runtime.InteropServices;

namespace Lanrovel.Motion.Implementations.View.HelperClasses
{
    internal static class User32NativeMethods
    {
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        internal static extern nint SetClipboardViewer(nint hWndNewViewer);
    }
}

/*
 * Declares gdi32's GetDeviceCaps, which returns one capability value of a device context.
 */
namespace Lanrovel.Motion.Gui.Printing.Report
{
    using System;
    using System.Runtime.InteropServices;

    internal static class NativeMethods
    {
        [DllImport("gdi32.dll")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
    }
}

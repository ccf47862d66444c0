using System;
using System.Drawing;

namespace Lanrovel.GuiToolbox
{
    /// <summary>
    /// The factor by which the screen's resolution enlarges controls designed at 96 dpi; controls
    /// added after a form's own scaling has run are scaled by it (the global monitor view's panels).
    /// </summary>
    public static class AutoScale
    {
        public static SizeF AutoScaleFactor
        {
            get
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return new SizeF(graphics.DpiX / 96f, graphics.DpiY / 96f);
                }
            }
        }
    }
}

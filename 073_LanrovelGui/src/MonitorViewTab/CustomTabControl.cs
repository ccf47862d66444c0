/*
 * Tab control that can hide its tab strip: while TabsVisible is false outside the designer, it
 * answers the tab adjust-rectangle message itself, so pages fill the whole control and no tabs
 * show.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.Gui.MonitorViewTab
{
    internal class CustomTabControl : TabControl
    {
        private const int TCM_ADJUSTRECT = 0x1328;

        private bool tabsVisible;

        public CustomTabControl()
        {
        }

        [DefaultValue(false)]
        public bool TabsVisible
        {
            get => tabsVisible;
            set
            {
                if (tabsVisible == value)
                {
                    return;
                }

                tabsVisible = value;
                // Recreating the native handle makes the control lay out again, so the change
                // takes effect at once.
                RecreateHandle();
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == TCM_ADJUSTRECT && !tabsVisible && !DesignMode)
            {
                m.Result = (System.IntPtr)1;
                return;
            }

            base.WndProc(ref m);
        }
    }
}

/*
 * A panel where Shift plus the mouse wheel scrolls horizontally, and where focusing a child
 * control no longer scrolls it into view.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Gui.ParameterDialogs
{
	public class ScrollPanel : System.Windows.Forms.Panel
	{
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (VScroll && (ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                // Hiding the vertical bar makes the base handler scroll horizontally.
                VScroll = false;
                base.OnMouseWheel(e);
                VScroll = true;
            }
            else
            {
                base.OnMouseWheel(e);
            }
        }

        protected override Point ScrollToControl(Control activeControl)
        {
            return this.AutoScrollPosition;
        }
    }
}

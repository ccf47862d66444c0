/*
 * Panel that keeps its scroll position when a child control gets focus instead of scrolling it
 * into view.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{

    public class ScrollablePanel : Panel
    {
        /// <summary>
        /// Returning the current display location makes the base panel scroll nowhere.
        /// </summary>
        protected override Point ScrollToControl(Control aControl)
        {
            // Prevent the panel from automatically scrolling.
            return this.DisplayRectangle.Location;
        }
    }

}

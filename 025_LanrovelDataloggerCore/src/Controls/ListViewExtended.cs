using System.Windows.Forms;

namespace Lanrovel.Datalogger.Core.Controls
{
    /// <summary>
    /// List view that paints double buffered, so refilling it does not flicker.
    /// </summary>
    public class ListViewExtended : ListView
    {
        public ListViewExtended()
        {
            this.DoubleBuffered = true;
        }
    }
}

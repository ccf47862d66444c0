using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Suppresses Alt key messages in the visualization editor while the left mouse button is pressed and snaps or the grid are visible
    /// </summary>
    public class MessageFilter : IMessageFilter
    {
        /// <summary>
        /// Registers itself on construction for the application's UI thread. Each new instance adds
        /// another filter.
        /// </summary>
        public MessageFilter()
        {
            Application.AddMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            // Only filters while a visual editor is open and snaps or the grid are shown.
            if ((VisualCommandHelper.CurrentOpenVisualEditorWithinCompound != null) &&
                (Utilities.isSnapsVisible() || OptionHelper.GridVisible))
            {
                if (Control.MouseButtons == MouseButtons.Left)
                {
                    // WM_SYSKEYDOWN/WM_SYSKEYUP with VK_MENU (18), the Alt key. Returning true
                    // drops the message before any control sees it.
                    if (((m.Msg == 0x104) || (m.Msg == 0x105)) && (m.WParam.ToInt64() == 18L))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}

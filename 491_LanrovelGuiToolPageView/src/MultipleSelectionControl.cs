using System.Windows.Forms;

namespace Lanrovel.Gui.ToolPageView
{
    /// <summary>
    /// Information page for a multiple selection for which no tool pages are offered.
    /// </summary>
    public class MultipleSelectionControl : UserControl
    {
        public MultipleSelectionControl()
        {
            Controls.Add(new Label { Text = Resources.NoToolPagesForMultipleSelection, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
        }
    }
}

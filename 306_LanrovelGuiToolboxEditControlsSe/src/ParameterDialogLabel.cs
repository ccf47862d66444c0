using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.GuiToolbox
{
    /// <summary>
    /// The heading label of a parameter dialog page: its text and place come from the page's
    /// resources, and it is drawn in bold.
    /// </summary>
    public class ParameterDialogLabel : Label
    {
        public ParameterDialogLabel()
        {
            this.Font = new Font(this.Font, FontStyle.Bold);
        }
    }
}

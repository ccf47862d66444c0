using System.Windows.Forms;

namespace Lanrovel.Engineering.Trend.Controls
{
    /// <summary>
    /// The trend toolbar's renderer: the system look without the border line under the strip.
    /// </summary>
    public class JalreRiotripSystemRenderer : ToolStripSystemRenderer
    {
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }
}

using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    /// <summary>
    /// Node for a referenced visualization that is not available.
    /// </summary>
    internal class FrameSelVisuNodeNotAvailable : FrameSelVisuNodeBase
    {
        internal FrameSelVisuNodeNotAvailable(string name, string nameSpace, AbstractTreeTableModel model)
            : base(name, nameSpace, model)
        {
        }

        /// <summary>
        /// The ordinary small visu icon is used; the red text is what marks the row as unavailable.
        /// </summary>
        internal override Image Image => Icons.VisuIconSmallAsImage;

        protected override Color TextColor => Color.Red;
    }
}

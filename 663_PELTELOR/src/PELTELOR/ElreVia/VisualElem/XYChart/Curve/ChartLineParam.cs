/*
 * A user control that groups line type, style, width, color and point-type selectors, exposed
 * publicly.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Curve
{
    public partial class ChartLineParam : UserControl
    {
        public ChartLineParam()
        {
            InitializeComponent();
        }
    }
}

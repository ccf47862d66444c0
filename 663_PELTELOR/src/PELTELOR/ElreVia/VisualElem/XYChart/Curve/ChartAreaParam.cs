/*
 * A user control that groups line, point, fill and color selectors, all exposed publicly.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Curve
{
    public partial class ChartAreaParam : UserControl
    {
        public ChartAreaParam()
        {
            InitializeComponent();
        }
    }
}

/*
 * A user control offering a bar type choice and main, alternate and border color pickers.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Curve
{
    public partial class ChartBarParam : UserControl
    {
        public ChartBarParam()
        {
            InitializeComponent();
        }
    }
}

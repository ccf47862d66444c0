/*
 * User control containing a panel, label and button, all built by InitializeComponent.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Background
{
    public partial class UpdateVariable : UserControl
    {
        public UpdateVariable()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// control for the snap settings (content of an Option page)
    /// </summary>
    public partial class SnapControl : UserControl
    {
        /// <summary>
        /// .Net-Ctor
        /// </summary>
        public SnapControl()
        {
            // Loads localized texts and tooltips; every snap distance field is limited to
            // 0..10000.
            InitializeComponent();
        }

    }
}

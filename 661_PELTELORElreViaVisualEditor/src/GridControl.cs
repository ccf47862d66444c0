using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// control for the grid settings (content of an Option page)
    /// </summary>
    public partial class GridControl : UserControl
    {
        /// <summary>
        /// .Net-Ctor
        /// </summary>
        public GridControl()
        {
            // Loads localized texts and layout; the grid size field is limited to 0..10000.
            InitializeComponent();
        }
        
    }
}

/*
 * Connects the designer-created cue text box, delete button, panel and tree view to
 * FilterControlBase, which swaps between the navigator and the find results. The base's default
 * AttachToFilterControl listens to this text box directly.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    public partial class FilterByVisuControl : FilterControlBase
    {
        public FilterByVisuControl()
        {
            InitializeComponent();
        }

        #region FilterControlBase-Members
        public override Control FilterControl
        {
            get { return _filter; }
        }

        protected override Panel ContentPanel
        {
            get { return _availablePanel; }
        }

        protected override TreeTableView FindView
        {
            get { return _ttvFindResult; }
        }

        protected override Control DeleteFilter
        {
            get { return _deleteFilter; }
        }

        protected override FindVisuFlags FindFlags
        {
            // Makes the find model match the search text against visualization names.
            get { return FindVisuFlags.ByVisuName; }
        }
        #endregion

    }
}

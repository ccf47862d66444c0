/*
 * Table model for the wizard's action table, with three columns: a checkbox, the action label and
 * the variable name. Nodes rebuilds the row array from the root nodes each time it is read. The
 * two Raise methods forward a row change to the view and notify wizard listeners such as the
 * controller. The nested renderer draws labels grey in rows whose checkbox is cleared.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmBanner
{
    public sealed class AlarmBannerWizardTreeTableModel : AbstractTreeTableModel
    {
        internal AlarmBannerWizardTreeTableModel()
        {
            // The last argument is true for the checkbox and variable columns and false for the
            // action column. Column 0 must hold the checkbox value, since the renderer below reads
            // it as a bool.
            this.UnderlyingModel.AddColumn(
                " ",
                HorizontalAlignment.Center,
                CheckBoxTreeTableViewRenderer.CheckBox,
                CheckBoxTreeTableViewEditor.CheckBox,
                true);
            this.UnderlyingModel.AddColumn(
                Strings.AlarmTableWizardActionColumn_Title,
                HorizontalAlignment.Left,
                new MinimumWidthLabelTreeTableViewRenderer(170),
                TextBoxTreeTableViewEditor.TextBox,
                false);
            this.UnderlyingModel.AddColumn(
                Strings.AlarmTableWizardVariableColumn_Title,
                HorizontalAlignment.Left,
                new MinimumWidthLabelTreeTableViewRenderer(170),
                TextBoxTreeTableViewEditor.TextBox,
                true);
        }

        internal void AddNode(AlarmBannerWizardTreeTableNode node)
        {
            this.UnderlyingModel.AddRootNode(node);
        }

        /// <summary>
        /// Returns a new array on each read. Every root node is cast, so only nodes added through
        /// AddNode may be roots.
        /// </summary>
        internal AlarmBannerWizardTreeTableNode[] Nodes
        {
            get
            {
                int iCountOfRootNodes = 
                    base.UnderlyingModel.Sentinel.ChildCount;
                AlarmBannerWizardTreeTableNode[] result = 
                    new AlarmBannerWizardTreeTableNode[iCountOfRootNodes];
                for (int i = 0; i < iCountOfRootNodes; i++)
                {
                    result[i] = 
                        (AlarmBannerWizardTreeTableNode) 
                        (base.UnderlyingModel.Sentinel.GetChild(i));
                }

                return result;
            }
        }

        /// <summary>
        /// Reports the change with the sentinel as parent and the row's index among the root nodes.
        /// </summary>
        internal void RaiseChanged(AlarmBannerWizardTreeTableNode node)
        {
            base.RaiseChanged(
                new TreeTableModelEventArgs(
                    base.Sentinel,
                    base.Sentinel.GetIndex((ITreeTableNode) node),
                    (ITreeTableNode) node));
        }

        internal delegate void AlarmBannerWizardEventHandler();
        internal event AlarmBannerWizardEventHandler AlarmBannerWizardChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        internal void RaiseAlarmBannerWizardChanged()
        {
            if (null != this.AlarmBannerWizardChanged)
            {
                this.AlarmBannerWizardChanged();
            }
        }
        
        private sealed class MinimumWidthLabelTreeTableViewRenderer : 
            LabelTreeTableViewRenderer
        {
            private int _iMinWidth;

            internal MinimumWidthLabelTreeTableViewRenderer(int iMinWidth) :
                base(false)
            {
                _iMinWidth = iMinWidth;
            }

            /// <summary>
            /// Never narrower than the minimum: with a minimum of 170, a preferred width of 120
            /// gives 170 and 200 gives 200.
            /// </summary>
            public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
            {
                int iPreferredWidth = 
                    base.GetPreferredWidth(node, nColumnIndex, g);
                if (_iMinWidth < iPreferredWidth) 
                { 
                    return iPreferredWidth; 
                }
                else
                { 
                    return _iMinWidth; 
                }
            }

            protected override System.Drawing.Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
            {
                // Cell 0 is cast to bool, so it must not be null; unchecked rows get a grey brush.
                if (!(bool)node.CellValues[0])
                {
                    return new System.Drawing.SolidBrush(System.Drawing.Color.DarkGray);
                }
                else
                {
                    return base.GetForeColorBrush(node, nColumnIndex);
                }
            }
        }
    }
}

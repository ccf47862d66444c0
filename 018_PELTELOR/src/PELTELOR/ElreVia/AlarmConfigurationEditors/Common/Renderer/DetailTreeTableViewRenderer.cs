using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer
{
    /// <summary>
    /// Renderer for Details column. It renders each entry as defined by <see cref="IDetailAdapter"/> provided there.
    /// </summary>
    internal sealed class DetailTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
    {
        /// <summary>
        /// Message used if no details are available.
        /// </summary>
        private string _stMessageForEmptyRow;

        /// <summary>
        /// Construct the renderer, using a given minimum width for the column it is rendering.
        /// </summary>
        /// <param name="iMinWidth">minimum width. See specification of <see cref="ProblemIndicatingTreeTableViewRenderer.ProblemIndicatingTreeTableViewRenderer"/>)</param>
        /// <param name="bDisabled">If true the rendered TreeTableView is disabled (see <paramref name="bDisabled"/> in <see cref="TreeTableView"/>)</param>
        /// <param name="stMessageForEmptyRow"></param>
        internal DetailTreeTableViewRenderer(int iMinWidth, bool bDisabled, string stMessageForEmptyRow)
            :
            base(iMinWidth, bDisabled)
        {
            this._stMessageForEmptyRow = stMessageForEmptyRow;
        }


        /// <summary>
        /// Check one cell of the details column for problems.
        /// Every Details column can provide a problem indicator if <see cref="IDetailAdapter.Incomplete"/> is set.
        /// And every column can provide a problem indicator if they contain no adapter.
        /// </summary>
        /// <param name="node">Node to check for problems</param>
        /// <param name="nColumnIndex">Column to check for problems</param>
        /// <returns>true to indicate a problem</returns>
        protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
        {
            // A cell without an adapter is always reported as a problem.
            IDetailAdapter detailAdapter = node.CellValues[nColumnIndex] as IDetailAdapter;
            if (detailAdapter == null)
            {
                return true;
            }

            return detailAdapter.Incomplete;
        }
        /// <summary>
        /// Draw the cell 
        /// </summary>
        /// <param name="node">The node to draw</param>
        /// <param name="nColumnIndex">index of the column</param>
        /// <param name="g">Graphics object</param>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node != null && g != null)
            {
                TreeTableView treeTableView = node.View;
                if (treeTableView != null)
                {
                    IDetailAdapter detailAdapter = node.CellValues[nColumnIndex] as IDetailAdapter;

                    Brush brush = null;
                    string stText = null;
                    Rectangle rectBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TotalCell);

                    // no adapter -> special case!
                    if (detailAdapter == null)
                    {
                        // should've been pointed out by ExistsProblem already.

                        IObservationType observation = node.CellValues[1] as IObservationType;
                        if (observation == null)
                        {
                            brush = new SolidBrush(Color.DarkGray);
                            stText = GetTruncatedText(_stMessageForEmptyRow, rectBounds.Width, treeTableView.Font);
                            g.DrawString(stText, treeTableView.Font, brush, rectBounds.Left, rectBounds.Top);
                            return;
                        }
                        
                        //The adapter is null. This is a valid case when a variable is not available
                        // and it can't be distinguished beetween variable not available and null
                    }
                    else
                    {
                        brush = this.GetForeColorBrush(node, nColumnIndex);
                        stText = GetTruncatedText(treeTableView, node, nColumnIndex, rectBounds.Width);

                        g.DrawString(stText, treeTableView.Font, brush, rectBounds.Left, rectBounds.Top);

                        DrawCellProblemIndicating(node, nColumnIndex, g);
                    }
                }
            }
        }

        /// <summary>
        /// Convert a value of the cell of a details column into drawable string.
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>Contains a drawable details string</returns>
        protected override string ConvertToString(object value)
        {
            IDetailAdapter detailAdapter = value as IDetailAdapter;
            if (detailAdapter == null)
            {
                return base.ConvertToString(value);
            }
            try
            {
                // An incomplete configuration is shown as an empty string rather than propagating
                // the exception.
                return detailAdapter.Details;
            }
            catch (IncompleteConfigurationException)
            {
                return "";
            }
        }
    }
}

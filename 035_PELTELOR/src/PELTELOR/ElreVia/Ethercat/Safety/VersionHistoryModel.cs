/*
 * Defines the four columns of the version history table and adds one root node per entry. The
 * nodes are flat VersionNode rows with no children.
 */
namespace PELTELOR.ElreVia.Ethercat.Safety
{
    using PELTELOR.ElreVia.Controls.Controls;
    using System.Windows.Forms;

    /// <summary>
    /// Model for version history content
    /// </summary>
    internal class VersionHistoryModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Used only to suspend and resume view updates around each node insertion.
        /// </summary>
        private TreeTableView _view;

        /// <summary>
        /// Create a model with the device and setting columns
        /// </summary>
        /// <param name="view"></param>
        public VersionHistoryModel(TreeTableView view)
        {
            _view = view;
            //Columns
            UnderlyingModel.AddColumn(SafetyStrings.ColumnUser, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // The order of these AddColumn calls fixes the indices that VersionNode.GetValue uses:
            // 0 is the user, 1 the timestamp, 2 the version number and 3 the CRC formatted as hex.
            UnderlyingModel.AddColumn(SafetyStrings.ColumnTimeStamp, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(SafetyStrings.ColumnVersionNumber, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(SafetyStrings.ColumnProjectCRC, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Add/Create a single root node
        /// </summary>
        /// <param name="item"></param>
        public void AddRootNode(VersionHistoryData item)
        {
            VersionNode node = null;
            try
            {
                // Each call gets its own update bracket, so adding n entries runs n
                // BeginUpdate/EndUpdate cycles. The finally block still calls EndUpdate if
                // creating or adding the node throws.
                _view.BeginUpdate();
                node = new VersionNode(item);
                UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                _view.EndUpdate();
            }
        }
    }
}

/*
 * Shows connections as a flat, read-only table. AddConnection wraps each connection in a leaf node
 * and appends it as a root row. The node answers each cell from its connection: column 0 is the
 * name, which can carry a 1-based row number, and columns 1 to 3 are the RPI, the O->T size and
 * the T->O size. RaiseChanged finds a node's row index and raises a change for that row, so the
 * view redraws it after its connection has been edited.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// Tree model with one row per EtherNet/IP connection: its name (numbered on request), RPI and the
    /// O->T and T->O sizes (written from its callers, as the DeviceNet model of this part).
    /// </summary>
    public class EthernetIPConnectionSelectModel : AbstractTreeTableModel
    {
        private readonly bool _bShowConnectionNumber;

        public EthernetIPConnectionSelectModel(TreeTableView view, bool bShowConnectionNumber, bool bShowSizes)
        {
            View = view;
            _bShowConnectionNumber = bShowConnectionNumber;
            // The name column is always present. The three size columns are added only when
            // bShowSizes is true, so column indexes 1 to 3 exist only then.
            UnderlyingModel.AddColumn(Strings.TreeTableMessageTypeColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            if (bShowSizes)
            {
                UnderlyingModel.AddColumn("RPI (ms)", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
                UnderlyingModel.AddColumn("O -> T", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
                UnderlyingModel.AddColumn("T -> O", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
        }

        public TreeTableView View { get; }

        public EthernetIPConnectionSelectNode AddConnection(EthernetIpConnection connection)
        {
            var node = new EthernetIPConnectionSelectNode(connection, this);
            UnderlyingModel.AddRootNode(node);
            return node;
        }

        /// <summary>
        /// The row index comes from the sentinel's position of the node, so the node must already
        /// have been added through AddConnection.
        /// </summary>
        public void RaiseChanged(ITreeTableNode node)
        {
            RaiseChanged(new TreeTableModelEventArgs(null, UnderlyingModel.Sentinel.GetIndex(node), node));
        }

        internal bool ShowConnectionNumber => _bShowConnectionNumber;
    }

    public class EthernetIPConnectionSelectNode : ITreeTableNode
    {
        private readonly EthernetIPConnectionSelectModel _model;

        public EthernetIPConnectionSelectNode(EthernetIpConnection connection, EthernetIPConnectionSelectModel model)
        {
            ItemData = connection;
            _model = model;
        }

        public EthernetIpConnection ItemData { get; set; }

        /// <summary>
        /// Each node is a leaf with no parent, and every cell is read-only. SetValue and
        /// SwapChildren do nothing.
        /// </summary>
        public int ChildCount => 0;
        public bool HasChildren => false;
        public ITreeTableNode Parent => null;
        public ITreeTableNode GetChild(int nIndex) => null;
        public int GetIndex(ITreeTableNode node) => -1;
        public bool IsEditable(int nColumnIndex) => false;
        public void SetValue(int nColumnIndex, object value) { }
        public void SwapChildren(int nIndex1, int nIndex2) { }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    string stName = ItemData.ConnectionName;
                    // The number is the row's position plus one, not ConnectionNumber. For
                    // example, the third added row named "Exclusive Owner" shows "3. Exclusive
                    // Owner".
                    return _model.ShowConnectionNumber ? (_model.Sentinel.GetIndex(this) + 1) + ". " + stName : stName;
                case 1:
                    return ItemData.Rpi.ToString();
                case 2:
                    return ItemData.OtSize.ToString();
                case 3:
                    return ItemData.ToSize.ToString();
            }
            // A column index outside 0 to 3 gives an empty cell instead of an error.
            return string.Empty;
        }
    }
}

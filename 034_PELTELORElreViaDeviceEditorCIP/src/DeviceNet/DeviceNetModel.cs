/*
 * Builds a read-only tree table for choosing DeviceNet connections. Each root row is one
 * DeviceNetConnection, and its children are the connection's enabled input and output entries or a
 * synthetic output bit. The model defines three columns and adds the root rows. Each node computes
 * its cell text on demand from its connection or entry and from its position among its parent's
 * children.
 */
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    public class DeviceNetConnectionSelectModel : AbstractTreeTableModel
    {
        /// <summary>
        /// When true, each root row is prefixed with its 1-based position, for example "2. ".
        /// </summary>
        public bool ShowConnectionNumber { get; set; }

        public DeviceNetConnectionSelectModel(TreeTableView view)
        {
            this.View = view;
            // Columns 0 to 2 match the node's COLUMN_MESSAGETYPE, COLUMN_SIZE and COLUMN_DATA
            // indexes.
            this.UnderlyingModel.AddColumn(Strings.TreeTableMessageTypeColumn, HorizontalAlignment.Left, DeviceNetConnectionRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.TreeTableSizeColumn, HorizontalAlignment.Left, DeviceNetConnectionRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            this.UnderlyingModel.AddColumn(Strings.TreeTableDataColumn, HorizontalAlignment.Left, DeviceNetConnectionRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
        }

        public DeviceNetConnectionSelectNode AddConnection(DeviceNetConnection item)
        {
            DeviceNetConnectionSelectNode root = null;

            try
            {
                // EndUpdate runs in the finally block, so the view leaves update mode even if
                // building the node throws.
                this.View.BeginUpdate();
                root = new DeviceNetConnectionSelectNode(item, this);
                this.UnderlyingModel.AddRootNode(root);
            }
            finally
            {
                this.View.EndUpdate();
            }
            return root;
        }

        public TreeTableView View { get; }
    }

    /// <summary>
    /// A root node has no parent and wraps a DeviceNetConnection; a child node has a parent and
    /// wraps a DeviceNetIOEntry. Every accessor picks its field by checking whether _parent is
    /// null.
    /// </summary>
    public class DeviceNetConnectionSelectNode : ITreeTableNode
    {
        const int COLUMN_MESSAGETYPE = 0;
        const int COLUMN_SIZE = 1;
        const int COLUMN_DATA = 2;
        DeviceNetConnectionSelectModel _model;
        DeviceNetConnection _node;
        DeviceNetIOEntry _IOEntry;
        DeviceNetConnectionSelectNode _parent;
        ArrayList _children;

        /// <summary>
        /// The setter casts to the type that matches the node kind, so passing a value of the other
        /// kind throws InvalidCastException.
        /// </summary>
        public object ItemData
        {
            get
            {
                if (_parent == null)
                    return _node;
                else
                    return _IOEntry;
            }
            set
            {
                if (_parent == null)
                    _node = (DeviceNetConnection)value;
                else
                    _IOEntry = (DeviceNetIOEntry)value;
            }
        }

        /// <summary>
        /// Children are added in a fixed order: the input first, if present and enabled, then the
        /// output. When there is no enabled output and a STROBED connection uses its output bit, an
        /// entry named "Output Bit" with Size 0 takes the output's place.
        /// </summary>
        public DeviceNetConnectionSelectNode(DeviceNetConnection item, DeviceNetConnectionSelectModel model)
        {
            _node = item;
            _model = model;
            _children = new ArrayList(2);       // 2 = input and output!
            if (item.InputObject != null && item.InputEnabled == true)
                _children.Add(new DeviceNetConnectionSelectNode(item.InputObject, this, _model));
            if (item.OutputObject != null && item.OutputEnabled == true)
                _children.Add(new DeviceNetConnectionSelectNode(item.OutputObject, this, _model));
            else
            {
                if (item.Type == DeviceNetConnection.ConnectionTypes.STROBED && item.UseOutputBit == true)
                {
                    DeviceNetIOEntry strobedBit = new DeviceNetIOEntry();
                    strobedBit.Name = "Output Bit";
                    _children.Add(new DeviceNetConnectionSelectNode(strobedBit, this, _model));
                }
            }
        }

        /// <summary>
        /// Child nodes get no children list, so they report zero children and never expand.
        /// </summary>
        public DeviceNetConnectionSelectNode(DeviceNetIOEntry item, DeviceNetConnectionSelectNode parent, DeviceNetConnectionSelectModel model)
        {
            _IOEntry = item;
            _parent = parent;
            _model = model;
        }

        #region ITreeTableNode Members
        public int ChildCount
        {
            get
            {
                if (_children != null)
                    return _children.Count;
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            if (_children != null)
            {
                // An index past the end gives null instead of throwing.
                if (nIndex < _children.Count)
                {
                    return (ITreeTableNode)_children[nIndex];
                }
            }
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            if (_children != null)
                return _children.IndexOf(node);
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_MESSAGETYPE:
                    {
                        // Root text is the optional position, the connection label and its RPI,
                        // for example "2. Polled (RPI: 75ms)".
                        if (_parent == null && _node != null)
                        {
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();

                            if (_model.ShowConnectionNumber == true)
                            {
                                // The position is the root's index under the model's sentinel,
                                // plus one.
                                int Index = _model.Sentinel.GetIndex(this) + 1;
                                sb.Append(Index.ToString());
                                sb.Append(". ");
                            }
                            sb.Append(_node.ToString());
                            sb.Append(" (RPI: " + _node.uiRPI.ToString() + "ms)");
                            return sb.ToString();
                        }
                        else if (_parent != null && _IOEntry != null)
                        {
                            // Labels follow the child order set by the constructor. Index 0 is
                            // labelled input when the connection has input enabled, and otherwise
                            // output, since the output or output bit then comes first; index 1 is
                            // always labelled output.
                            int Index = _parent.GetIndex(this);

                            if (Index == 0)
                            {
                                if (((DeviceNetConnection)_parent.ItemData).InputEnabled == true)
                                    return Strings.Input;
                                else
                                    return Strings.Output;
                            }
                            else if (Index == 1)
                                return Strings.Output;
                            else
                                return "";
                        }
                        else
                            return "";
                    }
                case COLUMN_SIZE:
                    {
                        // Root rows leave the Size and Data columns empty.
                        if (_parent == null)
                            return "";

                        // The output bit row is the last child and exists only when no output
                        // entry is enabled.
                        if (_parent.GetIndex(this) == _parent.ChildCount - 1 && _parent._node.Type == DeviceNetConnection.ConnectionTypes.STROBED && _parent._node.UseOutputBit == true
                            && !(_parent._node.OutputObject != null && _parent._node.OutputEnabled == true))
                            return "1 Bit";

                        // Example: an entry with Size 8 shows "8 Bytes".
                        return _IOEntry.Size.ToString() + " Bytes";
                    }
                case COLUMN_DATA:
                    {
                        if (_parent == null)
                            return "";
                        // Shows the entry name, which for the synthetic bit is "Output Bit".
                        return _IOEntry.Name.ToString();
                    }
            }
            // Any column index other than the three above throws.
            throw new System.ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            get
            {
                if (_children != null)
                    return (_children.Count > 0);
                return false;
            }
        }

        /// <summary>
        /// The tree is read-only: no cell is editable, and SetValue and SwapChildren do nothing.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion

    }
}

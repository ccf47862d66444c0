/*
 * Tree table model holding a single RecordNode for one trace manager packet, with one editable
 * "Name" column. The constructor registers the column with a RecordNodeTreeTableViewEditor, and
 * then Refill replaces the root with a new RecordNode. The RecordNode property reads that root
 * back as the sentinel's first child. Variable nodes are added and removed through their
 * RecordNode, which raises this model's events, and packet name checks are passed on to the config
 * dialog listener.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualElem.Trace.TableModel
{
    /// <summary>
    /// Implementation of ITreeTableModel for a set of Records.
    /// </summary>
    public sealed class RecordSetTreeTableModel : AbstractTreeTableModel
    {
        #region Fields
        ETraceMgrPacketConsumer _eConsumer;
        ITraceConfigDialogModelListener3 _modelListener;
        #endregion Fields

        #region constructors
        /// <summary>
        /// Internal constructor.
        /// </summary>
        internal RecordSetTreeTableModel(ITraceMgrPacket traceMgrPacket, ETraceMgrPacketConsumer eConsumer, ITraceConfigDialogModelListener3 modelListener)
        {
            _eConsumer = eConsumer;
            _modelListener = modelListener;

            // The column must exist before Refill adds the root node whose values it shows.
            UnderlyingModel.AddColumn("Name", System.Windows.Forms.HorizontalAlignment.Left, TraceTreeTableViewRenderer.Renderer, new RecordNodeTreeTableViewEditor(), true);
            Refill(traceMgrPacket);
        }
        #endregion constructors

        #region Properties
        /// <summary>
        /// Null when there is no root node or the first root is not a RecordNode.
        /// </summary>
        internal RecordNode RecordNode
        {
            get
            {
                RecordNode nodeRecord = null;
                if (0 < UnderlyingModel.Sentinel.ChildCount)
                {
                    nodeRecord = UnderlyingModel.Sentinel.GetChild(0) as RecordNode;
                }
                return nodeRecord;
            }
        }
        #endregion Properties

        #region Helpers
        void Refill(ITraceMgrPacket traceMgrPacket)
        {
            // Clearing first keeps exactly one root node.
            Clear();
            RecordNode nodeRecord = new RecordNode(this, traceMgrPacket, _eConsumer);
            UnderlyingModel.AddRootNode(nodeRecord);
        }

        void Clear()
        {
            UnderlyingModel.ClearRootNodes();
        }
        #endregion Helpers

        #region Child management
        /// <summary>
        /// A negative index appends; the index actually used is returned.
        /// </summary>
        internal int AddVariableNode(RecordNode parentNode, VariableNode variableNode,
                                        int iIndex)
        {
            iIndex = parentNode.InsertChild(variableNode, iIndex);
            return iIndex;
        }

        internal void RemoveNode(ITraceNode traceNode)
        {
            // Nodes whose parent is not a RecordNode are ignored.
            RecordNode parentNode = traceNode.Parent as RecordNode;

            if (null != parentNode)
            {
                parentNode.RemoveChild(traceNode);
            }
        }
        #endregion Child management

        #region Operations
        internal bool CheckIfValidPacketName(string stNewName)
        {
            // RecordNode.SetValue calls this only for trace consumers, before the name pattern is
            // checked.
            return _modelListener.IsValidTracePacketName(stNewName);
        }
        #endregion Operations
    }
}

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem.Trace.TableModel
{
    /// <summary>
    /// Node of the tree table in the trace configuration dialog.
    /// </summary>
    public interface ITraceNode : ITreeTableNode
    {
        /// <summary>
        /// Returns \c true if this node represents the record, otherwise \c false.
        /// </summary>
        bool IsRecord();
    }
}

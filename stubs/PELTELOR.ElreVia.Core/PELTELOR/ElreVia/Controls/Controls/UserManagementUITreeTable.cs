// Stand-in for the IDE platform's tree-table control library (the platform host is not rebuilt), the
// parts the user management dialogs (660) use: a model that is itself the DefaultTreeTableModel, the
// parent of a view node, column headers of a view, ending an edit. Called members only.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A model class may derive from the default model and be handed to a view itself.</summary>
    public partial class DefaultTreeTableModel : ITreeTableModel
    {
        /// <summary>A default model that raises its own events (its owner only carries them).</summary>
        public DefaultTreeTableModel() { _owner = new EventOwner(); }

        private sealed class EventOwner : AbstractTreeTableModel
        {
        }

        /// <summary>Tells the views that nodes were inserted, removed or rebuilt.</summary>
        public void RaiseStructureChanged(TreeTableModelEventArgs e) { _owner.RaiseStructureChanged(e); }

        /// <summary>Tells the views that the values of a node changed.</summary>
        public void RaiseChanged(TreeTableModelEventArgs e) { _owner.RaiseChanged(e); }

        public int GetRootCount() { return Sentinel.ChildCount; }

        public ITreeTableNode GetRoot(int nIndex) { return Sentinel.GetChild(nIndex); }

        ITreeTableNode ITreeTableModel.Sentinel { get { return Sentinel; } }

        string ITreeTableModel.GetColumnName(int nColumnIndex) { return GetColumnName(nColumnIndex); }

        ITreeTableViewRenderer ITreeTableModel.GetRenderer(int nColumnIndex) { return GetRenderer(nColumnIndex); }

        event TreeTableModelEventHandler ITreeTableModel.StructureChanged
        {
            add { _owner.StructureChanged += value; }
            remove { _owner.StructureChanged -= value; }
        }

        event TreeTableModelEventHandler ITreeTableModel.NodesChanged
        {
            add { _owner.NodesChanged += value; }
            remove { _owner.NodesChanged -= value; }
        }
    }

    public static class TreeTableModels
    {
        extension(ITreeTableModel model)
        {
            /// <summary>Tells the views that the values of a node changed.</summary>
            public void RaiseChanged(TreeTableModelEventArgs e)
            {
                if (model is AbstractTreeTableModel abstractModel)
                    abstractModel.RaiseChanged(e);
                else
                    ((DefaultTreeTableModel)model).RaiseChanged(e);
            }
        }
    }

    public partial class TreeTableViewNode
    {
        /// <summary>The view node of the model node's parent; null for a root node.</summary>
        public TreeTableViewNode Parent
        {
            get { return ModelNode.Parent == null ? null : _view.GetViewNode(ModelNode.Parent); }
        }
    }

    public partial class TreeTableView
    {
        private readonly List<ColumnHeader> _columnHeaders = new List<ColumnHeader>();

        /// <summary>The column headers, one per column of the model (sized to their contents until a width is set);
        /// without a model, the columns added by hand.</summary>
        public TreeTableViewColumnHeaderCollection Columns
        {
            get
            {
                if (Model != null)
                {
                    int nCount = Model.ColumnCount;
                    while (_columnHeaders.Count < nCount)
                        _columnHeaders.Add(new ColumnHeader { Text = Model.GetColumnName(_columnHeaders.Count), Width = -1 });
                    if (_columnHeaders.Count > nCount)
                        _columnHeaders.RemoveRange(nCount, _columnHeaders.Count - nCount);
                }
                return new TreeTableViewColumnHeaderCollection(_columnHeaders);
            }
        }
    }

    /// <summary>The column headers of a view; a view without a model takes columns added here.</summary>
    public class TreeTableViewColumnHeaderCollection : System.Collections.ObjectModel.Collection<ColumnHeader>
    {
        internal TreeTableViewColumnHeaderCollection(List<ColumnHeader> headers) : base(headers)
        {
        }

        /// <summary>Adds a column at the end (a width of -1 sizes it to its contents) and answers its header.</summary>
        public ColumnHeader Add(string stText, int nWidth, HorizontalAlignment alignment)
        {
            ColumnHeader header = new ColumnHeader { Text = stText, Width = nWidth, TextAlign = alignment };
            Add(header);
            return header;
        }
    }
}

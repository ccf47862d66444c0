/*
 * Single-column tree model for diagnosis messages that wraps each node creation in
 * BeginUpdate/EndUpdate on the bound view. Root nodes are registered through the underlying model.
 * Child nodes attach themselves to their parent in the DiagnosisNode constructor, and the model
 * then raises an insert event for them. Exceptions are traced rather than rethrown.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat
{
    class DiagnosisModel : AbstractTreeTableModel
    {
        private readonly TreeTableView _view;
        public DiagnosisModel(TreeTableView view)
        {
            this._view = view;
            // The one column has an empty header and shows the node text, which matches
            // DiagnosisNode.GetValue accepting only column 0.
            UnderlyingModel.AddColumn(string.Empty, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, false);
        }
        public DiagnosisNode AdRootNode(string stText)
        {
            DiagnosisNode ret = null;
            try
            {
                _view.BeginUpdate();
                ret = new DiagnosisNode(stText, this, null);
                UnderlyingModel.AddRootNode(ret);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.Message);
            }
            finally 
            {
                // EndUpdate runs in finally so the view always leaves update mode, even when
                // creating or registering the node throws.
                _view.EndUpdate();
            }
            return ret;
        }

        public DiagnosisNode AddChildNode(string stText, DiagnosisNode parent)
        {
            DiagnosisNode ret = null;
            try
            {
                _view.BeginUpdate();
                ret = new DiagnosisNode(stText, this, parent);
                // The constructor has already put the child in its parent's list, so GetIndex
                // finds its position for the event. With a null parent this line throws; the
                // exception is traced and the already created node is still returned.
                this.RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(ret), ret));
                // Every insertion expands the whole tree, so new messages are visible at once.
                _view.ExpandAll();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.Message);
            }
            finally
            {
                _view.EndUpdate();
            }
            return ret;
        }

        public void Clear()
        {
            UnderlyingModel.ClearRootNodes();
        }

        public TreeTableView View
        {
            get { return _view; }
        }
    }
}

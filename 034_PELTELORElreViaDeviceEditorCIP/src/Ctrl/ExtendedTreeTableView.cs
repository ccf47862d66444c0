using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;


namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class ExtendedTreeTableView : TreeTableView
    {
        #region constructor
        public ExtendedTreeTableView()
        {
        }
        #endregion

        /// <summary>
        /// Handles all key processing for the Treetable view
        /// </summary>
        /// <param name="msg">The msg. type Message&amp; </param>
        /// <param name="keyData">The keys. type Keys </param>
        /// <returns>Returns True in case of handled message, otherwise False</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handling right event
            if (keyData == Keys.Right)
            {
                // Whether the node can expand is judged by the first selected node only.
                if (this.Model != null && this.SelectedNodes.Count > 0)
                {
                    // Right event handling when having node(s) selected and this items are expandable, meaning having children
                    if (this.GetModelNode(this.SelectedNodes[0]).HasChildren)
                    {
                        // With several nodes selected the key is still consumed, but nothing
                        // expands.
                        if (this.SelectedNodes.Count == 1)
                        {
                            if (!this.SelectedNodes[0].Expanded)
                            {
                                // Expand single node
                                this.SelectedNodes[0].Expand();
                            }
                        }
                        // Returning true keeps the key from the base view, even when the node is
                        // already expanded.
                        return true;
                    }
                    else
                        //handling key messages in the normal way
                        return base.ProcessCmdKey(ref msg, keyData);
                }
                else
                    //handling key messages in the normal way
                    return base.ProcessCmdKey(ref msg, keyData);
            }
            // Handling left event
            else if (keyData == Keys.Left)
            {
                if (this.Model != null && this.SelectedNodes.Count > 0)
                {
                    // Left event handling when having node(s) selected and this items are expandable, meaning having children
                    if (this.GetModelNode(this.SelectedNodes[0]).HasChildren)
                    {
                        // Mirrors the Right case: a single expanded node collapses, and several
                        // selected nodes swallow the key. Nodes without children fall through to
                        // default key handling.
                        if (this.SelectedNodes.Count == 1)
                        {
                            if (this.SelectedNodes[0].Expanded)
                            {
                                // Collapse single node
                                this.SelectedNodes[0].Collapse();
                            }
                        }
                        return true;
                    }
                    else
                        //handling key messages in the normal way
                        return base.ProcessCmdKey(ref msg, keyData);
                }
                else
                    //handling key messages in the normal way
                    return base.ProcessCmdKey(ref msg, keyData);
            }
            else
                //handling key messages in the normal way
                return base.ProcessCmdKey(ref msg, keyData);
        }

    }
}

using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.DeviceCommunicationEditor.Resources;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    /// <summary>
    /// A data model that represents a simple tree of nodes.
    /// </summary>
    public class GatewayConfigModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Constructs a new model with the interface and setting columns.
        /// </summary>
        public GatewayConfigModel()
        {

            // define the columns
            UnderlyingModel.AddColumn(Res.ParamInterface, HorizontalAlignment.Left, new ConfigNodeRenderer(), ConfigNodeEditor.Singleton, true);
            // Both columns share the one ConfigNodeEditor instance; the node itself decides which
            // column accepts edits.
            UnderlyingModel.AddColumn(Res.ParamSetting, HorizontalAlignment.Left, new ConfigNodeRenderer(), ConfigNodeEditor.Singleton, true);
        }

        /// <summary>
        /// Add a new network node in the specified position.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        /// <param name="nIndex"></param>
        public void InsertNode(ConfigNode parent, ConfigNode child, int nIndex)
        {
            // Any failure, including a rejected node or an index out of range, is swallowed and no
            // insert event is raised.
            try
            {
                // A null parent is ignored here, unlike AddNode, so this method never inserts a
                // root node.
                if (parent != null && parent.CanAddChildNode(child))
                {
                    parent.InsertChild(child, nIndex);

                    // notify all that we changed our content.
                    RaiseInserted(new TreeTableModelEventArgs(parent, nIndex, child));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Add a network node to the specified parent node, or as a root node if there is no parent.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        /// <returns></returns>
        public int AddNode(ConfigNode parent, ConfigNode child)
        {
            try
            {
                // if the parent is null, add it as a root node.
                if (parent == null)
                {
                    // Root nodes are added without a CanAddChildNode check and without raising an
                    // insert event.
                    return UnderlyingModel.AddRootNode(child);
                }

                // check whether the parent accepts the node.
                if (parent.CanAddChildNode(child))
                {
                    int nIndex = parent.AddChild(child);

                    // notify all that we changed our content.
                    RaiseInserted(new TreeTableModelEventArgs(parent, nIndex, child));

                    // The returned value is the position of the child within its parent, not
                    // within the whole tree.
                    return nIndex;
                }
            }
            catch
            {
            }
            // A return of -1 means the node was refused or an exception occurred.
            return -1;
        }

        /// <summary>
        /// Removes all nodes from the configuration
        /// </summary>
        public void ClearNodes()
        {
            // Root nodes are removed from the last to the first so that the remaining indices do
            // not shift during the loop.
            for (int i = UnderlyingModel.Sentinel.ChildCount - 1; i >= 0; i--)
            {
                UnderlyingModel.RemoveRootNode(i);
            }
        }

        /// <summary>
        /// Remove a network node from its parent node, or from the root nodes if there is no parent.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        public void RemoveNode(ConfigNode parent, ConfigNode child)
        {
            try
            {
                // if the parent is null, remove it directly
                if (parent == null)
                {
                    // A root node is removed without raising a removal event.
                    UnderlyingModel.RemoveRootNode(child);
                    return;
                }

                // we must have the immidiate child node invovled in search.
                int nIndex = -1;
                ConfigNode storedChild = child;
                // Nodes are matched by their instance Guid rather than by reference, so an
                // equal-Guid node finds the index of the stored child.
                for (int nChild = 0; nChild < parent.Children.Length; nChild++)
                {
                    ConfigNode theChild = (ConfigNode)parent.GetChild(nChild);
                    if (theChild.UniqueInstanceObjectGuid == child.UniqueInstanceObjectGuid)
                    {
                        nIndex = nChild;
                        storedChild = theChild;
                        break;
                    }
                }

                // if we didn't find the child in the node, we might be deleting something that was just created.
                if (nIndex == -1)
                    nIndex = parent.GetIndex(child);

                // RemoveChild is passed the stored child matched above, or the caller's object
                // when no stored child matched.
                parent.RemoveChild(storedChild);

                // fire the tree update notification
                RaiseRemoved(new TreeTableModelEventArgs(parent, nIndex, storedChild));
            }

            catch (Exception e)
            {
                ((IMessageServiceWithKeys)APEnvironment.MessageService).Error(e.Message, "Error_RemovingNode");
            }

        }

    }
}

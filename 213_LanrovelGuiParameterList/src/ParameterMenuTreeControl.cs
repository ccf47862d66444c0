/*
 * Shows the parameter menu as a tree that mirrors the menu hierarchy node for node. The base
 * class's Initialize calls ShowMenu, which rebuilds the whole tree, and choosing a node passes its
 * menu to the base class's SelectMenu.
 */
using System.Windows.Forms;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// The parameter menu as a tree: the root menu with all its submenus; the selected node is the
    /// selected menu.
    /// </summary>
    public class ParameterMenuTreeControl : ParameterMenuControlBase
    {
        /// <summary>
        /// With HideSelection off, the selected node stays highlighted after the tree loses focus.
        /// </summary>
        private readonly TreeView treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };

        public ParameterMenuTreeControl()
        {
            // Each node's Tag holds its menu, so a null node or a Tag that isn't a menu selects
            // null.
            treeView.AfterSelect += (sender, args) => SelectMenu(args.Node?.Tag as IMenuDescription);
            Controls.Add(treeView);
        }

        protected override void ShowMenu(IMenuDescription rootMenu)
        {
            treeView.Nodes.Clear();
            if (rootMenu != null)
            {
                treeView.Nodes.Add(CreateNode(rootMenu));
                // Only the root is expanded, so its submenus show while deeper levels stay
                // collapsed.
                treeView.Nodes[0].Expand();
            }
        }

        private static TreeNode CreateNode(IMenuDescription menu)
        {
            var node = new TreeNode(menu.Text) { Tag = menu };
            foreach (IMenuDescription subMenu in menu.SubMenus)
            {
                node.Nodes.Add(CreateNode(subMenu));
            }

            return node;
        }
    }
}

using System;
using System.Diagnostics;  // Debug
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;


namespace PELTELOR.ElreVia.UserManagementUI
{
    /// <summary>
    /// TreeTableModel for the GroupPermissionTreeTableView.
    /// </summary>
    internal class GroupPermissionTreeTableModel : DefaultTreeTableModel
    {
        /// <summary>
        /// Creates a new permissions model for the given project and for the given permission and checker.
        /// </summary>
        /// <param name="nProjectHandle">Project handle for which the permission shall be set up.</param>
        public GroupPermissionTreeTableModel(Int32 nProjectHandle)
        {
            // Definition of the columns:
            AddColumn(String.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            // Process all groups:
            IGroup[] groups = APEnvironment.UserManagement.GetGroups(nProjectHandle).GetAll();
            // As in the actions model, the assert guards only debug builds; the loop below fails
            // on a null array.
            Debug.Assert(groups != null);
            foreach (IGroup group in groups)
            {
                // Owner groups get no row, so they can never be shown with, or assigned, a
                // permission state here.
                if (!group.IsOwnerGroup)
                {   // Owner group has all permissions and cannot be changed.
                    // Every node starts as GroupPermission.None until its caller sets the state.
                    AddRootNode(new GroupPermissionTreeTableNode(group));
                }
            }

            // At last, sort the entire model:
            this.Sort(null, true, new MyTreeTableModelComparer());
        }
    }


    /// <summary>
    /// One row displaying a group. If GroupPermission is Granted, the group is granted for the
    /// permission, if it is denied, the group is denied, and if it is None, the group has no
    /// permission on this action.
    /// </summary>
    internal class GroupPermissionTreeTableNode : ITreeTableNode
    {
        /// <summary>
        /// The group
        /// </summary>
        private IGroup _group;

        /// <summary>
        /// These images are loaded once per type when the class is first used, not per node, so a
        /// resource that fails to load makes the whole type unusable.
        /// </summary>
        private static readonly System.Drawing.Image IMAGE_GRANTED = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(GroupPermissionTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.GrantPermissionSmall.ico").Handle);
        private static readonly System.Drawing.Image IMAGE_DENIED = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(GroupPermissionTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.DenyPermissionSmall.ico").Handle);
        private static readonly System.Drawing.Image IMAGE_CLEARED_GRANTED = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(GroupPermissionTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.GrantPermissionBWSmall.ico").Handle);
        private static readonly System.Drawing.Image IMAGE_CLEARED_DENIED = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(GroupPermissionTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.DenyPermissionBWSmall.ico").Handle);
        private static readonly System.Drawing.Image IMAGE_NONE = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(GroupPermissionTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.EmptySmall.ico").Handle);

        /// <summary>
        /// The group's permission.
        /// </summary>
        private GroupPermission _groupPermission = GroupPermission.None;


        /// <summary>
        /// Constructs a new tree table node for the given group.
        /// </summary>
        /// <param name="group">The group to be represented.</param>
        public GroupPermissionTreeTableNode(IGroup group)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            _group = group;
        }


        /// <summary>
        /// The group's permission.
        /// </summary>
        public GroupPermission GroupPermission
        {
            get
            {
                return _groupPermission;
            }
            set
            {
                // The setter only stores the value and raises no change notification, so the view
                // has to be refreshed by whoever changes it.
                _groupPermission = value;
            }
        }


        /// <summary>
        /// The group.
        /// </summary>
        public IGroup Group
        {
            get
            {
                return _group;
            }
        }


        /// <summary>
        /// Tells whether this node has children. This node has no child.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// The child cound. This node has no child.
        /// </summary>
        public int ChildCount
        {
            get
            {
                return 0;
            }
        }


        /// <summary>
        /// Returns the value for a cell.
        /// </summary>
        /// <param name="nColumnIndex">The column which value shall be returned.</param>
        /// <returns>The value.</returns>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                // The icon reflects the current state while the label is always the group name, so
                // the sort order does not depend on the permission state.
                switch (_groupPermission)
                {
                    case GroupPermission.Granted:
                        return new IconLabelTreeTableViewCellData(IMAGE_GRANTED, _group.Name);
                    case GroupPermission.Denied:
                        return new IconLabelTreeTableViewCellData(IMAGE_DENIED, _group.Name);
                    case GroupPermission.ClearedGranted:
                        return new IconLabelTreeTableViewCellData(IMAGE_CLEARED_GRANTED, _group.Name);
                    case GroupPermission.ClearedDenied:
                        return new IconLabelTreeTableViewCellData(IMAGE_CLEARED_DENIED, _group.Name);
                    case GroupPermission.None:
                    // Any value not listed here, including future enum members, shows the empty
                    // icon just like None.
                    default:
                        return new IconLabelTreeTableViewCellData(IMAGE_NONE, _group.Name);
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }


        /// <summary>
        /// Sets the value for a cell. This node is read-only.
        /// </summary>
        /// <param name="nColumnIndex">The column which value shall be set.</param>
        /// <param name="value">The value.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }


        /// <summary>
        /// Returns the child index of the given child. This node has no child.
        /// </summary>
        /// <param name="node">The child node.</param>
        /// <returns>Always returns -1.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }


        /// <summary>
        /// Swaps the child nodes at positions nIndex1 and nIndex2. This node has no child.
        /// </summary>
        /// <param name="nIndex1">Position of first child.</param>
        /// <param name="nIndex2">Position of second child.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Nothing to do: this node has no child.
        }


        /// <summary>
        /// Returns the nIndex-th child node. This node has no child.
        /// </summary>
        /// <param name="nIndex">Child index.</param>
        /// <returns>Always throws an exception.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // A leaf has no valid index, so every call throws.
            throw new ArgumentOutOfRangeException("nIndex");
        }


        /// <summary>
        /// Tells whether a cell is editable.
        /// </summary>
        /// <param name="nColumnIndex">Index of the column to check.</param>
        /// <returns>Always returns false.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }


        /// <summary>
        /// The parent node. Always returns null.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }
    }
}

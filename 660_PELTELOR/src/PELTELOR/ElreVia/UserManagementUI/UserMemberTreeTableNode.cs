using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
    /// <summary>  
    /// Implementation of ITreeTableNode to display a single user member of a group in a tree table. The indices are fixed and correspond to the constants COLIDX_XXX.
    /// </summary>
    internal class UserMemberTreeTableNode : ITreeTableNode
    {
        #region public methods

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="user"></param>
        public UserMemberTreeTableNode(ITreeTableNode parentNode, IUser user)
        {
            // A null user is rejected up front because GetValue reads its Active and Name on every
            // call; a null parent is accepted and makes this a root node.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            _parentNode = parentNode;
            _user = user;
        }

        /// <summary>
        /// Indicates whether the node has child nodes.
        /// </summary>
        public bool HasChildren => false;

        /// <summary>
        /// Gets the number of child nodes.
        /// </summary>
        public int ChildCount => 0;

        /// <summary>
        /// Gets the data stored in a specified column of th node.
        /// </summary>
        /// <param name="nColumnIndex">The zero-based column index (use the static constants COLIDX_...).</param>
        /// <returns></returns>
        public object GetValue(int nColumnIndex)
        {
            // Only columns 0 and 1 exist; any other index throws rather than returning an empty
            // cell.
            if (nColumnIndex == COLIDX_NAME)
            {
                // The localized format string takes the user name as argument {0}; the icon
                // follows Active at call time, so a changed user shows the new state on the next
                // repaint.
                return new IconLabelTreeTableViewCellData(_user.Active ? IMAGE_ACTIVE_USER : IMAGE_INACTIVE_USER, string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HasUserMember"), _user.Name));
            }
            else if (nColumnIndex == COLIDX_DESCRIPTION)
            {
                return string.Empty;//Don't support a description for users
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        /// <summary>
        /// Checks whether cell data can or cannot be written.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            // Every column is read-only, matching SetValue, which always throws.
            return false;
        }

        /// <summary>
        /// Gets a pointer to the parent node. Root nodes have no parent (null reference).
        /// </summary>
        public ITreeTableNode Parent => _parentNode;

        /// <summary>
        /// Gets the index of the specified node within the list of child nodes of the executing node
        /// </summary>
        /// <param name="node">A reference to the child node object for which the index number is to be determined</param>
        /// <returns>The index number of the specified node within the child node list (zero based), -1 if the node does not exist as a child</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // A leaf has no children, so no node can be found and -1 is always returned.
            return -1;
        }

        /// <summary>
        /// Exchanges the positions of two child nodes.
        /// </summary>
        /// <param name="nIndex1">The index of the first child node (zero based).</param>
        /// <param name="nIndex2">The index of the second child node (zero based).</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // not needed
        }

        /// <summary>
        /// Gets a reference to the child node specified by the index.
        /// </summary>
        /// <param name="nIndex">The child node index (zero based).</param>
        /// <returns></returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // A leaf has no children, so every index is out of range.
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>
        /// Writes the assigned data to a specified column of the node.
        /// </summary>
        /// <param name="nColumnIndex">The zero based index of the column.</param>
        /// <param name="value">The value which has to be written.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            // Callers must check IsEditable first; writing always throws.
            throw new InvalidOperationException("This node is read-only.");
        }

        #endregion

        #region private members

        private readonly IUser _user;
        private readonly ITreeTableNode _parentNode;

        /// <summary>
        /// These indices must match the column order of the tree table this node is shown in.
        /// </summary>
        public const int COLIDX_NAME = 0;
        public const int COLIDX_DESCRIPTION = 1;

        private static readonly Image IMAGE_ACTIVE_USER;
        private static readonly Image IMAGE_INACTIVE_USER;

        /// <summary>
        /// Runs once per type, so both icons are loaded and converted a single time and shared by
        /// all nodes.
        /// </summary>
        static UserMemberTreeTableNode()
        {
            // The icons are looked up through the UserTreeTableNode type, so the resource names
            // must resolve against that type.
            var smallUser = APEnvironment.Engine.ResourceManager.GetIcon(typeof(UserTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.UserSmall.ico");
            var smallUserInactive = APEnvironment.Engine.ResourceManager.GetIcon(typeof(UserTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.UserInactiveSmall.ico");
            // FromHicon makes a Bitmap from the icon handle so it can be used as the cell's Image.
            IMAGE_ACTIVE_USER = Bitmap.FromHicon(smallUser.Handle);
            IMAGE_INACTIVE_USER = Bitmap.FromHicon(smallUserInactive.Handle);
        }

        #endregion
    }
}

using System;
using System.Diagnostics;   // Debug
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.UserManagementUI
{
    /// <summary>
    /// TreeTableModel for the ActionsTreeTableView.
    /// </summary>
    internal class ActionsTreeTableModel : DefaultTreeTableModel
    {
        // Dictionary of all target nodes.
        private Dictionary<Guid, TargetTreeTableNode> _allTargetNodes = new Dictionary<Guid, TargetTreeTableNode>();


        /// <summary>
        /// Creates a new permissions model for the given project.
        /// </summary>
        /// <param name="projectHandle">Project handle for which the permissions shall be set up.</param>
        public ActionsTreeTableModel(Int32 projectHandle)
        {
            // Definition of the columns:
            AddColumn(String.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            // Process all permission checkers:
            IPermissionCheckerFactory[] factories = APEnvironment.UserManagement.GetAllPermissionCheckerFactories();
            // The loop below assumes a non-null array; the assert only checks this in debug
            // builds.
            Debug.Assert(factories != null);
            foreach (IPermissionCheckerFactory factory in factories)
            {
                // A failure in one checker (creating it, listing its permissions or building its
                // nodes) is swallowed so the remaining checkers still appear. A checker that fails
                // after its root node was added stays in the tree with whatever children were
                // built so far.
                try
                {
                    // Process all permissions of this checker:
                    LDictionary<String, ActionTreeTableNode> actionsDictionary = new LDictionary<String, ActionTreeTableNode>();
                    // Each factory yields its own checker instance, and the nodes below keep a
                    // reference to it for later lookups.
                    IPermissionChecker checker = factory.Create();
                    IPermission[] permissions = checker.GetAllPermissions();
                    // The root node is added before the permissions are read, so a checker without
                    // editable permissions still shows up as a childless row.
                    PermissionCheckerTreeTableNode checkerNode = new PermissionCheckerTreeTableNode(checker, factory.Name);
                    AddRootNode(checkerNode);
                    foreach (IPermission permission in permissions)
                    {
                        // Non-editable permissions are left out of the tree entirely, so they
                        // cannot be looked up through GetTargetNode either.
                        if (permission.Editable)
                        {
                            // Check if we already have a node for this action:
                            ActionTreeTableNode nActionNode;
                            // Several permissions can share one action name; the dictionary makes
                            // them collect under a single action node per checker. It is recreated
                            // for each checker, so equal action names under different checkers get
                            // separate nodes.
                            actionsDictionary.TryGetValue(permission.ActionName, out nActionNode);
                            if (nActionNode == null)
                            {
                                nActionNode = new ActionTreeTableNode(checkerNode, permission.ActionName);
                                checkerNode.AddChild(nActionNode);
                                actionsDictionary[permission.ActionName] = nActionNode;
                            }
                            Debug.Assert(nActionNode != null);

                            // Hierarchical checkers build nested target trees; flat checkers get
                            // one target row per permission directly under the action.
                            if (checker is IProvidesHierarchicalPermissionInformation)
                            {   // Hierarchical provider
                                IProvidesHierarchicalPermissionInformation phpi = (IProvidesHierarchicalPermissionInformation)checker;
                                // Only permissions without a parent start a subtree. Children are
                                // reached through the recursion, so they are not added a second
                                // time at action level.
                                if (phpi.GetParentPermissionId(projectHandle, permission.Id) == null)
                                {
                                    // Each node is built completely, including its descendants,
                                    // before it is attached to its parent.
                                    TargetTreeTableNode root = CreateTargetTreeNodesRecursively(nActionNode, phpi, projectHandle, permission);
                                    nActionNode.AddChild(root);
                                }
                            }
                            else
                            {   // Flat provider
                                // Creating the node also registers it in _allTargetNodes under the
                                // permission id. A later permission with the same id replaces the
                                // earlier entry.
                                TargetTreeTableNode newNode = new TargetTreeTableNode(nActionNode, permission, _allTargetNodes);
                                nActionNode.AddChild(newNode);
                            }
                        }
                    }
                }
                catch { }   // e.g. remote exception
            }
            
            // At last, sort the entire model:
            this.Sort(null, true, new MyTreeTableModelComparer());
        }
        
        /// <summary>
        /// Creates a complete target tree node recursively.
        /// </summary>
        /// <param name="parent">Parent node (action node).</param>
        /// <param name="phpi">Provider of hierarchical permissions.</param>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="permission">Permission.</param>
        /// <returns>New target tree table node.</returns>
        private TargetTreeTableNode CreateTargetTreeNodesRecursively(ITreeTableNode parent, IProvidesHierarchicalPermissionInformation phpi, Int32 projectHandle, IPermission permission)
        {
            // Registers this node in _allTargetNodes by its permission id, just as flat nodes are
            // registered.
            TargetTreeTableNode newNode = new TargetTreeTableNode(parent, permission, _allTargetNodes);
            IEnumerable<IPermission> children = phpi.GetChildPermissionIds(projectHandle, permission.Id);
            // A null child list is treated as a leaf.
            if (children != null)
            {
                foreach (IPermission child in children)
                {
                    // A non-editable child is skipped together with its whole subtree, even if
                    // that subtree holds editable permissions.
                    if (child.Editable)
                    {
                        TargetTreeTableNode childNode = CreateTargetTreeNodesRecursively(newNode, phpi, projectHandle, child);
                        newNode.AddChild(childNode);
                    }
                }
            }
            return newNode;
        }
        
        /// <summary>
        /// Returns the target node corresponding to the given permission.
        /// </summary>
        /// <param name="permission">Permission for a specified target.</param>
        /// <returns>Target node corresponding to the permission, or null if there is no corresponding target node for this permission.</returns>
        public TargetTreeTableNode GetTargetNode(IPermission permission)
        {
            // A null permission is rejected. Any permission that was never registered as a target
            // node yields null instead.
            if (permission == null)
            {
                throw new ArgumentNullException("permission");
            }

            TargetTreeTableNode node;
            _allTargetNodes.TryGetValue(permission.Id, out node);
            return node;
        }
    }


    /// <summary>
    /// Abstract base class for one node in the actions tree table.
    /// </summary>
    internal abstract class AbstractActionsTreeTableNode : ITreeTableNode
    {
        /// <summary>
        /// The parent node; may be null (for root nodes).
        /// </summary>
        private ITreeTableNode _parentNode;

        /// <summary>
        /// The child nodes, or null if there are no children.
        /// </summary>
        private LList<ITreeTableNode> _childNodes;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentNode">The parent mode, may be null (for root nodes).</param>
        protected AbstractActionsTreeTableNode(ITreeTableNode parentNode)
        {
            _parentNode = parentNode;
        }


        /// <summary>
        /// The child cound.
        /// </summary>
        public Int32 ChildCount
        {
            get
            {
                // A node that has never been given a child has no list at all, so a missing list
                // counts as zero children.
                if (_childNodes == null)
                {
                    return 0;
                }
                return _childNodes.Count;
            }
        }


        /// <summary>
        /// Returns the nIndex-th child node.
        /// </summary>
        /// <param name="nIndex">Child index.</param>
        /// <returns>Child node.</returns>
        public ITreeTableNode GetChild(Int32 nIndex)
        {
            if (_childNodes == null)
            {
                // Without a child list, every index is out of range. With a list, range checking
                // is left to the list indexer.
                throw new ArgumentOutOfRangeException("nIndex");
            }
            return _childNodes[nIndex];
        }


        /// <summary>
        /// Returns the child index of the given child.
        /// </summary>
        /// <param name="node">The child node.</param>
        /// <returns>The child index, or -1 if node is no child of this node.</returns>
        public Int32 GetIndex(ITreeTableNode node)
        {
            if (_childNodes == null)
            {
                return -1;
            }
            return _childNodes.IndexOf(node);
        }


        /// <summary>
        /// Tells whether this node has children.
        /// </summary>
        public Boolean HasChildren
        {
            get
            {
                // Checks for null first, because the child list is only created by the first
                // AddChild call.
                return (_childNodes != null && _childNodes.Count > 0);
            }
        }


        /// <summary>
        /// Tells whether a cell is editable.
        /// </summary>
        /// <param name="nColumnIndex">Index of the column to check.</param>
        /// <returns>true, if the cell is editable; false otherwise</returns>
        public Boolean IsEditable(Int32 nColumnIndex)
        {
            return false;
        }


        /// <summary>
        /// The parent node.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return _parentNode;
            }
        }


        /// <summary>
        /// Returns the value for a cell.
        /// </summary>
        /// <param name="nColumnIndex">The column which value shall be returned.</param>
        /// <returns>The value.</returns>
        public abstract object GetValue(Int32 nColumnIndex);


        /// <summary>
        /// Sets the value for a cell.
        /// </summary>
        /// <param name="nColumnIndex">The column which value shall be set.</param>
        /// <param name="value">The value.</param>
        /// <remarks>Always throws an exception, because this node has no real content.</remarks>
        public void SetValue(Int32 nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }


        /// <summary>
        /// Swaps the child nodes at positions nIndex1 and nIndex2.
        /// </summary>
        /// <param name="nIndex1">Position of first child.</param>
        /// <param name="nIndex2">Position of second child.</param>
        public void SwapChildren(Int32 nIndex1, Int32 nIndex2)
        {
            if (_childNodes == null)
            {
                // Only the first index is named in the exception when the list is missing, because
                // every index is invalid in that case.
                throw new ArgumentOutOfRangeException("nIndex1");
            }

            ITreeTableNode temp = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = temp;
        }


        /// <summary>
        /// Adds a new child node.
        /// </summary>
        /// <param name="childNode">The child node to add (must not be null).</param>
        public void AddChild(ITreeTableNode childNode)
        {
            if (childNode == null)
            {
                throw new ArgumentNullException("childNode");
            }

            if (_childNodes == null)
            {
                // The list is created lazily, so leaf nodes never allocate one.
                _childNodes = new LList<ITreeTableNode>();
            }
            _childNodes.Add(childNode);
        }
    }


    /// <summary>
    /// One row displaying a permission checker.
    /// </summary>
    internal class PermissionCheckerTreeTableNode : AbstractActionsTreeTableNode
    {
        /// <summary>
        /// The represented permission checker, never null.
        /// </summary>
        private IPermissionChecker _checker;

        /// <summary>
        /// The permission checker's name.
        /// </summary>
        private String _stName;


        /// <summary>
        /// Constructs a new tree table node for the given permission checker.
        /// </summary>
        /// <param name="checker">The permission checker to be represented.</param>
        /// <param name="stName">The permission checker's name.</param>
        public PermissionCheckerTreeTableNode(IPermissionChecker checker, String stName)
            : base(null)
        {
            // The checker is required so GetPermissionChecker on descendant nodes can always
            // return it.
            if (checker == null)
            {
                throw new ArgumentNullException("checker");
            }
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }
            _checker = checker;
            _stName = stName;
        }


        /// <summary>
        /// The permission checker to be represented.
        /// </summary>
        public IPermissionChecker Checker
        {
            get
            {
                return _checker;
            }
        }


        /// <summary>
        /// Returns the value for a cell.
        /// </summary>
        /// <param name="nColumnIndex">The column which value shall be returned.</param>
        /// <returns>The value.</returns>
        public override object GetValue(Int32 nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                // Column 0 is the only column, and it must return IconLabelTreeTableViewCellData,
                // because MyTreeTableModelComparer casts to that type.
                return new IconLabelTreeTableViewCellData(IMAGE_PERMISSION_CHECKER, _stName);
            }
            else
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }


        /// <summary>
        /// The image for a permission checker.
        /// </summary>
        private static readonly System.Drawing.Image IMAGE_PERMISSION_CHECKER = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(PermissionCheckerTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.PermissionCheckerSmall.ico").Handle);
    }


    /// <summary>
    /// One row displaying an action.
    /// </summary>
    internal class ActionTreeTableNode : AbstractActionsTreeTableNode
    {
        /// <summary>
        /// The action's name.
        /// </summary>
        private String _stName;


        /// <summary>
        /// Constructs a new tree table node for the given permission.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="stName">The action's name.</param>
        public ActionTreeTableNode(ITreeTableNode parentNode, String stName)
            : base(parentNode)
        {
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }
            _stName = stName;
        }


        /// <summary>
        /// Returns the value for a cell.
        /// </summary>
        /// <param name="nColumnIndex">The column which value shall be returned.</param>
        /// <returns>The value.</returns>
        public override object GetValue(Int32 nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return new IconLabelTreeTableViewCellData(IMAGE_ACTION, _stName);
            }
            else
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }


        /// <summary>
        /// The image for an action.
        /// </summary>
        private static readonly System.Drawing.Image IMAGE_ACTION = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(ActionTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.ActionSmall.ico").Handle);
    }


    /// <summary>
    /// One row displaying a target.
    /// </summary>
    internal class TargetTreeTableNode : AbstractActionsTreeTableNode
    {
        /// <summary>
        /// The permission.
        /// </summary>
        private IPermission _permission;


        /// <summary>
        /// Constructs a new tree table node for the given permission.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="permission">The permission.</param>
        /// <param name="dictionaryToFill">Optional dictionary (target id --> target node) to fill.</param>
        public TargetTreeTableNode(ITreeTableNode parentNode, IPermission permission, IDictionary<Guid, TargetTreeTableNode> dictionaryToFill)
            : base(parentNode)
        {
            if (permission == null)
            {
                throw new ArgumentNullException("permission");
            }
            _permission = permission;
            if (dictionaryToFill != null)
            {
                // A null dictionary skips registration. An existing entry with the same id is
                // overwritten by this node.
                dictionaryToFill[_permission.Id] = this;
            }
        }


        /// <summary>
        /// The permission.
        /// </summary>
        public IPermission Permission
        {
            get
            {
                return _permission;
            }
        }


        /// <summary>
        /// Returns the value for a cell.
        /// </summary>
        /// <param name="nColumnIndex">The column which value shall be returned.</param>
        /// <returns>The value.</returns>
        public override object GetValue(Int32 nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                String name;
                // IPermission2 supplies a shorter target name, which is preferred for display in
                // the tree; other permissions fall back to the full TargetName.
                if (_permission is PELTELOR.ElreVia.UserManagement.IPermission2)
                {
                    name = ((PELTELOR.ElreVia.UserManagement.IPermission2)_permission).ShortTargetName;
                }
                else
                {
                    name = _permission.TargetName;
                }
                return new IconLabelTreeTableViewCellData(IMAGE_TARGET, name);
            }
            else
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }


        /// <summary>
        /// Returns the permission checker corresponding to this node.
        /// </summary>
        /// <returns>The found permission checker, or null if this node has no valid parent node of type PermissionCheckerTreeTableNode.</returns>
        public IPermissionChecker GetPermissionChecker()
        {
            // The walk starts at the parent, so a target nested at any depth of a hierarchical
            // tree finds its checker at the root. It returns null if no checker node is found
            // along the way.
            ITreeTableNode n = this.Parent;
            while (n != null)
            {
                if (n is PermissionCheckerTreeTableNode)
                {
                    return ((PermissionCheckerTreeTableNode)n).Checker;
                }
                n = n.Parent;
            }
            return null;
        }


        /// <summary>
        /// The image for a target.
        /// </summary>
        private static readonly System.Drawing.Image IMAGE_TARGET = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(TargetTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.TargetSmall.ico").Handle);
    }


    /// <summary>
    /// Comparer class for all nodes in the ActionsTreeTableModel.
    /// </summary>
    internal class MyTreeTableModelComparer : System.Collections.IComparer
    {
        /// <summary>
        /// The comparison is ordinal and ignores case; for example "abc" sorts before "Abd". Both
        /// nodes must return IconLabelTreeTableViewCellData from column 0, otherwise the cast
        /// throws.
        /// </summary>
        public int Compare(object x, object y)
        {
            // Compare two nodes:
            IconLabelTreeTableViewCellData xValue = (IconLabelTreeTableViewCellData)((ITreeTableNode)x).GetValue(0);
            IconLabelTreeTableViewCellData yValue = (IconLabelTreeTableViewCellData)((ITreeTableNode)y).GetValue(0);
            // Throws if either label is null.
            return String.Compare(xValue.Label.ToString(), yValue.Label.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// This class is the hotkeys part for the project ddiff. It atomizes the hotkeys config and creates its childs. Also it contains the 
    /// sections for input actions, strings and hotkey commands.
    /// Implements:	
    ///		 - IHotkeysDiffSnippetProvider: is required to enrich the information of the hotkeys and access rights childs
    ///		 - IDiffGenericContentProviderBlockAccept: accepts the access rights of a hotkey as a block.
    /// </summary>
    [TypeGuid("{06EDCBBA-9E4B-472B-8D24-4D080ABC2C07}")]
    public class HotkeysDiffContentProvider : IHotkeysDiffSnippetProvider, IDiffGenericContentProviderBlockAccept
    {
        private IDiffGenericContentProviderBase _parent; // contains the Parent Viewer
        private IHotkeysConfigurationProvider _hotkeysProvider; // contains the Hotkeys configuration
        private readonly IDiffGenericModificationsTable _modifications; // create the modifications table
        private readonly IInputActionFromHotkeysDiffSnippetProvider _inputActionDiffProvier; // creates the input actions sections
        /// <summary>
        /// Hotkeys whose access rights were accepted as a block, mapped to the right-hand settings
        /// node whose children hold the rights to copy.
        /// </summary>
        private readonly Dictionary<IHotkeyInput, HotkeySettingsNode> _acceptedAccessRights = new Dictionary<IHotkeyInput, HotkeySettingsNode>();
/// <summary>
/// Constructor that creates a new diff modification table + another diff provider. 
/// </summary>
        public HotkeysDiffContentProvider()
        {
            _modifications = APEnvironment.CreateDiffModificationsTable();
            _inputActionDiffProvier = APEnvironment.CreateInputActionsFromHotkeysDiffSnippetProvider();
        }

/// <summary>
/// Uses the hotkeys configuration to go through each hotkey, the childs also whether its access right, input action, string
/// or hotkeys command.
/// </summary>
        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            if (_hotkeysProvider == null)
            {
                throw new InvalidOperationException("_hotkeysProvider not assigned");
            }

            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            IHotkeysConfiguration hotkeysConfig = _hotkeysProvider.GetHotkeysConfiguration(obj);

            var sentinel = new SentinelDiffNode(this);

            // The sentinel holds one diff node per configured hotkey, in configuration order.
            foreach (IHotkeyInput hotkey in hotkeysConfig.ConfiguredHotkeys)
            {
                sentinel.AddChild(new HotkeyDiffNode(this, obj, hotkey));
            }
            return sentinel;
        }

/// <summary>
/// Returns the Parent Viewer for down below.
/// </summary>
        public IDiffGenericContentProviderBase Parent
        {
            get { return _parent; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Parent");
                }
                _parent = value;
                // The input action provider is given this instance as parent, so its lookups pass
                // through ParentViewer below.
                _inputActionDiffProvier.Parent = this;
            }
        }

 /// <summary>
 /// Is an additional information regarding to the block accept if certain child, input actions, access right, ... is present 
 /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            // A pair with neither side has nothing to accept.
            if (selection.Left == null && selection.Right == null)
            {
                return false;
            }
            ValidateSingleSelection(selection);

            // Only the right side present means an insertion; only the left means a deletion; both
            // means a modification.
            if (selection.Left == null)
            {
                return CanInsert(selection.Right);
            }
            if (selection.Right == null)
            {
                return CanDelete(selection.Left);
            }
            return CanModify(selection.Left, selection.Right);
        }

/// <summary>
/// Accept single modifications
/// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            ValidateSingleSelection(selection);
            bool acceptedChange = true;
            
            if (selection.Left == null)
            {
                Insert(selection.Right);
            }
            else if (selection.Right == null)
            {
                Delete(selection.Left);
            }
            else
            {
                // Only a change to an input action under a hotkey action reports true; plain value
                // modifications report false.
                acceptedChange = Modify(selection);
            }
            return acceptedChange;
        }

/// <summary>
/// Look for conditions if accepting a block is necessary, because more things have to be met.
/// </summary>
        public bool CanAcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            ValidateSingleSelection(selection);

            // Walks up until a pair containing a hotkey node is found, so the block covers that
            // whole hotkey.
            IDiffGenericNodePair hotkeyNodes = GetHotkeyNode(selection);
            System.Diagnostics.Debug.Assert(hotkeyNodes != null, "hotkeyNodes != null");
            if (selection.Left is HotkeyAccessRightNode || selection.Right is HotkeyAccessRightNode)
            {
                // Block accept of access rights needs the hotkey on both sides; a hotkey present
                // on one side only is handled by insert or delete.
                if (hotkeyNodes.Left != null && hotkeyNodes.Right != null)
                {
                    return true;
                }
            }
            return false;
        }
/// <summary>
/// Accepts the accepted modification from 'CanAcceptBlock()'
/// </summary>
        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            System.Diagnostics.Debug.Assert(selection.Left is HotkeyAccessRightNode || selection.Right is HotkeyAccessRightNode);
            IDiffGenericNodePair hotkeyNodes = GetHotkeyNode(selection);
            System.Diagnostics.Debug.Assert(hotkeyNodes != null, "hotkeyNodes != null");
            var leftRoot = hotkeyNodes.Left as HotkeyDiffNode;
            System.Diagnostics.Debug.Assert(leftRoot != null, "leftRoot != null");
            IDiffGenericNodePair parent = ParentViewer.GetParentNode(selection);
            System.Diagnostics.Debug.Assert(parent != null, "parent != null");
            var rightParent = parent.Right as HotkeySettingsNode;
            System.Diagnostics.Debug.Assert(rightParent != null, "rightParent != null");
            // Accepting the same block a second time removes the entry again, so repeated accepts
            // toggle it.
            if (_acceptedAccessRights.ContainsKey(leftRoot.Hotkey))
            {
                _acceptedAccessRights.Remove(leftRoot.Hotkey);
            }
            else
            {
                _acceptedAccessRights.Add(leftRoot.Hotkey, rightParent);
            }
            yield return new KeyValuePair<IDiffGenericNodePair, bool>(parent, true);
        }

/// <summary>
/// Checks if the selection is valid
/// </summary>
        private void ValidateSingleSelection(IDiffGenericNodePair selection)
        {
            System.Diagnostics.Debug.Assert(selection != null && (selection.Left != null || selection.Right != null));
            System.Diagnostics.Debug.Assert(selection.Left == null ||
                                            (selection.Left is IDiffGenericNodeWithProvider && ((IDiffGenericNodeWithProvider)selection.Left).Provider == this) ||
                                            (selection.Left is IInputActionDiffGenericNode), "selection.Left == null || (selection.Left is IDiffGenericNodeWithProvider && ((IDiffGenericNodeWithProvider) selection.Left).Provider == this) || (selection.Left is IInputActionDiffGenericNode)");
            System.Diagnostics.Debug.Assert(selection.Right == null || (selection.Right is IDiffGenericNodeWithProvider && ((IDiffGenericNodeWithProvider)selection.Right).Provider == this) || (selection.Right is IInputActionDiffGenericNode), "selection.Right == null || (selection.Right is IDiffGenericNodeWithProvider && ((IDiffGenericNodeWithProvider) selection.Right).Provider == this) || (selection.Right is IInputActionDiffGenericNode)");
        }
/// <summary>
/// Modify hotkey
/// </summary>
        private bool Modify(IDiffGenericNodePair nodes)
        {
            System.Diagnostics.Debug.Assert(nodes != null, "nodes != null");
            System.Diagnostics.Debug.Assert((nodes.Left is HotkeyModifiableNode && nodes.Right is HotkeyModifiableNode) || (IsHotkeyActionChild(nodes.Left) && IsHotkeyActionChild(nodes.Right)), "(nodes.Left is HotkeyModifiableNode && nodes.Right is HotkeyModifiableNode) || (IsHotkeyActionChild(nodes.Left) && IsHotkeyActionChild(nodes.Right)");
            HotkeyActionNode hotkeyActionParent;
            // Input action children are replaced in their parent action's slot instead of being
            // edited as values.
            if (IsHotkeyActionChild(nodes.Left, out hotkeyActionParent))
            {
                _modifications.AcceptChildReplacements(hotkeyActionParent, (int) HotkeyActionNode.HotkeyActionChild.Action,
                                                       nodes.Right);
                return true;
            }
            _modifications.AcceptValueModification(nodes);
            return false;
        }
/// <summary>
/// Delete hotkey
/// </summary>
        private void Delete(IDiffGenericNode nodeToDelete)
        {
            System.Diagnostics.Debug.Assert(nodeToDelete != null, "nodeToDelete != null");
            HotkeyActionNode hotkeyActionParent;
            if (IsHotkeyActionChild(nodeToDelete, out hotkeyActionParent))
            {
                _modifications.AcceptChildReplacements(hotkeyActionParent, (int) HotkeyActionNode.HotkeyActionChild.Action, null);
                return;
            }
            var listMemberNode = nodeToDelete as IDiffGenericListMemberNode;
            System.Diagnostics.Debug.Assert(listMemberNode != null, "listMemberNode != null");
            // Deletions and insertions go into the list held by the left parent, which is the side
            // being modified.
            IDiffGenericNodePair parent = GetParentNode(nodeToDelete);
            System.Diagnostics.Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");
            var listNode = parent.Left as IDiffGenericListNode;
            System.Diagnostics.Debug.Assert(listNode != null, "listNode != null");
            _modifications.AcceptDeletionFromList(listNode, listMemberNode);
        }

/// <summary>
/// Insert new hotkey
/// </summary>
        private void Insert(IDiffGenericNode nodeToInsert)
        {
            System.Diagnostics.Debug.Assert(nodeToInsert != null, "nodeToInsert != null");
            HotkeyActionNode hotkeyActionParent;
            if (IsHotkeyActionChild(nodeToInsert, out hotkeyActionParent))
            {
                _modifications.AcceptChildReplacements(hotkeyActionParent, (int) HotkeyActionNode.HotkeyActionChild.Action, nodeToInsert);
                return;
            }
            var listMemberNode = nodeToInsert as IDiffGenericListMemberNode;
            System.Diagnostics.Debug.Assert(listMemberNode != null, "listMemberNode != null");
            IDiffGenericNodePair parent = GetParentNode(nodeToInsert);
            System.Diagnostics.Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");
            var listNode = parent.Left as IDiffGenericListNode;
            System.Diagnostics.Debug.Assert(listNode != null, "listNode != null");
            _modifications.AcceptInsertionToList(listNode, listMemberNode);
        }

/// <summary>
/// Get the parent node
/// </summary>
        private IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
        {
            System.Diagnostics.Debug.Assert(node != null, "node != null");
            System.Diagnostics.Debug.Assert(ParentViewer != null, "ParentViewer != null");
            return ParentViewer.GetParentNode(node);
        }
/// <summary>
/// Search for a hotkey node from a given one
/// </summary>
        private IDiffGenericNodePair GetHotkeyNode(IDiffGenericNodePair current)
        {
            System.Diagnostics.Debug.Assert(current != null, "current != null");
            // Each step asks the viewer for the parent pair; the loop assumes a hotkey node lies
            // above, or it would fail on a null pair.
            while (!((current.Left is HotkeyDiffNode) || (current.Right is HotkeyDiffNode)))
            {
                current = ParentViewer.GetParentNode(current);
                System.Diagnostics.Debug.Assert(current != null, "current != null");
            }
            return current;
        }
/// <summary>
/// Check if soemthing has changed within the hotkeys settings
/// </summary>
        public bool IsDirty()
        {
            return _modifications.IsDirty() || _inputActionDiffProvier.IsDirty() || _acceptedAccessRights.Count > 0;
        }
/// <summary>
/// Finishes off by assigning the access rights and more
/// </summary>
        public void Finish(IObject obj, bool commit)
        {
            // Without commit, nothing is written and accepted changes are left as they are.
            if (!commit)
            {
                return;
            }

            // Access rights are written before the table modifications and input actions are
            // applied.
            AssignAccessRights(obj);

            _modifications.AssignModifications(obj);

            _inputActionDiffProvier.Finish(obj, commit);
        }
/// <summary>
/// Assign the access rights
/// </summary>
        private void AssignAccessRights(IObject obj)
        {
            IHotkeysConfiguration hotkeysToModify = HotkeysConfig(obj);

            foreach (var accessRightChange in _acceptedAccessRights)
            {
                // The target hotkey is found by Id in the object's configuration, not by
                // reference, since the accepted key comes from the compared tree.
                var toModify = (IHotkeyInput2)hotkeysToModify.GetHotkey(accessRightChange.Key.Id);
                System.Diagnostics.Debug.Assert(toModify != null, "toModify != null");

                // The rights list is replaced whole with the right-hand children, dropping
                // whatever was there.
                toModify.AccessRights = new List<IVisuAccessRightHotkeyInfo>();
                foreach (HotkeyAccessRightNode accessRight in accessRightChange.Value.ChildNodes)
                {
                    toModify.AccessRights.Add(accessRight.Rights);
                }
            }
        }
/// <summary>
/// Initializes out provider with the hotkeys configuration
/// </summary>
        public void Initialize(IHotkeysConfigurationProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            _hotkeysProvider = provider;
            _inputActionDiffProvier.Initialize(_hotkeysProvider);
        }
/// <summary>
/// Returns the Parent Viewer and if needed its parent for down below.
/// </summary>
        internal IDiffGenericViewer ParentViewer
        {
            get
            {
                IDiffGenericContentProviderBase parent = _parent;
                // Climbs through nested snippet providers until a content provider owns the
                // viewer; returns null if the chain ends first.
                while (parent != null)
                {
                    if (parent is IDiffGenericContentProvider)
                    {
                        return ((IDiffGenericContentProvider) parent).ParentViewer;
                    }
                    if (parent is IDiffGenericSnippetProvider)
                    {
                        parent = ((IDiffGenericSnippetProvider) parent).Parent;
                        continue; // just for the clarity
                    }
                }
                return null;
            }
        }

        internal IHotkeysConfigurationProvider HotkeysConfigProvider
        {
            get { return _hotkeysProvider; }
        }

        internal IDiffGenericSnippetProvider InputActionProvider
        {
            get { return _inputActionDiffProvier; }
        }      

        internal IHotkeysConfiguration HotkeysConfig(IObject obj)
        {
            return _hotkeysProvider.GetHotkeysConfiguration(obj);
        }

        internal IDiffGenericModificationsTable ModificationsTable
        {
            get { return _modifications; }
        }
/// <summary>
/// Can insert a missing child within the original hotkey
/// </summary>
        private bool CanInsert(IDiffGenericNode nodeRight)
        {
            System.Diagnostics.Debug.Assert(nodeRight != null, "nodeRight != null");
            return nodeRight is HotkeyDiffNode || IsHotkeyActionChild(nodeRight);
        }
/// <summary>
/// Whether we can delete a child node from one hotkey
/// </summary>
        private bool CanDelete(IDiffGenericNode nodeLeft)
        {
            System.Diagnostics.Debug.Assert(nodeLeft != null, "nodeLeft != null");
            if (nodeLeft is HotkeyDiffNode)
            {
                return true;
            }
            return IsHotkeyActionChild(nodeLeft);
        }
/// <summary>
/// Whether the left node can be modified by the right node
/// </summary>
        private bool CanModify(IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight)
        {
            System.Diagnostics.Debug.Assert(nodeLeft != null, "nodeLeft != null");
            System.Diagnostics.Debug.Assert(nodeRight != null, "nodeRight != null");
            // Modifiable nodes may only be matched against nodes of the same concrete type.
            return (nodeLeft is HotkeyModifiableNode && nodeRight is HotkeyModifiableNode &&
                    nodeLeft.GetType() == nodeRight.GetType()) || IsHotkeyActionChild(nodeLeft);
        }
/// <summary>
/// Wherther it is a child of a hotkey action node
/// </summary>
        private bool IsHotkeyActionChild(IDiffGenericNode node)
        {
            HotkeyActionNode actionParent;
            return IsHotkeyActionChild(node, out actionParent);
        }

/// <summary>
/// Whether it is a child of a hotkey action node and a search for its parent
/// </summary>
        private bool IsHotkeyActionChild(IDiffGenericNode node, out HotkeyActionNode parent)
        {
            System.Diagnostics.Debug.Assert(node != null, "node != null");
            parent = null;
            // Only input action nodes whose parent pair has a hotkey action on the left count as
            // action children.
            if (!(node is IInputActionDiffGenericNode))
            {
                return false;
            }
            IDiffGenericNodePair parentNode = GetParentNode(node);
            if (parentNode != null && parentNode.Left is HotkeyActionNode)
            {
                parent = (HotkeyActionNode)parentNode.Left;
                return true;
            }
            return false;
        }
    }
}

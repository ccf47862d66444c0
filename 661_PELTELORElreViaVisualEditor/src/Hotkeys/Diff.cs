using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    #region Nodes

    #region Hotkeys

    #region sentinel used for insertion and removal only

    /// <summary>
    /// Marker node handed to the list-modification service as the owning list node. It never
    /// matches another node and cannot be shown as text.
    /// </summary>
    internal sealed class SentinelDiffNode : DiffNodeBase, IDiffGenericListNode
    {
        internal SentinelDiffNode(HotkeysDiffContentProvider provider)
            : base(provider)
        {
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // Returning false keeps the diff from ever pairing the sentinel with a real node.
            return false; // The sentinel is never used in matching.
        }

        public override string GetString()
        {
            // The sentinel is never used to text representation in projectCompare.
            throw new InvalidOperationException("SentinelDiffNode must not be used for displaying to the user");
        }

        #region IDiffGenericListNode Members

        /// <summary>
        /// Applies the merged insertions and deletions to the hotkey configuration of the given
        /// object by routing them through the adapter below.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            HotkeyListModificationAdapter adapter = new HotkeyListModificationAdapter(_provider.HotkeysConfig(obj));
            APEnvironment.CreateDiffGenericListModification().ExecuteListModifications(adapter, this, insertions, deletions);
        }

        #endregion

        #region private class HotkeyListModificationAdapter

        /// <summary>
        /// Bridges the generic list-modification service to an IHotkeysConfiguration. The service
        /// asks it to resolve list members and then hands it the final ordered list to write back.
        /// </summary>
        private class HotkeyListModificationAdapter : IDiffGenericListModificationAdapter
        {
            private readonly IHotkeysConfiguration _config;

            internal HotkeyListModificationAdapter(IHotkeysConfiguration config)
            {
                Debug.Assert(config != null, "config != null");
                _config = config;
            }

            #region IDiffGenericListModificationAdapter Members

            /// <summary>
            /// Resolves a diff node to the live hotkey in the target configuration by Id, not to
            /// the node's own hotkey. A null argument throws; a non-hotkey node or an unknown Id
            /// only trips a debug assertion and returns null.
            /// </summary>
            public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
            {
                if (listMember == null) { throw new ArgumentNullException("listMember"); }

                HotkeyDiffNode hkNode = listMember as HotkeyDiffNode;
                Debug.Assert(hkNode != null, "hkNode != null");
                Debug.Assert(hkNode.Hotkey != null, "hkNode.Hotkey != null");
                // The lookup is by Id, so the hotkey must already exist in this configuration. A
                // node built from the other side of the comparison with a foreign Id yields null.
                IHotkeyInput hk = _config.GetHotkey(hkNode.Hotkey.Id);
                Debug.Assert(hk != null, "hk != null");
                return hk;
            }

            /// <summary>
            /// Rebuilds the configuration from scratch in the order given by resultingList. Entries
            /// that are neither value nor member assignments are skipped in release builds.
            /// </summary>
            public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
            {
                // Every existing hotkey is removed first so the re-added entries end up in exactly
                // the resulting order. If resultingList is empty, the configuration is left empty.
                while (_config.ConfiguredHotkeys.Count > 0)
                    _config.RemoveHotkeyAt(0);

                foreach (IDiffGenericListModificationAssignmentBase assignment in resultingList)
                {
                    // An assignment is either a raw value or a reference to an existing list
                    // member; both casts are tried and at most one is expected to succeed.
                    IDiffGenericListModificationAssignmentValue value = assignment as IDiffGenericListModificationAssignmentValue;
                    IDiffGenericListModificationAssignmentListMember member = assignment as IDiffGenericListModificationAssignmentListMember;
                    if (value != null)
                    {
                        // value stands either for a deletion or an insertion

                        IHotkeyInput hk = value.Value as IHotkeyInput;
                        Debug.Assert(hk != null, "hk != null");
                        _config.AddHotkeyInput(hk);
                    }
                    else if (member != null)
                    {
                        // member stands for unchanged hotkey

                        HotkeyDiffNode hkNode = member.ListMember as HotkeyDiffNode;
                        Debug.Assert(hkNode != null, "hkNode != null");
                        // Unchanged entries re-add the node's own hotkey instance rather than a
                        // lookup by Id.
                        _config.AddHotkeyInput(hkNode.Hotkey);
                    }
                    else { Debug.Fail("Not yet implemented assignment type in IDiffGenericListModificationAdapter.AssignListContent"); }
                }
            }

            #endregion
        }

        #endregion
    }

    #endregion

    #region HotkeyRelatedDiffNode

    /// <summary>
    /// Summary: A diff node that is somehow related to a <see cref="IHotkeyInput"/>.
    /// </summary>
    /// <remarks>
    /// <para>The reason for this class is just code reusability (keyboard hotkey etc. are all somehow related to a <see cref="IHotkeyInput"/>.</para>
    /// </remarks>
    internal abstract class HotkeyRelatedDiffNode : DiffNodeBase
    {
        /// <summary>
        /// Summary: The <see cref="IHotkeyInput"/> this node is related to.
        /// </summary>
        protected IHotkeyInput _hotkey;

        /// <summary>
        /// Summary: Constructs a <see cref="HotkeyRelatedDiffNode"/>
        /// </summary>
        /// <param name="provider">The provider this node shall belong to.</param> 
        /// <param name="hotkey">The hotkey this node is related to.</param>
        protected HotkeyRelatedDiffNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey)
            : base(provider)
        {
            // A null hotkey is only asserted; subclasses dereference _hotkey without further
            // checks.
            Debug.Assert(hotkey != null, "hotkey != null");
            _hotkey = hotkey;
        }
    }

    #endregion

    #region HotkeyModifiableNode

    /// <summary>
    /// Summary: A diff node containing simple value that can be modified.
    /// </summary>
    internal abstract class HotkeyModifiableNode : HotkeyRelatedDiffNode, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// Base for leaf nodes whose whole content is one simple value that the merge can copy
        /// across.
        /// </summary>
        internal HotkeyModifiableNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey)
            : base(provider, hotkey)
        {
        }

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// Finds the counterpart of this node's hotkey in the target object by Id and writes the
        /// value there, never into _hotkey itself.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            IHotkeysConfiguration cfg = _provider.HotkeysConfig(modifiableObject);
            IHotkeyInput hotkey = cfg.GetHotkey(_hotkey.Id);
            Debug.Assert(hotkey != null, "hotkey != null");
            AssignValue(hotkey, value);
        }

        #endregion

        /// <summary>
        /// Summary: Assigns the value object to hotkey.
        /// </summary>
        /// <param name="hotkey">The target.</param>
        /// <param name="value">The value to replace to enclosed data.</param>
        protected abstract void AssignValue(IHotkeyInput hotkey, object value);

        /// <summary>
        /// The value handed to AssignValue on the other side, so its runtime type must match the
        /// cast used there.
        /// </summary>
        public abstract object Value { get; }
    }

    #endregion

    /// <summary>
    /// Summary: DiffNode for hotkeys
    /// </summary>
    /// <remarks>
    /// <para>This node corresponds to type <see cref="IHotkeyInput"/>. It will hold all data, sub nodes etc. will contain all types
    /// reachable from <see cref="IHotkeyInput"/>.</para>
    /// </remarks>
    internal sealed class HotkeyDiffNode : HotkeyModifiableNode, IDiffGenericListMemberNode
    {
        /// <summary>
        /// -1 until the list-modification service assigns a position.
        /// </summary>
        private int _virtualIndex = -1;

        /// <summary>
        /// Child order is modifiers, key direction, optional element id, action, then access
        /// rights. The element-id category is present only when the config provider has an element
        /// provider, so trees from differently configured providers differ in shape.
        /// </summary>
        internal HotkeyDiffNode(HotkeysDiffContentProvider provider, IObject obj, IHotkeyInput hotkey)
            : base(provider, hotkey)
        {
            AddCategorizedNode(HotkeysStrings.Modifiers, new HotkeyModifiersNode(provider, hotkey));
            AddCategorizedNode(HotkeysStrings.KeyDirection, new HotkeyUpDownNode(provider, hotkey));
            if (_provider.HotkeysConfigProvider.ElementProvider != null)
                AddCategorizedNode(HotkeysStrings.ElementId_Name, new HotkeyElementIdNode(provider, hotkey));
            AddChild(new HotkeyActionNode(provider, _hotkey, obj));
            AddAccessRightsChildren(provider, hotkey);
        }

        private void AddAccessRightsChildren(HotkeysDiffContentProvider provider, IHotkeyInput hotkey)
        {
            Debug.Assert(provider != null, "provider != null");
            Debug.Assert(hotkey != null, "hotkey != null");

            HotkeySettingsNode node = new HotkeySettingsNode(provider, HotkeysStrings.AccessRights_Name);
            AddChild(node);

            // Only IHotkeyInput2 carries access rights. Other hotkeys still get an empty
            // access-rights category node so every hotkey tree has the same layout.
            IHotkeyInput2 hk2 = hotkey as IHotkeyInput2;
            List<IVisuAccessRightHotkeyInfo> infos = hk2 != null ? hk2.AccessRights : null;
            if (infos != null)
            {
                foreach (IVisuAccessRightHotkeyInfo i in infos)
                    node.AddChild(new HotkeyAccessRightNode(provider, hk2, i));
                // Sorting by display text makes the comparison independent of the order in which
                // rights were stored.
                node.SortChildrenByString();
            }
        }

        internal IHotkeyInput Hotkey
        {
            get { return _hotkey; }
        }

        #region IDiffGenericNode Members

        public override System.Drawing.Icon Icon
        {
            get { return Icons.Hotkey; }
        }

        /// <summary>
        /// Matching uses the canonical key name only. Two hotkeys on the same key with different
        /// modifiers or actions therefore pair up and their differences show in the children.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            HotkeyDiffNode other = other_ as HotkeyDiffNode;

            // The Id might be different, because this is a sub node and some parental node might have been swapped!
            // Thus we just compare the contents.

            return other != null && GetString() == other.GetString();
        }

        public override string GetString()
        {
            return _hotkey.Hotkey.CanonicalKeyName;
        }

        #endregion

        private void AddCategorizedNode(string category, HotkeyRelatedDiffNode nodeContent)
        {
            Debug.Assert(category != null, "category != null");
            Debug.Assert(nodeContent != null, "nodeContent != null");

            HotkeySettingsNode node = new HotkeySettingsNode(_provider, category);
            node.AddChild(nodeContent);
            AddChild(node);
        }
        #region IDiffValueNode Members

        public override object Value
        {
            get { return _hotkey.Hotkey.CanonicalKeyName; }
        }

        /// <summary>
        /// The value is expected to be a string, as produced by Value; any other type throws
        /// InvalidCastException.
        /// </summary>
        protected override void AssignValue(IHotkeyInput hotkey, object value)
        {
            hotkey.Hotkey.CanonicalKeyName = (string)value;
        }

        #endregion

        #region IDiffGenericListMemberNode Members

        public int VirtualIndex
        {
            get { return _virtualIndex; }
            set { _virtualIndex = value; }
        }

        #endregion
    }

    #endregion

    #region HotkeySettingsNode

    /// <summary>
    /// Summary: Contains a node that is constructed from a <see cref="String"/>.
    /// </summary>
    internal sealed class HotkeySettingsNode : DiffNodeBase
    {
        private string _text;

        internal HotkeySettingsNode(HotkeysDiffContentProvider provider, string text)
            : base(provider)
        {
            Debug.Assert(text != null, "text != null");
            _text = text;
        }

        /// <summary>
        /// Compares only the caption text, so category nodes pair up by name regardless of their
        /// children.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return other != null && GetType() == other.GetType() && ((HotkeySettingsNode)other)._text == _text;
        }

        public override string GetString()
        {
            return _text;
        }
    }

    #endregion

    #region HotkeyActionNode

    /// <summary>
    /// Summary: <see cref="DiffNodeBase"/> containing a <see cref="IHotkeyAction"/>.
    /// </summary>
    internal sealed class HotkeyActionNode : HotkeyRelatedDiffNode, IDiffGenericNodeWithReplacableChildren
    {
        /// <summary>
        /// The child slots of an action node: the action itself, at index 0 (AssignChildReplacements expects it there).
        /// </summary>
        internal enum HotkeyActionChild
        {
            Action = 0
        }

        /// <summary>
        /// Children come from the input action provider's tree, with the hotkey Id passed as
        /// context. They are added only for standard actions; any other action type, or none, gives
        /// an empty action node.
        /// </summary>
        internal HotkeyActionNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey, IObject obj)
            : base(provider, hotkey)
        {
            Debug.Assert(obj != null, "obj != null");

            if (_hotkey.InputAction != null && _hotkey.InputAction is IExecuteStandardAction)
            {
                foreach (IDiffGenericNode i in _provider.InputActionProvider.GetTree(obj, new IdProvider(_hotkey.Id)).ChildNodes)
                    AddChild(i);
            }
        }

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // Every hotkey has exactly one action node, so any two action nodes match and their
            // contents are diffed as children.
            return other is HotkeyActionNode;
        }

        public override string GetString()
        {
            return HotkeysStrings.Action_Name;
        }
        #endregion

        #region IDiffGenericNodeWithReplacableChildren Members

        /// <summary>
        /// Expects exactly one replacement, at child index 0, standing for the whole action. A null
        /// replacement clears the action. A replacement that is not an input action node leaves the
        /// action unchanged.
        /// </summary>
        public void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements)
        {
            Debug.Assert(modifiableObject != null, "modifiableObject != null");
            Debug.Assert(replacements != null, "replacements != null");

            IHotkeysConfiguration cfg = _provider.HotkeysConfig(modifiableObject);
            IHotkeyInput hotkey = cfg.GetHotkey(_hotkey.Id);
            Debug.Assert(hotkey != null, "hotkey != null");
            Debug.Assert(Fun.Count(replacements) == 1, "Fun.Count(replacements) == 1");
            IDiffGenericChildReplacement replacement = Fun.First(replacements);
            Debug.Assert(replacement != null && replacement.ChildIndex == 0, "replacement != null && replacement.ChildIndex == 0");
            
            if (replacement.Replacement == null)
                hotkey.InputAction = null;
            else
            {
                IInputActionDiffGenericNode node = replacement.Replacement as IInputActionDiffGenericNode;
                if (node != null)
                    hotkey.InputAction = cfg.ActionFactory.CreateStandardAction(node.InputAction);
            }
        }
        #endregion

        #region private class IdProvider

        /// <summary>
        /// Passes only the hotkey Id to the input action provider as snippet context.
        /// </summary>
        private class IdProvider : IInputActionFromHotkeysDiffSnippetContext
        {
            private long _id;

            internal IdProvider(long id)
            {
                _id = id;
            }


            #region IInputActionFromHotkeysDiffSnippetContext Members

            public long HotkeyId
            {
                get { return _id; }
            }

            public IDiffGenericViewer ParentViewer { get; set; }

            #endregion
        }

        #endregion
    }

    #endregion

    #region HotkeyModifiersNode

    /// <summary>
    /// Summary: A <see cref="DiffNodeBase"/> that holds <see cref="HotkeyModifiers"/>.
    /// </summary>
    internal sealed class HotkeyModifiersNode : HotkeyModifiableNode
    {
        internal HotkeyModifiersNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey)
            : base(provider, hotkey)
        {
        }

        /// <summary>
        /// Summary: Separates text into separate modifier texts.
        /// </summary>
        /// <param name="modifiers">The modifiers to stringify.</param>
        /// <returns>Returns a sequence of strings.</returns>
        private static IEnumerable<string> SeparateModifierTexts(HotkeyModifiers modifiers)
        {
            if ((modifiers & HotkeyModifiers.Shift) != 0) yield return HotkeysStrings.Shift_Name;
            if ((modifiers & HotkeyModifiers.Ctrl) != 0) yield return HotkeysStrings.Ctrl_Name;
            if ((modifiers & HotkeyModifiers.Alt) != 0) yield return HotkeysStrings.Alt_Name;
        }

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            HotkeyModifiersNode other = other_ as HotkeyModifiersNode;
            if (other == null) { return false; }
            // Compares the raw flag values, not the display text.
            return _hotkey.Hotkey.Modifiers == other._hotkey.Hotkey.Modifiers;
        }

        public override string GetString()
        {
            return ModifierText(_hotkey.Hotkey.Modifiers);
        }

        #endregion
        #region IDiffValueNode Members

        protected override void AssignValue(IHotkeyInput hotkey, object value)
        {
            Debug.Assert(hotkey != null, "hotkey != null");
            // The value must be a boxed HotkeyModifiers, as returned by Value.
            hotkey.Hotkey.Modifiers = (HotkeyModifiers)value;
        }
        
        public override object Value
        {
            get { return _hotkey.Hotkey.Modifiers; }
        }
        #endregion

        /// <summary>
        /// Summary: Creates a combined string from the modifiers
        /// </summary>
        /// <param name="modifiers">The modifiers to stringify.</param>
        /// <returns>The resulting string.</returns>
        private static string ModifierText(HotkeyModifiers modifiers)
        {
            // No modifiers gives an empty string.
            return string.Join(", ", SeparateModifierTexts(modifiers));
        }
    }

    #endregion

    #region HotkeyUpDownNode

    /// <summary>
    /// Summary: Contains the key direction of a <see cref="IHotkeyInput"/>.
    /// </summary>
    internal sealed class HotkeyUpDownNode : HotkeyModifiableNode
    {
        internal HotkeyUpDownNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey)
            : base(provider, hotkey)
        {
        }

        #region IDiffGenericNode Members

        public override string GetString()
        {
            // True is shown as key down, false as key up.
            return _hotkey.Hotkey.ReactToKeyDown ? HotkeysStrings.KeyDown_Name : HotkeysStrings.KeyUp_Name;
        }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            HotkeyUpDownNode other = other_ as HotkeyUpDownNode;
            if (other == null) { return false; }
            return _hotkey.Hotkey.ReactToKeyDown == other._hotkey.Hotkey.ReactToKeyDown;
        }
        #endregion

        #region IDiffValueNode Members

        protected override void AssignValue(IHotkeyInput hotkey, object value)
        {
            Debug.Assert(hotkey != null, "hotkey != null");
            // The value must be a boxed bool, as returned by Value.
            hotkey.Hotkey.ReactToKeyDown = (bool)value;
        }

        public override object Value
        {
            get { return _hotkey.Hotkey.ReactToKeyDown; }
        }
        #endregion
    }

    #endregion

    #region HotkeyElementIdNode

    internal sealed class HotkeyElementIdNode : HotkeyModifiableNode
    {
        internal HotkeyElementIdNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey)
            : base(provider, hotkey)
        {
        }

        #region IDiffValueNode Members

        public override object Value
        {
            get { return _hotkey.ElementId; }
        }

        protected override void AssignValue(IHotkeyInput hotkey, object value)
        {
            // The value must be a boxed int, as returned by Value.
            hotkey.ElementId = (int)value;
        }
        #endregion

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            HotkeyElementIdNode other = other_ as HotkeyElementIdNode;
            if (other == null) { return false; }
            return _hotkey.ElementId == other._hotkey.ElementId;
        }

        public override string GetString()
        {
            return _hotkey.ElementId.ToString();
        }
        #endregion
    }

    #endregion

    #region HotkeyAccessRightNode

    /// <summary>
    /// Summary: Contains access rights for one hotkey.
    /// </summary>
    internal sealed class HotkeyAccessRightNode : HotkeyRelatedDiffNode
    {
        private IVisuAccessRightHotkeyInfo _rights;

        internal HotkeyAccessRightNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey, IVisuAccessRightHotkeyInfo rights)
            : base(provider, hotkey)
        {
            Debug.Assert(rights != null, "rights != null");
            _rights = rights;
        }

        internal IVisuAccessRightHotkeyInfo Rights
        {
            get { return _rights; }
        }

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            HotkeyAccessRightNode other = other_ as HotkeyAccessRightNode;

            // Equality uses group name and operability, the same fields that make up the display
            // text.
            return other != null && _rights.GroupName == other._rights.GroupName && _rights.IsOperable == other._rights.IsOperable;
        }

        public override string GetString()
        {
            return string.Format("{0}: {1}", _rights.GroupName, _rights.IsOperable ? HotkeysStrings.Operable : HotkeysStrings.NotOperable);
        }
        #endregion
    }

    #endregion

    #region LabelTreeTableViewRenderer

    /// <summary>
    /// Summary: Renders trees with the ability to give the empty column a special width.
    /// </summary>
    public class PreferredWidthIfEmptyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Values below zero fall back to the base renderer's width.
        /// </summary>
        private int _nPreferredWidth;
        
        /// <summary>
        /// Summary: Constructs a new <see cref="PreferredWidthIfEmptyLabelTreeTableViewRenderer"/>.
        /// </summary>
        /// <param name="nPreferredWidth">The preferred width to return if the string is empty, -1 for default.</param>
        public PreferredWidthIfEmptyLabelTreeTableViewRenderer(int nPreferredWidth)
            : base(false)
		{
            _nPreferredWidth = nPreferredWidth;
        }
		
		#region LabelTreeTableViewRenderer Members

        /// <summary>
        /// Summary: Returns the preferred width given at construction if the column is empty, otherwise calls <see cref="LabelTreeTableViewRenderer.GetPreferredWidth(TreeTableViewNode,int,System.Drawing.Graphics)"/>.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nColumnIndex">The index of the column.</param>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> object.</param>
        /// <returns>
        /// The preferred width in pixels.
        /// </returns>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
            if (node == null) { throw new ArgumentNullException("node"); }
            if (g == null) { throw new ArgumentNullException("g"); }
            if (node.View == null) { throw new ArgumentException("The node is not associated with a view."); }

            // Only an empty or null cell text takes the fixed width; a value of 0 is honoured and
            // collapses empty cells.
            if (string.IsNullOrEmpty(ConvertToString(node.CellValues[nColumnIndex])) && _nPreferredWidth >=0)
            {
                return _nPreferredWidth;
            }

            return base.GetPreferredWidth (node, nColumnIndex, g);
		}
        #endregion
    }

    #endregion

    #region FixedChoiceTreeTableViewRenderer

    /// <summary>
    /// Summary: Renders trees with the ability to give the empty column a special width.
    /// </summary>
    public class PreferredWidthIfEmptyFixedChoiceTreeTableViewRenderer : FixedChoiceTreeTableViewRenderer
    {
        /// <summary>
        /// Values below zero fall back to the base renderer's width.
        /// </summary>
        private int _nPreferredWidth;
       
        /// <summary>
        /// Summary: Constructs a new <see cref="PreferredWidthIfEmptyFixedChoiceTreeTableViewRenderer"/>.
        /// </summary>
        /// <param name="items">The items for the collection box.</param>
        /// <param name="nPreferredWidth">The preferred width to return if the string is empty, -1 for default.</param>
        public PreferredWidthIfEmptyFixedChoiceTreeTableViewRenderer(System.Collections.ICollection items, int nPreferredWidth)
            : base(items)
		{
            _nPreferredWidth = nPreferredWidth;
        }
		
		#region FixedChoiceTreeTableViewRenderer Members

        /// <summary>
        /// Summary: Returns the preferred width given at construction if the column is empty, otherwise calls <see cref="FixedChoiceTreeTableViewRenderer.GetPreferredWidth(TreeTableViewNode,int,System.Drawing.Graphics)"/>.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nColumnIndex">The index of the column.</param>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> object.</param>
        /// <returns>
        /// The preferred width in pixels.
        /// </returns>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
            if (node == null) { throw new ArgumentNullException("node"); }
            if (g == null) { throw new ArgumentNullException("g"); }
            if (node.View == null) { throw new ArgumentException("The node is not associated with a view."); }

            // Same rule as the label renderer: empty cell text with a non-negative width returns
            // that width.
            if (string.IsNullOrEmpty(ConvertToString(node.CellValues[nColumnIndex])) && _nPreferredWidth >=0)
            {
                return _nPreferredWidth;
            }

            return base.GetPreferredWidth (node, nColumnIndex, g);
		}
        #endregion
    }
    #endregion

    #endregion
}

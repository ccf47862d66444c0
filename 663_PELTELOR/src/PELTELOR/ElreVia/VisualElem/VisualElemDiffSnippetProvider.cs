/*
 * Builds diff trees for a single input action, taken either from a visual element's input
 * configuration or from a hotkey, and decides which differences may be accepted from one side into
 * the other. GetTree on either concrete provider resolves the action through GetInputAction and
 * hangs one InputActionDiffNode under an invisible sentinel root. Value nodes keep their provider
 * and snippet context, so when a value is assigned they can find the same action again in the
 * object being modified. Accept requests run through the shared base: a behaviour override on the
 * selected nodes is asked first, then pairs of action nodes go to the parent provider, and pairs
 * of simple value nodes are recorded in a modifications table. The recorded changes are written to
 * the object only when Finish is called with commit set to true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Shared accept logic for both input action providers; subclasses only supply GetInputAction,
    /// which maps an object and a snippet context to the action that the tree and its value nodes
    /// work on.
    /// </summary>
    public abstract class InputActionsDiffSnippetProviderBase : IDiffGenericContentProviderBase, IDiffGenericContentProviderBlockAccept
    {
        /// <summary>
        /// Set through Parent, which refuses null; CanAcceptSingle and AcceptSingle use it for
        /// pairs of action nodes, so it has to be set before those run.
        /// </summary>
        protected IDiffGenericContentProviderBase _parent;
        /// <summary>
        /// Collects accepted value changes until Finish applies them; created once in the
        /// constructor and never replaced.
        /// </summary>
        protected readonly IDiffGenericModificationsTable _modifications;

        /// <summary>
        /// True only while a call is being forwarded to a behaviour override.
        /// GetBehaviourOverrideIf then returns null, so when the override calls back into this
        /// provider, which it receives as an argument, the request takes the default path instead
        /// of being forwarded to the override again.
        /// </summary>
        private bool _duringOverride;

        protected InputActionsDiffSnippetProviderBase()
        {
            _modifications = APEnvironment.CreateDiffModificationsTable();
        }

        #region IDiffGenericContentProviderBase Members

        public bool IsDirty()
        {
            return _modifications.IsDirty();
        }

        /// <summary>
        /// With commit false nothing is written to obj; otherwise the modifications gathered by
        /// AcceptSingle are applied to it.
        /// </summary>
        public void Finish(IObject obj, bool commit)
        {
            if (!commit)
            {
                return;
            }
            _modifications.AssignModifications(obj);
        }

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
            }
        }
        #endregion

        /// <summary>
        /// Gives code in the same assembly access to the same table that Finish applies.
        /// </summary>
        internal IDiffGenericModificationsTable ModificationsTable 
        {
            get { return _modifications; }
        }

        /// <summary>
        /// Finds the action that the context points to inside obj. It is called when the tree is
        /// built and again, through the value nodes, with the object being modified, so both
        /// objects must lead to the same action. A null result means there is no action, and
        /// GetTree then leaves the root without children.
        /// </summary>
        internal abstract IInputAction GetInputAction(IObject obj,
            IDiffGenericSnippetContext ctx);

        /// <summary>
        /// Check whether the node is handled by the parent.
        /// </summary>
        protected bool IsSelectionHandledByParent(IDiffGenericNodePair nodePair)
        {
            Debug.Assert(nodePair != null, "nodePair != null");
            // Either side is enough, so a pair in which the action exists on only one side is also
            // passed to the parent.
            if ((nodePair.Left as InputActionDiffNode) != null)
            {
                return true;
            }
            if ((nodePair.Right as InputActionDiffNode) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check whether the node is a SimpleAssignment.
        /// </summary>
        protected bool IsSimpleValueAssignment(IDiffGenericNodePair nodePair)
        {
            Debug.Assert(nodePair != null, "nodePair != null");
            var left = nodePair.Left as InputActionSimpleValueAssignmentNodeBase;
            var right = nodePair.Right as InputActionSimpleValueAssignmentNodeBase;
            // Both sides must be value nodes; a value that exists on only one side is not accepted
            // here.
            if (left != null && right != null)
            {
                // Root-Node has to be the same type, otherwise no accept
                var parent = GetInputActionNode(nodePair.Left);
                Debug.Assert(parent.Key != null, "parentNodes.Key != null");
                Debug.Assert(parent.Value != null, "parentNodes.Value != null");
                Debug.Assert(parent.Key.InputAction != null, "parentNodes.Key.InputAction != null");
                Debug.Assert(parent.Value.InputAction != null, "parentNodes.Value.InputAction != null");
                // Compares the concrete action classes found above the left node on each side. For
                // example, a value under an action of one class on the left and under an action of
                // another class on the right is rejected even though both nodes are value nodes.
                if (parent.Key.InputAction.GetType() == parent.Value.InputAction.GetType())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the ParentViewer.
        /// </summary>
        IDiffGenericViewer ParentViewer
        {
            get
            {
                // Walks up the provider chain, so a snippet provider nested under other snippet
                // providers still reaches the viewer of the nearest content provider.
                return InputsDiffUtils.GetParentViewer(this);
            }
        }

        /// <summary>
        /// Returns the InputActionDiffNode-Pair with ParentNode==node.
        /// </summary>
        KeyValuePair<InputActionDiffNode, InputActionDiffNode> GetInputActionNode(IDiffGenericNode node)
        {
            // Starts at the parent pair of the node and climbs while its left side is not an
            // action node. For example, for a value node under a category node under an action
            // node, the category pair is found first and skipped, and the action pair after it is
            // returned, left node as Key and right node as Value.
            Debug.Assert(node != null, "node != null");
            var parent = GetParentNodePair(node);
            // Look if the parent is an InputAction, otherwise we go in the tree up.
            while (parent != null && !(parent.Left as InputActionDiffNode != null))
            {
                // A pair may have only one side, so the climb continues from whichever side
                // exists.
                var nodeTemp = parent.Left != null ? parent.Left : parent.Right;
                Debug.Assert(nodeTemp != null, "nodeTemp != null");
                parent = GetParentNodePair(nodeTemp);
            }
            // The climb expects every value node to have an action node ancestor on both sides;
            // the casts below depend on that.
            Debug.Assert(parent != null, "parent != null");
            Debug.Assert(parent.Left as InputActionDiffNode != null, "parent.Left is InputActionDiffNode");
            Debug.Assert(parent.Right as InputActionDiffNode != null, "parent.Right is InputActionDiffNode");

            return new KeyValuePair<InputActionDiffNode, InputActionDiffNode> ((InputActionDiffNode)parent.Left, (InputActionDiffNode)parent.Right);
        }

        IInputActionDiffBehaviourOverride GetBehaviourOverrideIf(IDiffGenericNodePair nodePair)
        {
            Debug.Assert(nodePair != null, "nodePair != null");
            if (_duringOverride) return null;

            // When both sides carry an override, the one on the left node is used.
            IInputActionDiffBehaviourOverrideNode overrideLeft
                = nodePair.Left as IInputActionDiffBehaviourOverrideNode;
            if (overrideLeft != null)
            {
                return overrideLeft.BehaviourOverride;
            }
            IInputActionDiffBehaviourOverrideNode overrideRight
                = nodePair.Right as IInputActionDiffBehaviourOverrideNode;
            if (overrideRight != null)
            {
                return overrideRight.BehaviourOverride;
            }
            return null;
        }

        protected IDiffGenericNodePair GetParentNodePair(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");
            // Only the viewer knows the shape of the displayed tree, so parent lookups go through
            // it rather than through the nodes.
            IDiffGenericViewer viewer = ParentViewer;
            Debug.Assert(viewer != null, "viewer != null");
            return viewer.GetParentNode(node);
        }

        #region IDiffGenericContentProviderBlockAccept Members

        /// <summary>
        /// Checks in a fixed order: override first, then action pairs handed to the parent, then
        /// simple value pairs. Anything else, such as a pair of category nodes, is refused.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            // A pair with both sides null has nothing to accept.
            if (selection.Left == null && selection.Right == null)
            {
                return false;
            }

            IInputActionDiffBehaviourOverride specialBehaviour
                = GetBehaviourOverrideIf(selection);
            if (specialBehaviour != null)
            {
                return ForwardCanAcceptSingle(specialBehaviour, selection);
            }

            // Checked before the value test; a pair holding an action node on either side never
            // reaches the value test.
            if (IsSelectionHandledByParent(selection))
            {
                return _parent.CanAcceptSingle(selection);
            }
            else if (IsSimpleValueAssignment(selection))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same order as CanAcceptSingle. A pair with both sides null is not refused up
        /// front, but it finds no override, fails both tests and returns false.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            IInputActionDiffBehaviourOverride specialBehaviour
                = GetBehaviourOverrideIf(selection);
            if (specialBehaviour != null)
            {
                return ForwardAcceptSingle(specialBehaviour, selection);
            }

            if (IsSelectionHandledByParent(selection))
            {
                return _parent.AcceptSingle(selection);
            }
            else if (IsSimpleValueAssignment(selection))
            {
                // Fill values in the modifications table, which is applied in Finish.
                _modifications.AcceptValueModification(selection);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Blocks are accepted only through a behaviour override; without one the answer is false,
        /// and AcceptBlock then returns an empty sequence.
        /// </summary>
        public bool CanAcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            if (selection.Left == null && selection.Right == null)
            {
                return false;
            }

            IInputActionDiffBehaviourOverride specialBehaviour
                = GetBehaviourOverrideIf(selection);
            return specialBehaviour != null
                   && ForwardCanAcceptBlock(specialBehaviour, selection);
        }

        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            IInputActionDiffBehaviourOverride specialBehaviour
                = GetBehaviourOverrideIf(selection);
            if (specialBehaviour != null)
            {
                return ForwardAcceptBlock(specialBehaviour, selection);
            }

            // If override is not implemented, return an empty array.
            return new KeyValuePair<IDiffGenericNodePair, bool>[] { };
        }
        #endregion

        /// <summary>
        /// Each Forward method sets _duringOverride only for the duration of the override call and
        /// resets it in finally, so an exception thrown by the override does not leave the flag
        /// set.
        /// </summary>
        bool ForwardCanAcceptSingle(IInputActionDiffBehaviourOverride specialBehaviour,
                                    IDiffGenericNodePair selection)
        {
            Debug.Assert(specialBehaviour != null, "specialBehaviour != null");

            try
            {
                _duringOverride = true;
                return specialBehaviour.CanAcceptSingle(this, selection);
            }
            finally
            {
                _duringOverride = false;
            }
        }

        bool ForwardAcceptSingle(IInputActionDiffBehaviourOverride specialBehaviour,
                                 IDiffGenericNodePair selection)
        {
            Debug.Assert(specialBehaviour != null, "specialBehaviour != null");

            try
            {
                _duringOverride = true;
                return specialBehaviour.AcceptSingle(this, selection);
            }
            finally
            {
                _duringOverride = false;
            }
        }

        bool ForwardCanAcceptBlock(IInputActionDiffBehaviourOverride specialBehaviour,
                                   IDiffGenericNodePair selection)
        {
            Debug.Assert(specialBehaviour != null, "specialBehaviour != null");

            try
            {
                _duringOverride = true;
                return specialBehaviour.CanAcceptBlock(this, selection);
            }
            finally
            {
                _duringOverride = false;
            }
        }

        IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> ForwardAcceptBlock(
            IInputActionDiffBehaviourOverride specialBehaviour,
            IDiffGenericNodePair selection)
        {
            Debug.Assert(specialBehaviour != null, "specialBehaviour != null");

            try
            {
                _duringOverride = true;
                return specialBehaviour.AcceptBlock(this, selection);
            }
            finally
            {
                _duringOverride = false;
            }
        }
    }

    /// <summary>
    /// Provider for actions stored in a visual element's input configuration. The context supplies
    /// an element id, an event index and an action index, and the extended context can also supply
    /// a parent element id.
    /// </summary>
    [TypeGuid("{E3C699C5-8DA2-41D9-9E75-37D3EFB9B755}")]
    public class InputActionsFromVisuElementDiffSnippetProvider : InputActionsDiffSnippetProviderBase, IDiffGenericSnippetProvider
    {
        internal override IInputAction GetInputAction(IObject obj,
            IDiffGenericSnippetContext ctx)
        {
            IVisualObject visualObject = obj as IVisualObject;
            Debug.Assert(visualObject != null, "visualObject != null");
            IInputActionFromVisualElemDiffSnippetContext inputCtx = ctx as IInputActionFromVisualElemDiffSnippetContext;
            Debug.Assert(inputCtx != null, "inputCtx != null");
            
            // -1 means there is no parent element; only the extended context type can supply one.
            int iParentId = -1;
            if (inputCtx is IInputActionFromVisualElemDiffSnippetContext2)
            {
                iParentId = ((IInputActionFromVisualElemDiffSnippetContext2)inputCtx).ParentElementId;
            }
            
	        string stInstanceName = string.Empty;
            // A parent id together with an element id of -1 means the target is a sub-element
            // identified by instance name. The name is read by reflection from an InstanceName
            // property of the context, so that property has to exist on the context's class or the
            // call throws.
            if (iParentId != -1 && inputCtx.ElementId == -1)
            {
                //Mit InputActionInInstancesDiffSnippetProviderContext Context
                stInstanceName = (string)ctx.GetType().GetProperty("InstanceName").GetGetMethod().Invoke(ctx, null);
            }

            IVisualElem elem = FindElementById(iParentId, inputCtx.ElementId, visualObject.VisualElemList, stInstanceName);

            Debug.Assert(elem != null, "elem != null");
            IInputConfiguration inCfg = elem.InputConfiguration;
            // An event index past the end yields null, so GetTree builds a root without an action
            // child. The action index, by contrast, is expected to be in range.
            if (inCfg.InputEvents.Length <= inputCtx.EventNr) return null;
            IInputEvent ev = inCfg.InputEvents[inputCtx.EventNr];
            Debug.Assert(ev.Actions.Length > inputCtx.ActionNr, "ev.Actions.Length > inputCtx.ActionNr");
            return ev.Actions[inputCtx.ActionNr];
        }

        /// <summary>
        /// Searches a flattened view of the element list in two passes. Pass one takes the first
        /// element whose id is the parent id, if one is given, or else the element id. With a
        /// parent it then looks among that element's sub-elements for the element id, or for the
        /// instance name when the element id is -1, and returns the parent itself if nothing
        /// matches. For example, with parent 5, id -1 and a name, the result is element 5's
        /// sub-element with that name, or element 5. Pass two runs only when no element had the
        /// searched id.
        /// </summary>
        IVisualElem FindElementById(int iParentId, int iId, IVisualElemList vel, string stInstanceName)
        {
            IFlatVisualElementList flatVisualElementList = APEnvironment.CreateFlatVisualElementWrapper();
            flatVisualElementList.Initialize(vel);

            int iSuchId = iId;

            // Bestimmt welche ID gesucht wird (Parent oder Element)
            if (iParentId != -1) iSuchId = iParentId;

            foreach (IVisualElem a in flatVisualElementList)
            {
                IVisualElem6 e = a as IVisualElem6;
                // Only the first element with the searched id is considered, because the return at
                // the end of this loop body ends the search.
                if (e == null || e.Id != iSuchId) continue;
                if (iParentId != -1)
                {
                    IVisualElem8 p = e as IVisualElem8;
                    if (p != null)
                    {
                        IVisualElemList sub = null;
                        // Generic elements are asked through GetSubElementsIntern(true), and all
                        // other elements through GetSubElements.
                        GenericVisualElem ge = p as GenericVisualElem;
                        if (ge != null)
                        {
                            sub = ge.GetSubElementsIntern(true);
                        }
                        else
                        {
                            sub = p.GetSubElements();
                        }
                        foreach (IVisualElem b in sub)
                        {
                            IVisualElem6 se = b as IVisualElem6;
                            if (se != null)
                            {
                                if (iId != -1 && se.Id == iId)
                                {
                                    return se;
                                }
                                else if (iId == -1 && (!String.IsNullOrEmpty(stInstanceName)) && se.InstanceName.Equals(stInstanceName))
                                {
                                    return se;
                                }
                            }
                        }
                    }
                }
				return e;
            }
            // Alternative: Elem IDs von unter-Elem.
            foreach (IVisualElem a in flatVisualElementList)
            {
                // Reached only when pass one found no element with the searched id. Every
                // element's sub-elements are then checked for the element id, or for the instance
                // name when the element id is -1.
                IVisualElem8 p = a as IVisualElem8;
                if (p != null)
                {
                    IVisualElemList sub = null;
                    GenericVisualElem ge = p as GenericVisualElem;
                    if (ge != null)
                    {
                        sub = ge.GetSubElementsIntern(true);
                    }
                    else
                    {
                        sub = p.GetSubElements();
                    }
                    foreach (IVisualElem b in sub)
                    {
                        IVisualElem6 e = b as IVisualElem6;
                        if (e != null)
                        {
                            if (iId != -1 && e.Id == iId)
                            {
                                return e;
                            }
                            else if (iId == -1 && (!String.IsNullOrEmpty(stInstanceName)) && e.InstanceName.Equals(stInstanceName))
                            {
                                return e;
                            }
                        }
                    }
                }
            }
            // Null when neither pass matched; GetInputAction asserts that this does not happen.
            return null;
        }

        #region IDiffGenericSnippetProvider Members

        /// <summary>
        /// The root is a sentinel that is never shown. It holds at most one InputActionDiffNode,
        /// and none when GetInputAction returns null.
        /// </summary>
        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (!(ctx is IInputActionFromVisualElemDiffSnippetContext))
            {
                throw new ArgumentException(
                    "Implementation of IInputActionFromVisualElemDiffSnippetContext expected", "ctx");
            }

            InputActionsSentinelNode root = new InputActionsSentinelNode(this);
            IInputAction inputAction = GetInputAction(obj, ctx);
            if (inputAction != null)
            {
                root.AddChild(new InputActionDiffNode(this, ctx, inputAction));
            }
            return root;
        }
        #endregion
    }

    /// <summary>
    /// Provider for the action run by a hotkey. Initialize has to be called with a hotkeys
    /// configuration provider before GetTree, because GetHotkey reads the configuration through it.
    /// </summary>
    [TypeGuid("{3DFD2224-8690-4496-B5F4-764241F03952}")]
    public class InputActionsFromHotkeysDiffSnippetProvider : InputActionsDiffSnippetProviderBase,
                                                              IInputActionFromHotkeysDiffSnippetProvider
    {
        IHotkeysConfigurationProvider _hotkeysProvider;

        #region IInputActionFromHotkeysDiffSnippetProvider

        public void Initialize(object hotkeysProvider)
        {
            if (hotkeysProvider == null)
            {
                throw new ArgumentNullException("hotkeysProvider");
            }
            _hotkeysProvider = hotkeysProvider as IHotkeysConfigurationProvider;
            if (_hotkeysProvider == null)
            {
                throw new ArgumentException("Implementation of IHotkeysConfigurationProvider expected",
                                            "hotkeysProvider");
            }
        }
        #endregion

        internal override IInputAction GetInputAction(IObject obj,
            IDiffGenericSnippetContext ctx)
        {
            Debug.Assert(obj != null, "obj != null");
            IInputActionFromHotkeysDiffSnippetContext inputCtx = ctx as IInputActionFromHotkeysDiffSnippetContext;
            Debug.Assert(inputCtx != null, "inputCtx != null");
            // The hotkey id comes from the context, and the hotkey is expected to exist in the
            // configuration.
            IHotkeyInput hotkey = GetHotkey(obj, inputCtx.HotkeyId);
            Debug.Assert(hotkey != null, "hotkey != null");
            // Only hotkeys that run a standard action have an inner action to compare; for any
            // other kind of hotkey action the tree stays empty.
            IExecuteStandardAction executeInput = hotkey.InputAction as IExecuteStandardAction;
            if (executeInput == null)
            {
                return null;
            }
            return executeInput.InputAction;
        }


        #region IDiffGenericSnippetProvider Members

        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (!(ctx is IInputActionFromHotkeysDiffSnippetContext))
            {
                throw new ArgumentException(
                    "Implementation of IInputActionFromHotkeysDiffSnippetContext expected", "ctx");
            }

            // Builds the same tree shape as the visual element provider: a sentinel root with at
            // most one action node.
            InputActionsSentinelNode root = new InputActionsSentinelNode(this);
            IInputAction inputAction = GetInputAction(obj, ctx);
            if (inputAction != null)
            {
                root.AddChild(new InputActionDiffNode(this, ctx, inputAction));
            }
            return root;
        }
        #endregion

        IHotkeyInput GetHotkey(IObject obj, long id)
        {
            IHotkeysConfiguration cfg = _hotkeysProvider.GetHotkeysConfiguration(obj);
            Debug.Assert(cfg != null, "cfg != null");
            IHotkeyInput hk = cfg.GetHotkey(id);
            Debug.Assert(hk != null, "hk != null");
            return hk;
        }
    }

    /// <summary>
    /// Common node base. It keeps the owning provider, which is exposed through Provider and used
    /// by value nodes to resolve their action, and an ordered child list that is filled through
    /// AddChild.
    /// </summary>
    abstract class InputActionsDiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        protected readonly InputActionsDiffSnippetProviderBase _provider;
        readonly List<IDiffGenericNode> _children = new List<IDiffGenericNode>();

        protected InputActionsDiffNodeBase(InputActionsDiffSnippetProviderBase provider)
        {
            Debug.Assert(provider != null, "provider != null");
            _provider = provider;
        }

        internal void AddChild(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");
            _children.Add(node);
        }

        #region IDiffGenericNode Members

        /// <summary>
        /// Returns the live list rather than a copy, so callers also see children added later.
        /// </summary>
        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract string GetString();

        public virtual Icon Icon
        {
            get { return null; }
        }
        #endregion

        #region IDiffGenericNodeWithProvider Members

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }
        #endregion
    }

    /// <summary>
    /// Invisible root returned by GetTree. EqualsFlat is always false and GetString throws, so this
    /// node must not be compared or displayed like the other nodes.
    /// </summary>
    sealed class InputActionsSentinelNode : InputActionsDiffNodeBase
    {
        internal InputActionsSentinelNode(InputActionsDiffSnippetProviderBase provider)
            : base(provider)
        {
        }

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return false;
        }

        public override string GetString()
        {
            throw new InvalidOperationException("InputActionsSentinelNode must not be used for displaying to the user");
        }
        #endregion
    }

    abstract class InputActionTextNode : InputActionsDiffNodeBase
    {
        string _text;

        protected InputActionTextNode(InputActionsDiffSnippetProviderBase provider, string text)
            : base(provider)
        {
            Debug.Assert(text != null, "text != null");
            _text = text;
        }

        #region IDiffGenericNode Members

        public override string GetString()
        {
            return _text;
        }

        /// <summary>
        /// The text is ignored here: any two nodes of the same class match, so two category nodes
        /// with different names still compare as equal.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return other != null && other.GetType() == GetType();
        }
        #endregion
    }

    class InputActionCategoryNode : InputActionTextNode
    {
        internal InputActionCategoryNode(InputActionsDiffSnippetProviderBase provider, string category)
            : base(provider, category)
        {
        }
    }

    /// <summary>
    /// Adds the snippet context, which is kept so the node can resolve its action again later in a
    /// different object.
    /// </summary>
    abstract class InputActionModifiableDiffNodeBase : InputActionsDiffNodeBase
    {
        protected readonly IDiffGenericSnippetContext _ctx;

        protected InputActionModifiableDiffNodeBase(InputActionsDiffSnippetProviderBase provider,
                                           IDiffGenericSnippetContext ctx)
            : base(provider)
        {
            Debug.Assert(ctx != null, "ctx != null");
            _ctx = ctx;
        }

        /// <summary>
        /// Resolves the action through the provider with the stored context, so the lookup in a
        /// modifiable object follows the same path that was used when the tree was built.
        /// </summary>
        protected IInputAction GetInputAction(IObject obj)
        {
            return _provider.GetInputAction(obj, _ctx);
        }
    }

    abstract class InputActionSimpleValueAssignmentNodeBase : InputActionModifiableDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        internal InputActionSimpleValueAssignmentNodeBase(InputActionsDiffSnippetProviderBase provider,
                                                       IDiffGenericSnippetContext ctx)
            : base(provider, ctx)
        {
        }

        #region IDiffGenericNodeWithSimpleValue Members

        public abstract void AssignValue(IObject modifiableObject, object value);

        public abstract object Value { get; }
        #endregion
    }

    /// <summary>
    /// Leaf node for one value of an action. It holds the displayed value and a delegate that
    /// writes a value into an action.
    /// </summary>
    class InputActionSimpleValueAssignmentNode : InputActionSimpleValueAssignmentNodeBase, IDiffGenericNodeWithSimpleValue
    {
        InputActionValueAssignment _assignment;
        object _value;

        internal InputActionSimpleValueAssignmentNode(InputActionsDiffSnippetProviderBase provider,
                                                      IDiffGenericSnippetContext ctx,
                                                      object value,
                                                      InputActionValueAssignment assignment)
            : base(provider, ctx)
        {
            Debug.Assert(assignment != null, "assignment != null");
            _value = value;
            _assignment = assignment;
        }

        #region IDiffGenericNode Members

        /// <summary>
        /// Matches only another node of this class or of a subclass whose value is equal by
        /// Object.Equals; two null values also match.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            InputActionSimpleValueAssignmentNode other = other_ as InputActionSimpleValueAssignmentNode;
            return other != null && Object.Equals(other._value, _value);
        }

        public override string GetString()
        {
            return GetString(_value);
        }

        /// <summary>
        /// Null is shown as an empty string. Subclasses can change the displayed text without
        /// affecting comparison, which uses the raw value.
        /// </summary>
        protected virtual string GetString(object value)
        {
            if (value == null)
            {
                return String.Empty;
            }
            return value.ToString();
        }
        #endregion

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// The action is looked up in modifiableObject, not in the object the tree was built from,
        /// and the value that is passed in gets written rather than this node's own value.
        /// </summary>
        public override void AssignValue(IObject modifiableObject, object value)
        {
            IInputAction action = GetInputAction(modifiableObject);
            Debug.Assert(action != null, "action != null");
            _assignment(action, value);
        }

        public override object Value
        {
            get { return _value; }
        }
        #endregion
    }

    /// <summary>
    /// Works like the plain value node, but produces the displayed text through a supplied format
    /// delegate; comparison and assignment are unchanged.
    /// </summary>
    class InputActionSimpleValueAssignmentNodeFormattable : InputActionSimpleValueAssignmentNode
    {
        InputActionValueFormat _format;

        internal InputActionSimpleValueAssignmentNodeFormattable(InputActionsDiffSnippetProviderBase provider,
                                                                 IDiffGenericSnippetContext ctx,
                                                                 object value,
                                                                 InputActionValueAssignment assignment,
                                                                 InputActionValueFormat format)
            : base(provider, ctx, value, assignment)
        {
            Debug.Assert(format != null, "format != null");
            _format = format;
        }

        protected override string GetString(object value)
        {
            return _format(value);
        }
    }

    static class InputsDiffUtils
    {
        /// <summary>
        /// Climbs from the given provider through the Parent links of snippet providers until it
        /// reaches a content provider, then returns that provider's viewer. It returns null if a
        /// link in the chain is null.
        /// </summary>
        static internal IDiffGenericViewer GetParentViewer(IDiffGenericContentProviderBase provider)
        {
            Debug.Assert(provider != null, "provider != null");
            IDiffGenericContentProviderBase parent = provider;
            while (parent != null)
            {
                if (parent is IDiffGenericContentProvider)
                {
                    return ((IDiffGenericContentProvider)parent).ParentViewer;
                }
                else if (parent is IDiffGenericSnippetProvider)
                {
                    parent = ((IDiffGenericSnippetProvider)parent).Parent;
                    continue;
                }
            }
            return null;
        }
    }
}

/*
 * Walks the type-node tree of one visual element and records in a dynamic-instances list what has
 * to be instanced at runtime: non-empty text strings, complex-init providers, non-empty dynamic
 * arrays, visualization references, targets of multiple-usage pointers and animation function
 * blocks reached through a pointer. Pointer, array, structured and dynamic-array nodes recurse
 * into their children, so a single Accept on a root drives the whole walk. Two parallel stacks
 * hold the enclosing animation context, and a flag raised by triggering basic nodes inside an
 * animation block decides, when that block closes directly under a pointer, whether the pointer
 * gets an instance and of which type. The visit methods read the element, index and tree set
 * through CurrentElement and SetTypeNodeTree, so those setters run before a walk for their values
 * to apply. Text-list enumerations found on the way are also written back into related nodes of
 * the tree.
 */
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition;
using PELTELOR.ElreVia.TextList;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Stacks, the used-animation flag and the set of extra trigger nodes live on the instance, so
    /// context carries from one visited node to the next and across calls.
    /// </summary>
    internal class FindDynamicInstancesVisitor : ITypeNodeVisitor
    {
        /// <summary>
        /// Values are pushed on _FlagStack; INVALID is never pushed and only comes back from
        /// PeekAnimationType when the stack is empty.
        /// </summary>
        enum AnimationType
        {
            INVALID,
            POINTER_TO_ANIM,
            ANIMATION,
        }

        /// <summary>
        /// Only cgContext is checked here; the other arguments are stored as given, and the client
        /// animation builder, inputs and name helper are null-checked at their uses.
        /// </summary>
        internal FindDynamicInstancesVisitor(CodeGenContext cgContext, DynamicInstancesList_Base instancesInfo, CodeGenerationInputs inputsGeneration, IInstanceNameHelper elementInstanceNameHelper, ClientAnimationBuilder optClientAnimations = null)
        {
            if (cgContext == null)
            {
                throw new ArgumentNullException("cgContext");
            }

            _cgContext = cgContext;
            _elementInstanceNameHelper = elementInstanceNameHelper;
            _inputsGeneration = inputsGeneration;
            _InstancesInfo = instancesInfo;
            _optClientAnimations = optClientAnimations;
        }

        /// <summary>
        /// The same list object passed to the constructor, filled in place by the visit methods.
        /// </summary>
        public DynamicInstancesList_Base UsedDynamicInstances
        {
            get
            {
                return _InstancesInfo;
            }
        }

        /// <summary>
        /// assigne nested element infos from found dyn:instances to 
        /// client animation.
        /// 
        /// Ideally do this before each element visited.
        /// As we currently find nested elements only once for an element,
        /// it is sufficient to do this late.
        /// </summary>
        public void AssignNestedElementInfo()
        {
            // Without a client animation builder nothing is assigned.
            if (_optClientAnimations != null)
                _optClientAnimations.NestedElements = UsedDynamicInstances.NestedElements;
        }

        internal void SetTextAssignmentList(TextAssignmentList textAssignmentList)
        {
            _textAssignmentList = textAssignmentList;
        }

        /// <summary>
        /// A null configuration leaves the earlier complex inputs in place. The tree is what
        /// text-list lookups, dynamic-array registration and real-coordinate lookups search.
        /// </summary>
        internal void SetTypeNodeTree(ITypeNodeTree typeNodeTree, IInputConfiguration inputConfiguration)
        {
            _typeNodeTree = typeNodeTree;

            if (inputConfiguration != null)
                _complexInputs = inputConfiguration.ComplexInputs;
        }

        /// <summary>
        /// Leaf handler: the checks below are independent, so one node can be a text string, a
        /// complex-init provider and an animation trigger at once.
        /// </summary>
        public void visit(IBasicTypeNode node)
        {
            // CD0000008207
            if (Utilities.NodeHasOldAttribute(node, CommonAttributes.AllocateText, "AllocateText"))
            {
                HandleTextStringNode(node);
            }

            if (_optClientAnimations != null && _optClientAnimations.IsStaticAngle(node))
            {
                // Static-angle nodes go to the client animation builder, which decides itself
                // whether to add them.
                _optClientAnimations?.TryAddDynamicInstance(node);
            }

            if (Utilities.NodeHasOldAttribute(node, CommonAttributes.ComplexElementInitProvider, "ComplexElementInitProvider"))
            {
                // Recorded against the current element; table-base data arrays also have their
                // text-list enumeration handled.
                _InstancesInfo.AddComplexInitInstance(_currentVisualElem, node);

                if (node.Attributes.HasAttribute("TableBaseElementDataArray"))
                    HandleTextListEnumeration(node, _typeNodeTree);
            }

            // Only when the innermost context is an animation block: a triggering node sets
            // _usedAnimation, which visit(IStructuredTypeNode) reads when that block closes.
            if (_FlagStack.Count > 0 && (AnimationType)_FlagStack.Peek() == AnimationType.ANIMATION)
            {
                if (InputVariableConfiguredUtitlity.NodeTriggersAnimation(node, true, _complexInputs))
                {
                    _usedAnimation = true;
                    HandleTextListEnumeration(node, _typeNodeTree);
                }
                else if (_additionalAnimationNodes.Contains(node))
                {
                    _usedAnimation = true;
                    _additionalAnimationNodes.Remove(node);
                }
            }
        }

        /// <summary>
        /// Acts only when the node value is an ITextListEnumerationInfo, and picks its case by
        /// attributes of the tree root: integer combo boxes register extra trigger nodes, array or
        /// table roots write into a text-change array node, and any other root writes the
        /// enumeration type name into a sibling.
        /// </summary>
        private void HandleTextListEnumeration(IBasicTypeNode node, ITypeNodeTree tnt)
        {
            ITextListEnumerationInfo enumInfo = node.Value as ITextListEnumerationInfo;
            if (enumInfo != null)
            {
                ITypeNode rootNode = GetRootNode(node);
                if (rootNode.Attributes.HasAttribute("ComboBoxIntegerAnalyzeNumVar")) // this element of this type, only this element, but all together
                {
                    // First node in the tree carrying the attribute; the children of its first
                    // child that carry Textlistname become extra animation triggers. If no such
                    // node exists, nothing else happens because the other cases are else branches.
                    ITypeNode arrayNode = GetOtherNodeByAttribute(tnt, "ComboBoxIntegerVisuStructDynamicTexts");
                    if (arrayNode != null)
                    {
                        ITypeNode children = arrayNode.GetChild(0);
                        for (int i = 0; i < children.ChildCount; i++)
                        {
                            IBasicTypeNode child = children.GetChild(i) as IBasicTypeNode;
                            if (child != null && child.Attributes.HasAttribute("Textlistname"))
                                _additionalAnimationNodes.Add(child);
                        }

                        return;
                    }
                } else if (rootNode.Attributes.HasAttribute("ComboBoxArrayAnalyzeNumVar") ||
                        rootNode.Attributes.HasAttribute("TableBaseElementDataArray") ||
                        (CompilerVersions.GE_V35_17 && rootNode.Attributes.HasAttribute("TableColumns")))
                {
                    // In 3.5.13 there was a change: BadArrayIndexManagement was inserted. Before there was no dynamic text array
                    // see CD 0000029542 for the case that the implementation type of WINCE_ARMV4T_2_0 is older (without BadArrayIndexManagement) than 3.5.13
                    if (CompilerVersions.GE_V35_13)
                    {
                        // Searched in the whole tree first, in the tree's enumeration order.
                        ITypeNode textListDynamicArray = GetOtherNodeByAttribute(tnt, "VisuElemsWinControlsVisuTableElementsTextChanges");

                        // CD0000042792: Text liste fehlt
                        // case when type node for Visu Element is not used yet, but in parent, see ComboBoxTable
                        if (textListDynamicArray == null && Utilities.GetCurrentVisuElemBaseVersion() >= new Version("3.5.18.0"))
                        {
                            // Fallback walks up from the node's parent and checks the direct
                            // children of each ancestor; the nearest ancestor with a match wins
                            // and the loops stop there.
                            bool foundIt = false;
                            for (ITypeNode tn = node.Parent; tn != null && !foundIt; tn = tn.Parent)
                            {
                                for (int i = 0, iEnd = tn.ChildCount; i < iEnd; i++)
                                {
                                    ITypeNode child = tn.GetChild(i);
                                    if (child.Attributes.HasAttribute("VisuElemsWinControlsVisuTableElementsTextChanges"))
                                    {
                                        textListDynamicArray = child;
                                        foundIt = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // If no node was found or it is not a basic node, nothing is written.
                        IBasicTypeNode textListArrayNode = textListDynamicArray as IBasicTypeNode;
                        if (textListArrayNode != null)
                        {
                            // CD0000039749 - at least for combobox it goes wrong
                            if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version("3.5.18.0") 
                                && CurrentElement.ElementName.Equals("ComboBoxTable"))
                            {
                                textListArrayNode.Value = enumInfo.Type.ToString();
                            }
                            // mask type of textlist is set to "ITextlistEnumerationInfo"
                            // from VisuR5104 is the enumType used, before NaTextLists
                            // but since V3.5.17 VisuElemTypes.VisuElemsWinControlsVisuTableElementsTextChanges.
                            // is struct - see MakeTextChangeArray where RootAttributes.Key.DataUsingTextListEnum is checked
                            else
                            {
                                // Under the newer compiler, table roots get the enumeration info
                                // object itself; every other case gets the type name as a string.
                                if (CompilerVersions.GE_V35_17 && 
                                    (rootNode.Attributes.HasAttribute("TableColumns") || // case for ContextualTable and extended List Element
                                     rootNode.Attributes.HasAttribute("TableBaseElementDataArray")))
                                {
                                    textListArrayNode.Value = enumInfo;
                                }
                                else
                                {
                                    textListArrayNode.Value = enumInfo.Type.ToString();
                                }
                            }

                            // For table elements this overrides whatever was assigned above with
                            // the text-list name.
                            if (enumInfo is ITextListEnumerationInfo2)
                            {
                                // In this case we need the full name for the textlist that is assigned to the instance where the textlist comes from
                                ITextListEnumerationInfo2 info2 = enumInfo as ITextListEnumerationInfo2;
                                if (info2.IsForTableElement)
                                    textListArrayNode.Value = info2.TextlistName; 
                            }
                        }
                    }
                }
                else
                {
                    // Default case: the first sibling with TextListEnumName gets the type name,
                    // and later siblings are left alone.
                    ITypeNode parentNode = node.Parent;
                    if (parentNode != null)
                    {
                        for (int i = 0; i < parentNode.ChildCount; i++)
                        {
                            IBasicTypeNode child = parentNode.GetChild(i) as IBasicTypeNode;
                            if (child != null && child.Attributes.HasAttribute("TextListEnumName"))
                            {
                                child.Value = enumInfo.Type.ToString();
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the root node from given node as parameter.
        /// </summary>
        /// <param name="node">the node</param>
        /// <returns>rootnode</returns>
        private static ITypeNode GetRootNode(ITypeNode node)
        {
            // Follows parent links to the top; the node passed in must not be null.
            while (node.Parent != null)
            {
                node = node.Parent;
            }

            return node;
        }

        /// <summary>
        /// Returns the first match in TypeNodes order, or null for an empty attribute name, no tree
        /// or no match.
        /// </summary>
        private static ITypeNode GetOtherNodeByAttribute(ITypeNodeTree tnt, string stAttribute)
        {
            if (!string.IsNullOrEmpty(stAttribute) && tnt != null)
            {
                foreach (ITypeNode tn in tnt.TypeNodes)
                {
                    if (tn.Attributes.HasAttribute(stAttribute))
                    {
                        return tn;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The pointer context is pushed before the children are visited and popped after, so an
        /// animation block below sees it as its enclosing entry; the push and pop must stay
        /// balanced.
        /// </summary>
        public void visit(IPointerTypeNode node)
        {
            // since V3.5.13, we need to remember that the following structure is used inside
            // of an attribute
            if (node.IsPointerToAnimation)
            {
                Push(AnimationType.POINTER_TO_ANIM, node);
            }

            if (Utilities.NodeHasOldAttribute(node, CommonAttributes.MultipleUsage, "MultipleUsage"))
            {
                // The pointer's target is registered before its children are visited.
                HandleMultipleUsagePointerNode(node);
            }

            foreach (ITypeNode child in node)
            {
                child.Accept(this);
            }

            if (node.IsPointerToAnimation)
            {
                Pop();
            }
        }

        /// <summary>
        /// Arrays add nothing themselves; only their elements are visited.
        /// </summary>
        public void visit(IArrayTypeNode node)
        {
            foreach (ITypeNode child in node)
            {
                child.Accept(this);
            }
        }

        public void visit(IStructuredTypeNode node)
        {
            if (node.IsAnimationFb)
            {
                // Pushing ANIMATION lets basic nodes inside the block raise _usedAnimation.
                Push(AnimationType.ANIMATION, node);
            }

            foreach (ITypeNode child in node)
            {
                child.Accept(this);
            }

            if (node.IsAnimationFb)
            {
                // Popping first makes the peek below see the enclosing context, so only a block
                // whose immediate outer entry is a pointer to animation gets registered.
                Pop();

                if (_usedAnimation && PeekAnimationType() == AnimationType.POINTER_TO_ANIM)
                {
                    // The top of _TypeStack belongs to the POINTER_TO_ANIM entry just peeked, so
                    // it is that pointer node.
                    IPointerTypeNode pn = PeekTypeNode() as IPointerTypeNode;
                    Debug.Assert(pn != null);

                    // The client animation builder is tried first; false when it is absent or does
                    // not take the block.
                    bool bAnimationAdded = _optClientAnimations?.TryAddDynamicInstance(node, pn) ?? false;

                    if (!bAnimationAdded)
                    {
                        string stType;

                        // Tap-aware derivation is used only when the element is a tap element;
                        // with a real-coordinates parent the replacer is looked up and then
                        // prefixed with the namespace of the tap type, not of the replacer.
                        if (node.Attributes.HasAttribute("tapawarenessderivation") && _inputsGeneration != null && _inputsGeneration.IsTapElement(_currentVisualElem))
                        {
                            if (node.Parent.Attributes.HasAttribute("UseRealCoordinatesPaintFb"))
                            {
                                stType = GetRealCoordinatesValueOrDefault(node, bTapAwareValue: true);
                                string stTapType = node.Attributes.GetAttributeValue("tapawarenessderivation");
                                stType = _cgContext.OptionalTypesMap.GetNamespacePrefix(stTapType) + stType;
                            }
                            else
                            {
                                stType = node.Attributes.GetAttributeValue("tapawarenessderivation");
                                stType = _cgContext.OptionalTypesMap.GetNamespacePrefix(stType) + stType;
                            }
                        }
                        else if (node.Parent.Attributes.HasAttribute("UseRealCoordinatesPaintFb"))
                        {
                            // Non-tap real-coordinates case; GetRealCoordinatesValueOrDefault
                            // already adds the prefix where one exists.
                            stType = GetRealCoordinatesValueOrDefault(node, bTapAwareValue: false); // default paint fb
                        }
                        else
                        {
                            stType = Utilities.GetTypeWithOptionalNamespacePrefix(node, _cgContext.OptionalTypesMap);
                        }

                        // Registered with the pointer as the instance and the chosen block type as
                        // its type name.
                        _InstancesInfo.AddDynamicInstance(pn, stType);
                    }
                }

                // Reset after every animation FB not nested directly in another, instanced or not,
                // so a trigger found inside one FB never marks the next sibling FB as used.
                if (PeekAnimationType() != AnimationType.ANIMATION)
                    _usedAnimation = false;
            }
        }

        /// <summary>
        /// Only non-empty dynamic arrays are registered, but the children are visited either way.
        /// </summary>
        public void visit(IDynamicArrayNode node)
        {
            if (node.ChildCount > 0)
            {
                _InstancesInfo.AddDynamicInstanceArray(node, _typeNodeTree);
            }

            foreach (ITypeNode child in node)
            {
                child.Accept(this);
            }
        }

        /// <summary>
        /// Leaf: the visualization is recorded with the current element index or ID and not
        /// descended into.
        /// </summary>
        public void visit(IVisualizationNode node)
        {
            _InstancesInfo.AddVisualizationNodeInstance(node, CurrentElementNumberOrID);
        }

        /// <summary>
        /// Reads the node name stored on the parent, and if that node is a basic node whose value
        /// is true, returns the replacer type; otherwise falls back to the node's own type or its
        /// tap-aware derivation.
        /// </summary>
        private string GetRealCoordinatesValueOrDefault(IStructuredTypeNode node, bool bTapAwareValue)
        {
            string tmpResult;

            string stFillFbName = node.Parent.Attributes.GetAttributeValue("UseRealCoordinatesPaintFb");

            ITypeNode sizepositionReplacerNode = FindNodeFromRootByName(stFillFbName);

            if (sizepositionReplacerNode != null && sizepositionReplacerNode is IBasicTypeNode 
                && ((IBasicTypeNode)sizepositionReplacerNode).Value != null
                && (bool)((IBasicTypeNode)sizepositionReplacerNode).Value)
            {
                // Only place in this class that raises the flag; it stays set until the caller
                // resets it through ElementUsesRealCoordinatesPaintCommands.
                _ElementUsesRealCoordinatesPaintCommands = true;

                if (!bTapAwareValue)
                {
                    // Without this attribute the non-tap case falls through to the default type
                    // below.
                    if (node.Attributes.HasAttribute("RealCoordinatesPaintFb"))
                    {
                        string stReplacer = node.Attributes.GetAttributeValue("RealCoordinatesPaintFb");

                        tmpResult = stReplacer;

                        if (_cgContext.OptionalTypesMap != null)
                        {
                            // is it necessary to use the replacers type as key - for preventing "SelectPressed pkG" - type is basically "null" here
                            string key = _cgContext.OptionalTypesMap.GetNamespacePrefix(node.Type.Name);

                            if (key != null)
                                tmpResult = key + stReplacer;
                        }

                        return tmpResult;
                    }
                }
                else if (node.Attributes.HasAttribute("RealCoordinatesTapAwareFb"))
                {
                    tmpResult = node.Attributes.GetAttributeValue("RealCoordinatesTapAwareFb");
                    return tmpResult;
                }
            }

            // Default: prefixed type name for ordinary blocks, bare derivation name for tap-aware
            // ones, which the caller prefixes.
            if (!bTapAwareValue)
                tmpResult = Utilities.GetTypeWithOptionalNamespacePrefix(node, _cgContext.OptionalTypesMap);
            else
                tmpResult = node.Attributes.GetAttributeValue("tapawarenessderivation");

            return tmpResult;
        }

        /// <summary>
        /// Find by StName an Node in the TypeNodeTree
        /// </summary>
        /// <param name="stName">the type name that has to be found</param>
        /// <returns></returns>
        private ITypeNode FindNodeFromRootByName(string stName)
        {
            // Null when no tree has been set.
            ITypeNode tmpResult = null;
            if (_typeNodeTree != null)
            {
                tmpResult = Utilities.FindTypeNodeByName(_typeNodeTree, stName);
                return tmpResult;
            }
            return tmpResult;
        }

        /// <summary>
        /// Setting the element also looks up its flat entry, hands that entry to the client
        /// animation builder, caches the element index or ID and loads its input configuration.
        /// </summary>
        public IVisualElem CurrentElement
        {
            set
            {
                Debug.Assert(value != null);
                _currentVisualElem = value;

                FlatVisualElementEntry entry = _cgContext.AllElementsFlat.FindElementEntry(_currentVisualElem);
                if (_optClientAnimations != null)
                    _optClientAnimations.CurrentFlatVisualElementEntry = entry;

                // A null index or ID is what text-string and visualization records receive when
                // the element is not in the flat list.
                _visualElemIndexOrID = entry != null ? entry.ElementIndexOrID : null;

                _currentInputConfig = Utilities.GetInputConfiguration(_currentVisualElem, _cgContext.DescriptionTrees);
            }

            get
            {
                return _currentVisualElem;
            }
        }

        /// <summary>
        /// Raised by GetRealCoordinatesValueOrDefault; the caller reads and resets it per element.
        /// </summary>
        public bool ElementUsesRealCoordinatesPaintCommands
        {
            get { return _ElementUsesRealCoordinatesPaintCommands; }
            set { _ElementUsesRealCoordinatesPaintCommands = value; }
        }

        /// <summary>
        /// Both stacks move together, so the top of _TypeStack is always the node of the top flag.
        /// </summary>
        private void Push(AnimationType type, ITypeNode node)
        {
            _FlagStack.Push(type);
            _TypeStack.Push(node);
        }

        private void Pop()
        {
            _FlagStack.Pop();
            _TypeStack.Pop();
        }

        /// <summary>
        /// INVALID on an empty stack lets callers peek outside any animation context.
        /// </summary>
        private AnimationType PeekAnimationType()
        {
            if (_FlagStack.Count == 0)
                return AnimationType.INVALID;

            return (AnimationType)_FlagStack.Peek();
        }

        /// <summary>
        /// Stack.Peek throws on an empty stack; the only caller runs after PeekAnimationType
        /// returned POINTER_TO_ANIM, so an entry exists.
        /// </summary>
        private ITypeNode PeekTypeNode()
        {
            return (ITypeNode)_TypeStack.Peek();
        }

        private void HandleMultipleUsagePointerNode(IPointerTypeNode node)
        {
            // Registers the pointer's single target node.
            _InstancesInfo.MultipleUsages.AddInstanceIfNeeded(GetPointerChildNode(node));
        }

        /// <summary>
        /// Only non-empty string values count; a null, empty or non-string value is ignored.
        /// </summary>
        private void HandleTextStringNode(IBasicTypeNode node)
        {
            Debug.Assert(node != null);

            string stTextStr = node.Value as String;
            if (stTextStr != null && stTextStr.Length > 0)
            {
                _InstancesInfo.AddTextstringInstance(node, stTextStr, CurrentElementNumberOrID);

                // A text assignment is added only when a list was set, the path is a text variable
                // and an element is current.
                if (_textAssignmentList != null && TextAssignment.IsTextVariable(node.CompletePath) && CurrentElement != null)
                {
                    // Text and tooltip ID nodes are flagged so the assignment is treated as an ID
                    // text.
                    bool isIDText = node.Attributes.HasAttribute("TextIdNode") || node.Attributes.HasAttribute("TooltipIdNode");
                    // With a name helper under the newer compiler the array instance name is used,
                    // otherwise the element's plain instance name.
                    if (_elementInstanceNameHelper != null && CompilerVersions.GE_V32_0_4)
                        _textAssignmentList.Add(new TextAssignment(_elementInstanceNameHelper.GetArrayInstanceName(_currentVisualElem.InstanceName), node.CompletePath, stTextStr, isIDText));
                    else
                        _textAssignmentList.Add(new TextAssignment(_currentVisualElem.InstanceName, node.CompletePath, stTextStr, isIDText));
                }
            }
        }


        /// <summary>
        /// A pointer is expected to enumerate exactly one child; the asserts check this in debug
        /// builds only, and the first child is returned.
        /// </summary>
        private ITypeNode GetPointerChildNode(IPointerTypeNode node)
        {
            IEnumerator e = node.GetEnumerator();

            bool istTrue = e.MoveNext();
            Debug.Assert(istTrue);

            ITypeNode c = (ITypeNode)e.Current;

            istTrue = !(e.MoveNext());
            Debug.Assert(istTrue);

            return c;
        }

        private VisualElemIndexOrID CurrentElementNumberOrID
        {
            get
            {
                return _visualElemIndexOrID;
            }
        }
        
        /// <summary>
        /// Non-generic stacks hold boxed AnimationType values and nodes, cast back when peeked.
        /// </summary>
        private Stack _FlagStack = new Stack();
        private Stack _TypeStack = new Stack();

        /// <summary>
        /// Filled by the integer combo-box case and drained as the nodes trigger an animation.
        /// </summary>
        private HashSet<ITypeNode> _additionalAnimationNodes = new HashSet<ITypeNode>();

        private DynamicInstancesList_Base _InstancesInfo;
        /// <summary>
        /// Raised by a triggering node inside an animation block and cleared after a block that is
        /// not nested directly in another.
        /// </summary>
        private bool _usedAnimation;
        private IVisualElem _currentVisualElem;
        private IInputConfiguration _currentInputConfig;
        private VisualElemIndexOrID _visualElemIndexOrID;
        private CodeGenContext _cgContext;
        private ClientAnimationBuilder _optClientAnimations;
        private IInstanceNameHelper _elementInstanceNameHelper = null;
        private TextAssignmentList _textAssignmentList = null;
        private bool _ElementUsesRealCoordinatesPaintCommands;
        private ITypeNodeTree _typeNodeTree;
        private IComplexInput[] _complexInputs;
        private CodeGenerationInputs _inputsGeneration;
    }
}

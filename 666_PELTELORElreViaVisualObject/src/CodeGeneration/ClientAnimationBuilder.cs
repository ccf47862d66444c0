/*
 * Generates client-side animation code for visual elements while their type-node trees are walked.
 * Push and Pop keep a stack of member-access expressions from the element's animation data down to
 * the current node, and Handle and TryAddDynamicInstance decide per node whether it is swallowed.
 * Every result is stored in a ClientAnimation record per element, chosen by
 * CurrentFlatVisualElementEntry, which must be set (with NestedElements for nested elements)
 * before any node is handled. After traversal, AddDynamicInstances must run before InitStatements
 * is read, because it inserts the address assignment at the front of each record's init list;
 * UpdateStatements appends each element's duration and bring-to-foreground configuration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Holds traversal state across many elements, so one instance accumulates records for every
    /// element it is shown and emits them together.
    /// </summary>
    internal class ClientAnimationBuilder
    {
        /// <summary>
        /// Marker text searched for in generated statement strings; static-angle targets are
        /// rewritten to end in it so the angle becomes an interior rotation.
        /// </summary>
        public const string ROTATEINTERIORBY = ".RotateInteriorBy";
        /// <summary>
        /// Substring of a static-angle assignment target that TryAddUpdateAssignment replaces with
        /// ROTATEINTERIORBY.
        /// </summary>
        public const string STATIC_ANGLE = ".m_iAngle";
        private CodeGenContext _context;
        /// <summary>
        /// Keyed by element, filled lazily through CurrentClientAnimation; InitStatements and
        /// UpdateStatements emit records in this dictionary's enumeration order.
        /// </summary>
        private Dictionary<IVisualElem, ClientAnimation> _clientAnimations = new Dictionary<IVisualElem, ClientAnimation>();
        /// <summary>
        /// Top is the access expression for the node being visited; the stack is empty outside
        /// animation data, and then Push appends nothing and TryAddUpdateAssignment does nothing.
        /// </summary>
        private Stack<IExpression> _instancePath = new Stack<IExpression>();
        /// <summary>
        /// Only read for elements that have a nested-element parent, to find the container's
        /// children array name.
        /// </summary>
        private IEnumerable<NestedElementChildInfo> _nestedElements;
        /// <summary>
        /// Selects which element record, index and array every generated expression refers to.
        /// </summary>
        private FlatVisualElementEntry _currentFlatVisualElementEntry;

        public ClientAnimationBuilder(CodeGenContext context)
        {
            _context = context;
        }

        public IEnumerable<NestedElementChildInfo> NestedElements
        {
            set => _nestedElements = value;
        }

        /// <summary>
        /// Elements inside a nested container are addressed in that container's own array, so they
        /// use ElementIndexNested instead of the flat ElementIndex.
        /// </summary>
        public int CurrentElemIndex
        {
            get
            {
                if(_currentFlatVisualElementEntry.Element is IVisualElem13 { NestedElementParent: not null })
                {
                    return _currentFlatVisualElementEntry.ElementIndexNested;
                }
                else
                {
                    return _currentFlatVisualElementEntry.ElementIndex;
                }
                
            }
        }

        /// <summary>
        /// Name of the array the current element lives in: the fixed top-level name, or for nested
        /// elements the container's children array.
        /// </summary>
        public string ClientObjectArray
        {
            get
            {
                if (_currentFlatVisualElementEntry.Element is IVisualElem13 { NestedElementParent: not null })
                {
                    Debug.Assert(_nestedElements != null, $"{nameof(_nestedElements)} != null");
                    foreach (var nestedElement in _nestedElements)
                    {
                        // Matches the current entry's ContainerElement with == against each nested
                        // entry; the first match wins.
                        if (nestedElement.NestedElement == _currentFlatVisualElementEntry.ContainerElement)
                        {
                            return nestedElement.ChildrenClientObjectArrayVarName;
                        }
                    }
                    // An empty name results when no nested entry matches the container, and the
                    // generated array access then has no array name.
                    return string.Empty;
                }
                else
                {
                    return "_clientObjectArray";
                }
            }
        }

        /// <summary>
        /// Same lookup as ClientObjectArray but for any element, matching its NestedElementParent
        /// instead of the current entry's container, so it still works after traversal when the
        /// current entry may be a different element.
        /// </summary>
        public string GetClientObjectArray(IVisualElem elem)
        {
            if (elem is IVisualElem13 { NestedElementParent: not null })
            {
                Debug.Assert(_nestedElements != null, $"{nameof(_nestedElements)} != null");
                var contElement = (elem as IVisualElem13)?.NestedElementParent;
                foreach (var nestedElement in _nestedElements)
                {
                    if (nestedElement.NestedElement == contElement)
                    {
                        return nestedElement.ChildrenClientObjectArrayVarName;
                    }
                }
                return string.Empty;
            }
            else
            {
                return "_clientObjectArray";
            }
        }

        public FlatVisualElementEntry CurrentFlatVisualElementEntry
        {
            get => _currentFlatVisualElementEntry;
            set => _currentFlatVisualElementEntry = value;
        }

        /// <summary>
        /// Extends the instance path for a node. An animation-data or static-angle node starts a
        /// new root path; any other node is appended to the current top only while a path is open,
        /// so nodes outside animation data push nothing.
        /// </summary>
        public void Push(ITypeNode node)
        {
            if (!TryCreateInstancePath(node))
            {
                if (_instancePath.Count > 0)
                {
                    string nodeName = node.Name;
                    // Only the exact names iX and iY are renamed; every other name is used
                    // unchanged.
                    if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 16, 0)) // from 3.5.16.0 the names have been changed to shorter one on visu side (for reducing symbol file size)
                    {
                        if (nodeName == "iX")
                        {
                            nodeName = "rX";
                        }
                        if (nodeName == "iY")
                        {
                            nodeName = "rY";
                        }
                    }
                    // For example, with top expression E and node iX on a new enough version, E.rX
                    // is pushed.
                    IExpression expr = LMBuilder.CreateCompoAccessExpression(null, _instancePath.Peek(), LMHelp.CreateVarExpr(nodeName));
                    // Pointer nodes are dereferenced so their children are accessed on the pointee
                    // rather than on the pointer.
                    if (node is IPointerTypeNode)
                    {
                        expr = LMBuilder.CreateDeRefAccessExpression(null, expr);
                    }
                    _instancePath.Push(expr);
                }
            }
        }

        /// <summary>
        /// Push does not always push, so an unbalanced Pop on an empty stack is ignored instead of
        /// throwing.
        /// </summary>
        public void Pop()
        {
            if (_instancePath.Count > 0)
            {
                _instancePath.Pop();
            }
        }

        /// <summary>
        /// Returns true when the node was swallowed. Init handling runs first; it returns false for
        /// static-angle and real-drawing nodes, so a static-angle node also reaches
        /// TryAddUpdateAssignment in the same call.
        /// </summary>
        public bool Handle(ITypeNode node)
        {
            if(TryInitClientAnimation(node as IPointerTypeNode, node as IStructuredTypeNode, node as IBasicTypeNode)) { return true; } // swallowed

            if (TryAddUpdateAssignment(node as IBasicTypeNode)) { return true; } // swallowed

            return false;
        }

        /// <summary>
        /// Only children of a pointer node, or a static-angle node, can create the element's
        /// dynamic instance. A ClientAnimation attribute or a static angle creates it and swallows
        /// the node; RequiresAnimationData also marks it required but leaves the node to further
        /// processing.
        /// </summary>
        public bool TryAddDynamicInstance(ITypeNode node, IPointerTypeNode parent = null)
        {
            bool isStaticAngle = IsStaticAngle(node as IBasicTypeNode);
            if (parent != null || isStaticAngle)
            {
                if (node.Attributes.HasAttribute("ClientAnimation") || isStaticAngle)
                {
                    CurrentClientAnimation.SetDynamicInstance(_context.Identifiers.VisuClientAnimationIdentifiers.VisuClientAnimationData);
                    return true;
                }
                else if (node.Attributes.HasAttribute("RequiresAnimationData"))
                {
                    CurrentClientAnimation.SetDynamicInstance(_context.Identifiers.VisuClientAnimationIdentifiers.VisuClientAnimationData, true);
                    return false; // not swallowed
                }
            }
            return false;
        }

        /// <summary>
        /// Registers each record's dynamic instance and prepends its address assignment; must run
        /// before InitStatements is read or those assignments are missing.
        /// </summary>
        public void AddDynamicInstances(DynamicInstancesList dynamicInstances)
        {
            foreach (var vca in _clientAnimations)
            {
                IVisualElem visualElem = vca.Key;
                ClientAnimation clientAnimation = vca.Value;
                clientAnimation.AddDynamicInstance(dynamicInstances, visualElem, _context);
            }
        }

        /// <summary>
        /// Concatenates the init statements of used records only; records without a dynamic
        /// instance emit nothing even if they hold init statements.
        /// </summary>
        public ISequenceStatement InitStatements
        {
            get
            {
                ISequenceStatement2 seqStmt = LMBuilder.CreateSequenceStatement();
                foreach (var ca in _clientAnimations.Values)
                {
                    if (ca.IsUsed)
                    {
                        foreach (IStatement initStmt in ca.InitStatements)
                        {
                            seqStmt.AddStatement(initStmt);
                        }
                    }
                }
                return seqStmt;
            }
        }

        /// <summary>
        /// For each used record, emits its update statements followed by the element's
        /// configuration statements, if any.
        /// </summary>
        public ISequenceStatement UpdateStatements
        {
            get
            {
                ISequenceStatement2 seqStmt = LMBuilder.CreateSequenceStatement();
                foreach (var vca in _clientAnimations)
                {
                    IVisualElem visualElem = vca.Key;
                    ClientAnimation ca = vca.Value;
                    if (ca.IsUsed)
                    {
                        foreach (IStatement updateStmt in ca.UpdateStatements)
                        {
                            seqStmt.AddStatement(updateStmt);
                        }
                        IStatement setElementConfiguration = GenerateConfiguration(visualElem, ca.ElemIndex, ca.ElementIndexOrID);
                        if (setElementConfiguration != null)
                        {
                            seqStmt.AddStatement(setElementConfiguration);
                        }
                    }
                }
                return seqStmt;
            }
        }

        private bool TryAddUpdateAssignment(IBasicTypeNode btn)
        {
            string strNodeInitValue = btn?.Value?.ToString();
            bool isStaticAngle = IsStaticAngle(btn);
            if (!string.IsNullOrEmpty(strNodeInitValue) && _instancePath.Count > 0)
            {
                VisualSourcePosition nodeSourcePosition = NodeSourcePosition(btn);
                string pragma = nodeSourcePosition?.PositionPragma ?? "";
                IExprementPosition pos = nodeSourcePosition != null ? LMBuilder.CreateExprementPosition(nodeSourcePosition.Position) : null;
                bool isInteriorRotation = false;
                string assignTargetCode = _instancePath.Peek().ToString();
                IExpression valueExpression;
                if (btn?.Value is IVariableWithConversion conversionVariable)
                {
                    valueExpression = CreateUnitConversionUsingExpression(btn.Value as IVariableWithConversion, btn);
                }
                else
                {
                    if (isStaticAngle)
                    {
                        // For example, a target ending in .m_iAngle becomes one ending in
                        // .RotateInteriorBy.
                        assignTargetCode = assignTargetCode.Replace(STATIC_ANGLE, ROTATEINTERIORBY);
                    }
                    // Applies only when an earlier static angle is recorded, a RotateInteriorBy
                    // statement already exists, and this target is itself a rotation.
                    if (!isStaticAngle && CurrentClientAnimation.StaticAngle != 0 && CurrentClientAnimation.StaticAngleStatement != null && assignTargetCode.Contains(ROTATEINTERIORBY))
                    {
                        // For example, value text rot with StaticAngle 30 becomes rot + 30, and
                        // the new statement replaces the recorded one.
                        strNodeInitValue = $"{strNodeInitValue} + {CurrentClientAnimation.StaticAngle}";
                        isInteriorRotation = true;
                    }
                    valueExpression = LMBuilder.ParseExpression(pragma + strNodeInitValue);
                }
                // On newer versions the cast always targets REAL; on older ones it targets the
                // node's own type class.
                if (Utilities.UseAnyNumCast(btn)) // from 3.5.16.0 the caster can handle all datatypes, & because altering the output value based on the data type is error prone
                {
                    if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 16, 0))
                    {
                        valueExpression = LMHelp.CreateAnyNumToNumericCast(valueExpression, TypeClass.Real);
                    }
                    else
                    {
                        valueExpression = LMHelp.CreateAnyNumToNumericCast(valueExpression, btn.Type.Class);
                    }
                }
                // The target is parsed back from its text form, including any static-angle rewrite
                // done above.
                IExpression assignTarget = LMBuilder.ParseExpression(assignTargetCode);
                IExpressionStatement updateStatement = LMBuilder.CreateAssignmentStatement(pos, assignTarget, valueExpression);
                // An interior rotation replaces the stored static-angle statement instead of
                // adding a second rotation.
                if (isInteriorRotation)
                {
                    CurrentClientAnimation.ReplaceInteriorRotationStatement(updateStatement);
                }
                else if (!IsTemplateColumnNode(btn) )
                {
                    CurrentClientAnimation.AddUpdateStatement(updateStatement);
                }
                return true; // swallowed
            }
            return false; // not swallowed
        }

        /// <summary>
        /// Nodes whose complete path starts with the column-template prefix produce no update
        /// statement.
        /// </summary>
        private bool IsTemplateColumnNode(IBasicTypeNode btn)
        {
            return btn.CompletePath.StartsWith("Columns.Column.[");
        }

        private IExpression CreateUnitConversionUsingExpression(IVariableWithConversion nodeConvValue, IBasicTypeNode node)
        {
            string sourceHaderPositionPragma = string.Empty;
            string variablePositionPragma = string.Empty;
            // NodeSourcePosition may return null, and then no position pragma is added.
            long currentPosition = NodeSourcePosition(node)?.Position ?? 0;
            if (currentPosition != 0)
            {
                
                var sourceHaderPosition = new VisualSourcePosition(currentPosition);
                variablePositionPragma = sourceHaderPosition.PositionPragma;
                sourceHaderPosition.IsSubValueConversion = true;
                sourceHaderPositionPragma = sourceHaderPosition.PositionPragma;
            }

            string toCompile = string.Format("{0}{1}.Convert(ANY_TO_REAL({2}{3}))", sourceHaderPositionPragma, nodeConvValue.Conversion, variablePositionPragma, nodeConvValue.Variable);
            return LMBuilder.ParseExpression(toCompile);
        }

        /// <summary>
        /// Starts a path at the element's animation data: array[index].pAnimation dereferenced,
        /// then the node's member, dereferenced again for pointer nodes. It pushes regardless of
        /// the current stack depth.
        /// </summary>
        private bool TryCreateInstancePath(ITypeNode node)
        {
            if (node.Attributes.HasAttribute("AnimationData") || IsStaticAngle(node as IBasicTypeNode))
            {
                IExpression animationInstance = LMBuilder.CreateDeRefAccessExpression(null,
                                        LMBuilder.CreateCompoAccessExpression(null,
                                            LMHelp.CreateLiteralArrayAccess(ClientObjectArray, CurrentElemIndex),
                                            LMHelp.CreateVarExpr(_context.Identifiers.VisuClientObjectIdentifiers.pAnimation)));
                IExpression expr = LMBuilder.CreateCompoAccessExpression(null, animationInstance, LMHelp.CreateVarExpr(node.Name));
                if (node is IPointerTypeNode)
                {
                    expr = LMBuilder.CreateDeRefAccessExpression(null, expr);
                }
                _instancePath.Push(expr);
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for a node whose complete path is exactly m_StaticPosition.m_iAngle or
        /// m_iAngle and whose value text is not 0; for example, value 45 gives true, value 0 gives
        /// false.
        /// </summary>
        public bool IsStaticAngle(IBasicTypeNode btn)
        {
            if (btn == null || btn.Value == null)
            {
                return false;
            }
            return (btn.CompletePath.Equals("m_StaticPosition.m_iAngle") || btn.CompletePath.Equals("m_iAngle"))
                && !btn.Value.ToString().Equals("0");

        }

        /// <summary>
        /// The parent's UseRealCoordinatesPaintFb attribute names a property, which is looked up by
        /// name in the current element's type-node tree. Its value is unboxed as bool, so it must
        /// hold a boolean; a missing property or null value gives false.
        /// </summary>
        public bool IsUseRealDrawing(IStructuredTypeNode stn)
        {
            if (stn != null && stn.Parent != null && stn.Parent.Attributes.HasAttribute("UseRealCoordinatesPaintFb"))
            {
                string realCoordinateName = stn.Parent.Attributes.GetAttributeValue("UseRealCoordinatesPaintFb");
                ITypeNode realCoordinateItself = Utilities.FindTypeNodeByName(_context.DescriptionTrees.GetTypeNodeTree(_currentFlatVisualElementEntry.Element.Identification), realCoordinateName);
                if (realCoordinateItself != null && realCoordinateItself is IBasicTypeNode realCoordinateProperty)
                {
                    if (realCoordinateProperty.Value != null)
                    {
                        return (bool)realCoordinateProperty.Value;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the current element's compile position with its TypeNodeId set to this node's
        /// id, or null when the node is null or the element has no position. The returned position
        /// object is modified in place.
        /// </summary>
        private VisualSourcePosition NodeSourcePosition(ITypeNode node)
        {
            VisualSourcePosition visualSourcePosition = null;
            var elemPosition = VisualSourcePosition.GetCompilePositionForElement(CurrentFlatVisualElementEntry.ElementIndexOrID);
            if (node != null && elemPosition != null)
            {
                elemPosition.TypeNodeId = node.IdNumber;
                return elemPosition;
            }
            return visualSourcePosition;
        }

        /// <summary>
        /// Handles three triggers: a pointer to animation whose first child has ClientAnimation, a
        /// static angle, or real drawing. Each sets the element's assign target to
        /// array[index].pAnimation and its index. Only the pointer case returns true; a pointer to
        /// animation without that child attribute sets nothing and returns false.
        /// </summary>
        private bool TryInitClientAnimation(IPointerTypeNode ptn, IStructuredTypeNode stn, IBasicTypeNode btn)
        {
            bool isStaticAngle = IsStaticAngle(btn);
            bool isUseRealValues = IsUseRealDrawing(stn);
            if ((ptn?.IsPointerToAnimation == true) || isStaticAngle || isUseRealValues)
            {
                ITypeNode child0 = null;
                if (ptn != null)
                {
                    child0 = ptn.GetChild(0);
                }
                if ((child0 != null && child0.Attributes.HasAttribute("ClientAnimation")) || isStaticAngle || isUseRealValues)
                {
                    IExpression assignTarget = LMBuilder.CreateCompoAccessExpression(null,
                        LMHelp.CreateLiteralArrayAccess(ClientObjectArray, CurrentElemIndex),
                        LMHelp.CreateVarExpr(_context.Identifiers.VisuClientObjectIdentifiers.pAnimation));
                    CurrentClientAnimation.SetAnimationAssignTarget(assignTarget);
                    CurrentClientAnimation.ElemIndex = CurrentElemIndex;
                    if (isStaticAngle)
                    {
                        // Unboxing to short requires the node value to be a boxed short; any other
                        // boxed type throws InvalidCastException.
                        CurrentClientAnimation.StaticAngle = (short)btn.Value;
                        return false;
                    }
                    else if (isUseRealValues)
                    {
                        // Adds an init assignment setting xUseRealValues to true on the
                        // dereferenced animation data.
                        var assignAnimationTarget = LMBuilder.CreateDeRefAccessExpression(null, assignTarget);
                        var realValueUsage = LMBuilder.CreateCompoAccessExpression(null, assignAnimationTarget, LMHelp.CreateVarExpr("xUseRealValues"));
                        var initStatement = LMBuilder.CreateAssignmentStatement(null, realValueUsage, LMBuilder.CreateLiteralExpression(null, true));
                        CurrentClientAnimation.AddInitStatement(initStatement);
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a sequence assigning the animation Duration, converted from ANY_NUM to INT, and
        /// BringToForeground when it is not empty. Returns null when the element has no record or
        /// no client object configuration.
        /// </summary>
        private IStatement GenerateConfiguration(IVisualElem elem, int elemIndex, VisualElemIndexOrID elementIndexOrID)
        {
            if (_clientAnimations.Keys.Contains(elem))
            {
                IClientObjectConfiguration config = (elem as IVisualClientObject)?.ClientObjectConfiguration;
                if (config != null)
                {
                    var duration = config.AnimationDuration;
                    // special cases
                    if (duration == "0" || duration == "1")
                    {
                        // Only the exact texts 0 and 1 get the INT# prefix, giving INT#0 or INT#1;
                        // other texts such as 10 or an expression stay unchanged.
                        duration = "INT#" + duration;
                    }
                    ISequenceStatement2 seqStmt = LMHelp.CreateSequenceStatement();

                    VisualSourcePosition visualSourcePosition = VisualSourcePosition.GetCompilePositionForElement(elementIndexOrID);
                    visualSourcePosition?.SetAdditionalElementPosition(0);

                    string pragma;
                    IExprementPosition pos;
                    pragma = visualSourcePosition?.PositionPragma ?? "";
                    pos = visualSourcePosition != null ? LMBuilder.CreateExprementPosition(visualSourcePosition.Position) : null;

                    visualSourcePosition?.SetAdditionalElementPosition(1);

                    IExpressionStatement setAnimDur = LMBuilder.CreateAssignmentStatement(
                        pos,
                        LMBuilder.CreateCompoAccessExpression(null,
                            LMBuilder.CreateDeRefAccessExpression(null,
                                LMBuilder.CreateCompoAccessExpression(null,
                                    LMHelp.CreateLiteralArrayAccess(GetClientObjectArray(elem), elemIndex),
                                    LMHelp.CreateVarExpr(_context.Identifiers.VisuClientObjectIdentifiers.pAnimation))),
                            LMHelp.CreateVarExpr(_context.Identifiers.VisuClientAnimationIdentifiers.Duration)),
                        LMBuilder.CreateConversionExpression(null, TypeClass.AnyNum, TypeClass.Int,
                            LMBuilder.ParseExpression(pragma + duration)));
                    seqStmt.AddStatement(setAnimDur);

                    string bringToForeground = config.BringToForeground;
                    if (!string.IsNullOrEmpty(bringToForeground))
                    {
                        visualSourcePosition?.SetAdditionalElementPosition(1);

                        pragma = visualSourcePosition?.PositionPragma ?? "";
                        pos = visualSourcePosition != null ? LMBuilder.CreateExprementPosition(visualSourcePosition.Position) : null;

                        var setBringToForeground = LMBuilder.CreateAssignmentStatement(
                        pos,
                        LMBuilder.CreateCompoAccessExpression(null,
                            LMBuilder.CreateDeRefAccessExpression(null,
                                LMBuilder.CreateCompoAccessExpression(null,
                                    LMHelp.CreateLiteralArrayAccess(CompilerVersions.GE_V35_17 ? GetClientObjectArray(elem) : ClientObjectArray, elemIndex),
                                    LMHelp.CreateVarExpr(_context.Identifiers.VisuClientObjectIdentifiers.pAnimation))),
                            LMHelp.CreateVarExpr(_context.Identifiers.VisuClientAnimationIdentifiers.BringToForeground)),
                        LMBuilder.ParseExpression(pragma + bringToForeground));
                        seqStmt.AddStatement(setBringToForeground);
                    }
                    return seqStmt;
                }
            }
            return null;
        }

        private ILanguageModelBuilder3 LMBuilder => LMHelp.Builder;

        private LanguageModelHelper LMHelp => _context.LMHelp;

        /// <summary>
        /// Creates the record on first access for the current element; the ElementIndexOrID is
        /// captured only at creation, so later entries for the same element reuse it.
        /// </summary>
        private ClientAnimation CurrentClientAnimation
        {
            get
            {
                if (!_clientAnimations.ContainsKey(_currentFlatVisualElementEntry.Element))
                {
                    _clientAnimations[_currentFlatVisualElementEntry.Element] = new ClientAnimation(_currentFlatVisualElementEntry.ElementIndexOrID);
                }
                return _clientAnimations[_currentFlatVisualElementEntry.Element];
            }
        }

        /// <summary>
        /// Per-element accumulation of the dynamic instance, the animation assign target, and
        /// deduplicated init and update statements.
        /// </summary>
        private class ClientAnimation
        {
            private DynamicInstanceDescription _dynamicInstance = null;
            private bool _dynamicInstanceRequired = false;
            private IExpression _animationAssignTarget = null;
            private List<IStatement> _initStatements = new List<IStatement>();
            private List<IStatement> _updateStatements = new List<IStatement>();
            private HashSet<IStatement> _initStatementsHashSet = new HashSet<IStatement>(new StatementComparer()); // needed to check for already existing statements efficiently
            private HashSet<IStatement> _updateStatementsHashSet = new HashSet<IStatement>(new StatementComparer()); // needed to check for already existing statements efficiently
            private VisualElemIndexOrID _elementIndexOrID;
            public ClientAnimation(VisualElemIndexOrID elementIndexOrID)
            {
                _elementIndexOrID = elementIndexOrID;
            }

            /// <summary>
            /// The required flag is sticky once set; only the first call creates the description,
            /// so the type passed in later calls is ignored.
            /// </summary>
            public bool SetDynamicInstance(string type, bool required = false)
            {
                _dynamicInstanceRequired |= required;
                if (_dynamicInstance == null)
                {
                    _dynamicInstance = new DynamicInstanceDescription(type);
                    return true; // dynamic instance added for the first time
                }
                return false; // dynamic instance was already added
            }

            /// <summary>
            /// When no instance exists yet but the element's configuration has animation
            /// configured, one is created here. It is registered and its address assigned to the
            /// animation target only when required or a target was set; inserting at index 0 makes
            /// that assignment run before every other init statement.
            /// </summary>
            public void AddDynamicInstance(DynamicInstancesList dynamicInstances, IVisualElem elem, CodeGenContext context)
            {
                if (_dynamicInstance == null)
                {
                    if ((elem as IVisualClientObject)?.ClientObjectConfiguration.AnimationConfigured == true)
                    {
                        SetDynamicInstance(context.Identifiers.VisuClientAnimationIdentifiers.VisuClientAnimationData);
                    }
                }
                if (_dynamicInstance != null)
                {
                    if (_dynamicInstanceRequired || _animationAssignTarget != null)
                    {
                        dynamicInstances.AddDynamicInstance(_dynamicInstance.Node, _dynamicInstance.Type);
                        IExpression pDyn = dynamicInstances.GetInstance(_dynamicInstance.Node);
                        IStatement assignDynamicInstance = context.LMHelp.CreateAddressAssignStatment(_animationAssignTarget, pDyn, true);
                        InsertInitStatement(0, assignDynamicInstance);
                    }
                }
            }

            /// <summary>
            /// Each description gets its own new identifier node, which serves as the node passed
            /// to AddDynamicInstance and GetInstance to register and look up the instance.
            /// </summary>
            private class DynamicInstanceDescription
            {
                public DynamicInstanceDescription(string type)
                {
                    Node = new DynamicInstanceIdentifier();
                    Type = type;
                }

                public IPointerTypeNode Node { get; }

                public string Type { get; }

                /// <summary>
                /// Minimal IPointerTypeNode with no name, attributes, children or id; it reports
                /// itself as a pointer to animation and compares unequal by path to everything.
                /// </summary>
                private class DynamicInstanceIdentifier : IPointerTypeNode
                {

                    public ITypeNodeAttributes Attributes => null;

                    public int ChildCount => 0;

                    public string CompletePath => string.Empty;

                    public long CRCIdNumber => 0;

                    public ITypeNode FlatCopy => new DynamicInstanceIdentifier();

                    public short IdNumber => 0;

                    public bool IsPointerToAnimation => true;

                    public string Name => string.Empty;

                    public ITypeNode Parent { get; set; }

                    public ITypeNodeType Type => null;

                    public void Accept(ITypeNodeVisitor vis)
                    {
                    }

                    public ITypeNode GetChild(int iPos)
                    {
                        return null;
                    }

                    public System.Collections.IEnumerator GetEnumerator()
                    {
                        return (new List<ITypeNode>()).GetEnumerator();
                    }

                    public bool PathEquals(ITypeNode tnOther)
                    {
                        return false;
                    }
                }
            }


            public void SetAnimationAssignTarget(IExpression assignTarget)
            {
                _animationAssignTarget = assignTarget;
            }

            /// <summary>
            /// Inserts without updating the hash set, so statements added this way are not
            /// deduplicated.
            /// </summary>
            public void InsertInitStatement(int iIndex, IStatement statement)
            {
                _initStatements.Insert(iIndex, statement);
            }

            /// <summary>
            /// Statements with the same text are added only once, because the hash set uses
            /// StatementComparer.
            /// </summary>
            public void AddInitStatement(IStatement statement)
            {
                if (!_initStatementsHashSet.Contains(statement)) // actually should never come
                {
                    _initStatementsHashSet.Add(statement);
                    _initStatements.Add(statement);
                }
            }

            /// <summary>
            /// With a nonzero static angle, a statement whose text contains RotateInteriorBy is
            /// remembered as StaticAngleStatement even when it is a duplicate and so not added to
            /// the list again.
            /// </summary>
            public void AddUpdateStatement(IStatement statement)
            {
                if (StaticAngle != 0 && statement.ToString().Contains(ROTATEINTERIORBY)) // add the static angle with RotateInteriorBy
                {
                    StaticAngleStatement = statement;
                }
                if (!_updateStatementsHashSet.Contains(statement)) // always come from RepeatElements
                {
                    _updateStatementsHashSet.Add(statement);
                    _updateStatements.Add(statement);
                }
            }

            /// <summary>
            /// List.Remove uses the statement's default equality rather than StatementComparer, and
            /// removes the first matching entry; the replacement is appended at the end of the
            /// update list.
            /// </summary>
            public void ReplaceInteriorRotationStatement(IStatement statement)
            {
                _updateStatements.Remove(StaticAngleStatement);
                _updateStatements.Add(statement);
            }

            public IEnumerable<IStatement> InitStatements { get => _initStatements; }

            public IEnumerable<IStatement> UpdateStatements { get => _updateStatements; }

            public int ElemIndex { get; set; }

            public int StaticAngle { get; set; } = 0;

            public IStatement StaticAngleStatement { get; set; } = null;

            /// <summary>
            /// For example, a real-drawing element gets init statements, but without a dynamic
            /// instance it is not used and none of its statements are emitted.
            /// </summary>
            public bool IsUsed
            {
                get
                {
                    // _dynamicInstance != null => member vcao/o.VisuClientAnimation has been added with VisuClientAnimationData data type
                    // _dynamicInstanceRequired => member vcao/o.VisuClientAnimation has been added with VisuClientAnimationData data type, but it should be empty
                    // (_animationAssignTarget != null && _updateStatements.Count > 0) => any vco/o property uses animation data

                    return _dynamicInstance != null &&
                        (_dynamicInstanceRequired || (_animationAssignTarget != null && _updateStatements.Count > 0));

                }
            }

            public VisualElemIndexOrID ElementIndexOrID => _elementIndexOrID;

            /// <summary>
            /// Two statement objects count as equal when their generated text is identical, and the
            /// hash code is taken from that same text.
            /// </summary>
            private class StatementComparer : EqualityComparer<IStatement>
            {
                public override bool Equals(IStatement stmtA, IStatement stmtB)
                {
                    var strStmt1 = stmtA.ToString();
                    var strStmt2 = stmtB.ToString();
                    return strStmt1 == strStmt2;
                }
                public override int GetHashCode(IStatement stmt)
                {
                    return stmt.ToString().GetHashCode();
                }
            }
        }
    }
}

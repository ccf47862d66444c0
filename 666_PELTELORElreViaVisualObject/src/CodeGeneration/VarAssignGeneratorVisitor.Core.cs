/*
 * Walks one element's type node tree and builds the assignment statements for its instance. The
 * Accept calls recurse through the visit overloads. Each named node pushes its name onto
 * _instancePath before its children run and pops it afterwards, so Peek always yields the access
 * expression of the node being visited. Basic nodes run a fixed chain of handlers, and several of
 * them can end the visit early. The survivors pass through AddStatement into _statements.
 * Pointers, structures, arrays and dynamic arrays adjust shared state around their subtree and
 * undo it in reverse order: the blob-init ignore types, the update mode of _assignLocation, the
 * client animation stack and the selectable structure stack. GetAssignments is the final call and
 * appends the frame case code to the collected sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The visitor's core: its state, its constructor and the type node visits. It walks an element's
    /// type node tree and collects, in the language model, the assignments that set the element
    /// instance's members to the configured values (init method) or refresh them (update method).
    /// The DoVisit_* and Handle* helpers in the other fragments produce the single statements.
    /// </summary>
    internal partial class VarAssignGeneratorVisitor : ITypeNodeVisitor, IComplexInputsProvider
    {
        private readonly CodeGenContext _context;
        private readonly AssignFunctionHelper _assignLocation;
        private readonly DynamicInstancesList _optDynamicInstances;
        private readonly CallerLocation _location;
        private readonly bool _needsCenter;
        private readonly VisuBlobInitInitialization _blobInit;
        private readonly VisualSourcePosition _optBasePos;
        private ITypeNodeTree _tnt;
        private readonly GeneratedVisuFbVariables _variables;
        private readonly ElementInstanceNameHelper _instanceNameHelp;
        private readonly IVisualElem _elem;
        private readonly ClientAnimationBuilder _optClientAnimations;
        private readonly IConverterToIEC _converter;
        /// <summary>
        /// Root is the instance expression given to the constructor. Every push in a visit is
        /// matched by a pop before that visit returns, so the stack depth is the same before and
        /// after each node.
        /// </summary>
        private readonly InstancePathStack _instancePath;
        /// <summary>
        /// Non-null only while a structure with a non-empty PossibleRealCoordinates attribute is
        /// being walked. visit(IStructuredTypeNode) saves and restores it, so nested structures get
        /// their old value back on the way out.
        /// </summary>
        private InstancePathStack _tempInstancePath;
        private readonly ISequenceStatement2 _statements;
        private readonly FrameInterfaceAssignmentCaseGenerator _frameCaseGen;
        private readonly SelectableStructuredTypeNodeStack _selectableStructuredTypeNodeStack;
        private readonly IComplexInput[] _complexInputs;
        private readonly Dictionary<ITypeNode, IExpression> _dictPropertyAssignedNodes2infovar = new Dictionary<ITypeNode, IExpression>();
        /// <summary>
        /// Gets value.ToString() for every basic node assignment generated while either the init or
        /// the update location is active, provided the value is non-null.
        /// </summary>
        private readonly List<string> _assignmentValues = new List<string>();
        private readonly List<string> _assignmentValuesInitialize = new List<string>();
        /// <summary>
        /// Stays null until SetStatementQueue is called. While it is null, AddStatement drops the
        /// text of omitted-column statements instead of queueing it.
        /// </summary>
        private CodeGenerationTableDefinition.StatementQueue _optStatementQueue;

        /// <summary>Elements painted with real coordinates: Move Absolute casts to REAL and the
        /// nodes that name a real coordinate member are assigned to it.</summary>
        private readonly bool _ReplaceMoveAbsolute;
        /// <summary>
        /// These three flags are fixed at construction from the compiler version checks, so they
        /// cannot change during one walk.
        /// </summary>
        private readonly bool _bOptimizeColorCodeGeneration;
        private readonly bool _bCheckForPossibleOnlyVarAccess;
        private readonly bool _bCheckForPossibleRequiredValue;
        /// <summary>
        /// Rewritten on every basic node visit: set to the PossibleRequiredValue attribute's value,
        /// or to empty when the attribute is missing or its value is null.
        /// </summary>
        private string _stSecondNodeToCheckForRequiresValue = string.Empty;
        private bool? _bAlarmVariableAssigned;
        /// <summary>
        /// Set by AddInstanceVariable whenever a "__LAZY" instance variable is created, and never
        /// reset. UsingInstanceLazies reports it.
        /// </summary>
        private bool _markMethodAsUsingInstanceLazies;

        internal VarAssignGeneratorVisitor(IExpression instance, DynamicInstancesList_Base usedDynamicInstances, bool bInit,
            CallerLocation location, bool needsCenter, VisuBlobInitInitialization blobInit, CodeGenContext context,
            VisualSourcePosition optBasePos, ITypeNodeTree tnt, GeneratedVisuFbVariables variables,
            ElementInstanceNameHelper instanceNameHelp, IVisualElem elem, bool addInstanceToName,
            ClientAnimationBuilder optClientAnimations = null)
        {
            Debug.Assert(context != null, "context != null");
            Debug.Assert(instance != null, "instance != null");

            _context = context;
            // bInit chooses init or update mode. Animation pointers and animation FBs temporarily
            // push update mode on top of it.
            _assignLocation = new AssignFunctionHelper(bInit);
            // The as-cast gives null for any other DynamicInstancesList_Base subtype. That turns
            // off the address assignments for animation pointers and dynamic arrays.
            _optDynamicInstances = usedDynamicInstances as DynamicInstancesList;
            _location = location;
            _needsCenter = needsCenter;
            _blobInit = blobInit;
            _optBasePos = optBasePos;
            _tnt = tnt;
            _variables = variables;
            _instanceNameHelp = instanceNameHelp;
            _elem = elem;
            _optClientAnimations = optClientAnimations;
            _ReplaceMoveAbsolute = addInstanceToName;
            _converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, false, DisplayMode.Manufacturer);
            // The path stack builds each member access from this instance expression, e.g. pushing
            // the name "a" and then "b" gives the access to instance.a.b.
            _instancePath = new InstancePathStack(instance, LMHelp);
            _statements = LMHelp.CreateSequenceStatement();
            _bOptimizeColorCodeGeneration = CompilerVersions.GE_V35_8;
            _bCheckForPossibleOnlyVarAccess = CompilerVersions.GE_V35_7;
            _bCheckForPossibleRequiredValue = CompilerVersions.GE_V35_6;

            // _complexInputs stays null when there is no element or no input configuration, and
            // DetermineComplexInputs then returns null.
            if (elem != null)
            {
                IInputConfiguration inputConfiguration = Utilities.GetInputConfiguration(elem, context.DescriptionTrees);
                if (inputConfiguration != null)
                    _complexInputs = inputConfiguration.ComplexInputs;
            }

            // The frame's visu references switch on the frame index variables of visu_run.
            if (variables != null)
            {
                // Each index name falls back to its fixed default when the variables object leaves
                // it null.
                IExpression[] frameIndexes = new IExpression[]
                {
                    LMHelp.CreateVarExpr(variables.FrameVisuIndex ?? "_iFrameVisuIndex"),
                    LMHelp.CreateVarExpr(variables.FrameVisuStartIndex ?? "_iFrameVisuStartIndex"),
                    LMHelp.CreateVarExpr(variables.FrameVisuEndIndex ?? "_iFrameVisuEndIndex"),
                };
                _frameCaseGen = new FrameInterfaceAssignmentCaseGenerator(context, LMHelp.Duplicate(instance), frameIndexes, LMHelp.CreateVarExpr("pClientData"));
            }
            else
            {
                // With no variables object, all three fixed default index names are used.
                _frameCaseGen = new FrameInterfaceAssignmentCaseGenerator(context, LMHelp.Duplicate(instance),
                    new IExpression[] { LMHelp.CreateVarExpr("_iFrameVisuIndex"), LMHelp.CreateVarExpr("_iFrameVisuStartIndex"), LMHelp.CreateVarExpr("_iFrameVisuEndIndex") },
                    LMHelp.CreateVarExpr("pClientData"));
            }

            // The tree is scanned once here. A null tree, or one with no selectable structure
            // anywhere, gives false. Replacing the tree later through TypeNodeTree does not redo
            // this scan.
            _selectableStructuredTypeNodeStack = new SelectableStructuredTypeNodeStack(tnt != null && tnt.TypeNodes.Cast<ITypeNode>().Any(HasSelectableStructuredTypeNode));
        }

        private ILanguageModelBuilder3 LMBuilder
        {
            get { return LMHelp.Builder; }
        }

        private LanguageModelHelper LMHelp
        {
            get { return _context.LMHelp; }
        }

        /// <summary>
        /// Used where the same expression has to appear in more than one generated statement, such
        /// as the lazy instance variable that is both assigned and addressed.
        /// </summary>
        private T DUP<T>(T expr) where T : IExprement
        {
            return LMHelp.Duplicate(expr);
        }

        /// <summary>The type node tree the visitor reads other nodes from (set after construction from compiler 3.5.17 on).</summary>
        internal ITypeNodeTree TypeNodeTree
        {
            get { return _tnt; }
            // The setter changes the tree that path lookups such as
            // CheckNodeValueIsEmptyAndConditionalOverlay search in.
            set { _tnt = value; }
        }

        internal void SetStatementQueue(CodeGenerationTableDefinition.StatementQueue statementQueue)
        {
            // Passing null turns queueing off again.
            _optStatementQueue = statementQueue;
        }

        /// <summary>The values assigned in the update method (the optimizer keeps their variables).</summary>
        internal IEnumerable<string> AssignmentValues
        {
            get { return _assignmentValues; }
        }

        /// <summary>The non-literal values the init method assigns to visualization parameters.</summary>
        internal IEnumerable<string> AssignmentValuesInit
        {
            get { return _assignmentValuesInitialize; }
        }

        internal bool UsingInstanceLazies
        {
            get { return _markMethodAsUsingInstanceLazies; }
        }

        /// <summary>
        /// The collected assignments, followed by the frame's visu reference assignments where a
        /// frame needs them.
        /// </summary>
        internal ISequenceStatement2 GetAssignments()
        {
            // Each call appends the frame code to the same _statements sequence whenever the
            // generator returns code.
            ISequenceStatement2 frameCode = _frameCaseGen.GenerateCodeIfNecessary(_assignLocation);
            if (frameCode != null)
                _statements.AddStatement(frameCode);
            return _statements;
        }

        #region ITypeNodeVisitor

        public void visit(IBasicTypeNode node)
        {
            // OmitAssign is checked before any other handler runs, so such a node produces no
            // statements, messages or recorded values.
            if (Utilities.NodeHasOldAttribute(node, CommonAttributes.OmitAssign, "OmitAssign"))
                return;

            // A string value on the complex element init provider names the variable that holds the
            // initial values defined in XML: it is not assigned itself.
            if (Utilities.NodeHasOldAttribute(node, CommonAttributes.ComplexElementInitProvider, "ComplexElementInitProvider")
                && node.Value is string)
                return;

            // A client animation builder that takes the node ends the visit here, before any
            // access expression is built.
            if (_optClientAnimations != null && _optClientAnimations.Handle(node))
                return;

            LazyDuplicateExpression curAccess = DoVisist_GetLazyDuplicateExpression(node);

            // Named object, attached instance variable, text string and bit offset handlers each
            // return true when they have dealt with the node completely.
            if (HandleNamedObjectAssignment(node, curAccess))
                return;

            if (DoVisit_AttachedInstanceVariable(node))
                return;

            // Dynamic texts are processed but never stop the visit.
            HandleDynamicTexts(node);

            IExpression value = null;
            bool assignNow;
            // assignNow becomes true when the font size or text list handler produced the value.
            // The general value helper then does not run, and the default-value skip further down
            // is bypassed.
            HandleFontSizeVariable(node, ref value, out assignNow);
            if (!assignNow)
                HandleTextListEnumeration(node, ref value, out assignNow);
            if (!assignNow)
                value = TypeNodeValueAssignmentHelper.GetBasicNodeAssignmentValue(_converter, node, _context, NodePositionLazy(node), LMHelp, _assignLocation.Update);

            // The second node name has to be set before DoVisit_RequiredValue, which runs two
            // lines later.
            _stSecondNodeToCheckForRequiresValue = node.Attributes.HasAttribute("PossibleRequiredValue")
                ? node.Attributes.GetAttributeValue("PossibleRequiredValue") ?? string.Empty
                : string.Empty;
            DoVisit_OnlyVarAccess(node, value);
            DoVisit_RequiredValue(node, value);

            // Type and size handlers get the value even when it is null.
            HandleTypeAssignment(node, value);
            HandleSizeAssignment(node, value);

            if (HandleTextStringAssignment(node, curAccess))
                return;

            if (HandleBitOffsetAssignment(node, curAccess))
                return;

            // A node with no value is left out unless its value carries a conversion, which can be
            // assigned without an expression.
            if (value == null && !(node.Value is IVariableWithConversion))
                return;

            bool bDeactivateBackgroundDrawingInFrame = node.Attributes.HasAttribute("DeactivateBackgroundDrawingInFrame");
            // Values the instance already holds by default are not assigned again, e.g. a default
            // initialisation check that succeeds skips both the statement and its AssignmentValues
            // entry.
            if (!assignNow && value != null && DoVisit_Value_IsDefaultInitalization(node, value, bDeactivateBackgroundDrawingInFrame))
                return;

            // Outside both init and update mode nothing is generated, even though the handlers
            // above have already run.
            if (_assignLocation.Init || _assignLocation.Update)
            {
                IStatement stmt = DoVisit_Value_GetAssign(node, curAccess, value, bDeactivateBackgroundDrawingInFrame, _assignLocation.Update);
                if (value != null)
                    _assignmentValues.Add(value.ToString());
                AddStatement(stmt, node);
            }
        }

        public void visit(IPointerTypeNode node)
        {
            string preventedType = null;
            // The prevented blob type is ignored only for this pointer's subtree: it is added here
            // and removed at the end of the visit. An empty attribute value adds nothing.
            if (_blobInit != null && node.Attributes.HasAttribute("PreventBlobInitRec"))
            {
                preventedType = node.Attributes.GetAttributeValue("PreventBlobInitRec");
                if (!string.IsNullOrEmpty(preventedType))
                    _blobInit.AddIgnoreType(preventedType);
            }

            bool named = !string.IsNullOrEmpty(node.Name);
            if (named)
                _instancePath.PushVariable(node.Name);
            // An unnamed pointer takes the access of its parent, because nothing was pushed.
            LazyDuplicateExpression curAccess = _instancePath.Peek();

            bool visitChildren = true;
            if (Utilities.NodeHasOldAttribute(node, CommonAttributes.MultipleUsage, "MultipleUsage"))
            {
                // The shared instance is assigned first. The children are visited afterwards only
                // if the pointer also points to an animation.
                HandleMultipleInstancePointer(node, curAccess);
                // A multiple usage pointer gets only its shared instance, unless it also points to an animation.
                visitChildren = node.IsPointerToAnimation;
            }

            if (visitChildren)
            {
                // Runs before the dereference is pushed, so the address assignment targets the
                // pointer itself and not what it points to.
                HandleAnimationPointers(node, curAccess);

                // Everything under an animation pointer is generated in update mode until the
                // matching PopUpdate.
                if (node.IsPointerToAnimation)
                    _assignLocation.PushUpdate();
                if (_optClientAnimations != null)
                    _optClientAnimations.Push(node);

                // The children's accesses go through the dereference of the pointer. The Pop that
                // follows removes only that dereference, not the name.
                _instancePath.PushDeref();
                foreach (ITypeNode child in node)
                {
                    child.Accept(this);
                }
                _instancePath.Pop();

                if (_optClientAnimations != null)
                    _optClientAnimations.Pop();
                if (node.IsPointerToAnimation)
                    _assignLocation.PopUpdate();
            }

            if (named)
                _instancePath.Pop();

            if (preventedType != null)
                _blobInit.RemoveIgnoreType(preventedType);
        }

        public void visit(IArrayTypeNode node)
        {
            bool named = !string.IsNullOrEmpty(node.Name);
            if (named)
                _instancePath.PushVariable(node.Name);

            // The children stand in index order, one for each index from the lower to the upper bound.
            IEnumerator en = ((IEnumerable)node).GetEnumerator();
            // The loop stops at whichever ends first, the bounds or the children. For example,
            // bounds 1..3 with only two children visit indexes 1 and 2.
            for (long index = node.LowerBound; index <= node.UpperBound && en.MoveNext(); index++)
            {
                // Each child is reached through an index literal equal to its position counted
                // from the lower bound.
                _instancePath.PushArrayAccessIgnoreInner(LMBuilder.CreateLiteralExpression(null, index));
                ((ITypeNode)en.Current).Accept(this);
                _instancePath.Pop();
            }

            if (named)
                _instancePath.Pop();
        }

        public void visit(IStructuredTypeNode node)
        {
            string preventedType = null;
            if (_blobInit != null && node.Attributes.HasAttribute("PreventBlobInitRec"))
            {
                preventedType = node.Attributes.GetAttributeValue("PreventBlobInitRec");
                if (!string.IsNullOrEmpty(preventedType))
                    _blobInit.AddIgnoreType(preventedType);
            }

            bool named = !string.IsNullOrEmpty(node.Name);
            if (named)
                _instancePath.PushVariable(node.Name);
            LazyDuplicateExpression curAccess = _instancePath.Peek();

            IStatement fontAssignments;
            // A font description consumes the whole structure. Its children are not visited, and
            // neither the selectable stack nor the update mode is touched.
            if (HandleFontDescriptionIf(node, curAccess, null, out fontAssignments))
            {
                // All the font's assignments are made at once.
                if (_assignLocation.Init || _assignLocation.Update)
                    AddStatement(fontAssignments, node);
            }
            else
            {
                // Selectable structures also record whether their column is selected. From V35_8
                // on, AddStatement consults the stack to decide whether a statement is kept.
                if (IsNodeSelectable(node))
                    _selectableStructuredTypeNodeStack.PushSelectableAndSelectedStructuredTypeNode(node, CodeGenerationTableDefinition.TypeNodeTreeUtilities.IsColumnNodeSelected(node));
                else
                    _selectableStructuredTypeNodeStack.PushNormalStructuredTypeNode(node);

                if (node.IsAnimationFb)
                    _assignLocation.PushUpdate();
                if (_optClientAnimations != null)
                    _optClientAnimations.Push(node);

                // With real coordinates, the members that name a real coordinate are assigned in the
                // member the structure names.
                InstancePathStack savedTempPath = _tempInstancePath;
                // The new path is rooted at the current access combined with the named member, and
                // only when real coordinates are in use and the member name is non-empty.
                if (_ReplaceMoveAbsolute && node.Attributes.HasAttribute("PossibleRealCoordinates"))
                {
                    string realMember = node.Attributes.GetAttributeValue("PossibleRealCoordinates");
                    if (!string.IsNullOrEmpty(realMember))
                        _tempInstancePath = new InstancePathStack(_instancePath.CombinedVariableAccess(realMember), LMHelp);
                }

                foreach (ITypeNode child in node)
                {
                    child.Accept(this);
                }

                _tempInstancePath = savedTempPath;
                if (_optClientAnimations != null)
                    _optClientAnimations.Pop();
                if (node.IsAnimationFb)
                    _assignLocation.PopUpdate();
                // Pops the entry pushed in either branch above, which keeps the stack balanced for
                // the parent structure.
                _selectableStructuredTypeNodeStack.Pop();
            }

            if (named)
                _instancePath.Pop();

            if (preventedType != null)
                _blobInit.RemoveIgnoreType(preventedType);
        }

        public void visit(IDynamicArrayNode node)
        {
            bool named = !string.IsNullOrEmpty(node.Name);
            if (named)
                _instancePath.PushVariable(node.Name);

            // The array pointer is assigned before the dereference is pushed, so it targets the
            // array member itself.
            HandleDynamicArrayPointers(node, _instancePath.Peek());

            _instancePath.PushDeref();
            foreach (ITypeNode child in node)
            {
                child.Accept(this);
            }
            _instancePath.Pop();

            if (named)
                _instancePath.Pop();
        }

        public void visit(IVisualizationNode node)
        {
            bool named = !string.IsNullOrEmpty(((ITypeNode)node).Name);
            if (named)
                _instancePath.PushVariable(((ITypeNode)node).Name);

            // The handler does all the work for this node. The visitor does not walk its children.
            HandleVisualizationNodes(node, _instancePath.Peek());

            if (named)
                _instancePath.Pop();
        }

        #endregion

        /// <summary>The complex inputs of the element's input configuration, read at construction (the complex inputs'
        /// variable searcher asks for them).</summary>
        public IComplexInput[] DetermineComplexInputs(IBasicTypeNode node)
        {
            // The node argument is not used: every node gets the same array, which may be null.
            return _complexInputs;
        }

        #region helpers the visits call

        /// <summary>
        /// Depth-first search that returns on the first selectable structure it finds.
        /// </summary>
        private static bool HasSelectableStructuredTypeNode(ITypeNode node)
        {
            IStructuredTypeNode stn = node as IStructuredTypeNode;
            if (stn != null && IsNodeSelectable(stn))
                return true;
            foreach (ITypeNode child in node)
            {
                if (HasSelectableStructuredTypeNode(child))
                    return true;
            }
            return false;
        }

        /// <summary>A structure whose configuration is a check box, checked by default, can be selected as a column.</summary>
        private static bool IsNodeSelectable(IStructuredTypeNode node)
        {
            // Compares case-insensitively, so "bool" and "True" also make a structure selectable.
            return node.Attributes.HasAttribute("ConfigurationType")
                && "BOOL".Equals(node.Attributes.GetAttributeValue("ConfigurationType").ToUpperInvariant())
                && node.Attributes.HasAttribute("ConfigurationDefault")
                && "TRUE".Equals(node.Attributes.GetAttributeValue("ConfigurationDefault").ToUpperInvariant());
        }

        /// <summary>A font description structure gets all its assignments at once (to the current access or to <paramref name="lvalue"/>).</summary>
        private bool HandleFontDescriptionIf(IStructuredTypeNode stn, LazyDuplicateExpression curAccess, IExpression lvalue, out IStatement assignments)
        {
            assignments = null;
            // Without a current access or an explicit lvalue there is nothing to assign to, so the
            // structure is left to the normal child walk.
            if (stn == null || (curAccess == null && lvalue == null))
                return false;
            return TypeNodeValueAssignmentHelper.HandleFontDescriptionIf(_context, LMHelp, stn, curAccess, lvalue, out assignments);
        }

        /// <summary>An animation pointer of the init method points at the instance the dynamic instances list made for it.</summary>
        private void HandleAnimationPointers(IPointerTypeNode node, LazyDuplicateExpression curAccess)
        {
            // Applies only in init mode, only with a dynamic instances list, and only when the
            // pointer's single child is a structure.
            if (node.IsPointerToAnimation && _assignLocation.Init && _optDynamicInstances != null
                && GetPointerChildNode(node) is IStructuredTypeNode)
            {
                IExpression instance = _optDynamicInstances.GetInstance(node);
                if (instance != null && !LanguageModelUtils.MustOmitColumnVarAssign(node))
                {
                    // Added straight to _statements, which bypasses AddStatement's queueing and
                    // selectable filter.
                    _statements.AddStatement(LMHelp.CreateAddressAssignStatment(curAccess.DuplicatedExpression, instance, false));
                }
            }
        }

        /// <summary>A dynamic array of the init method points at the array instance made for it.</summary>
        private void HandleDynamicArrayPointers(IDynamicArrayNode node, LazyDuplicateExpression curAccess)
        {
            // This check reads InitMethod rather than Init, unlike HandleAnimationPointers.
            if (_assignLocation.InitMethod && _optDynamicInstances != null)
            {
                string instance = _optDynamicInstances.GetInstance(node);
                if (instance != null && !LanguageModelUtils.MustOmitColumnVarAssign(node))
                {
                    _statements.AddStatement(LMHelp.CreateAddressAssignStatment(curAccess.DuplicatedExpression, LMHelp.CreateVarExpr(instance), false));
                }
            }
        }

        /// <summary>The value is the default of its type class: the instance holds it already.</summary>
        private static bool IsDefaultValue(IExpression value, TypeClass typeClass)
        {
            // Anything that is not a literal with a value is never treated as a default.
            ILiteralExpression literal = value as ILiteralExpression;
            if (literal == null || literal.Value == null)
                return false;
            object v = literal.Value;
            switch (typeClass)
            {
                case TypeClass.Bool:
                    return v is bool && !(bool)v;
                case TypeClass.Real:
                case TypeClass.LReal:
                    // Zero counts in both double and float form, e.g. 0.0 as a double literal
                    // returns true for REAL.
                    return (v is double && (double)v == 0.0) || (v is float && (float)v == 0.0f);
                case TypeClass.String:
                case TypeClass.WString:
                    return v is string && ((string)v).Length == 0;
                case TypeClass.Bit:
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.DWord:
                case TypeClass.LWord:
                case TypeClass.SInt:
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.LInt:
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                case TypeClass.ULInt:
                    // Only zeros boxed as long, int or ulong match. For example, a zero boxed as
                    // short returns false.
                    return (v is long && (long)v == 0L) || (v is int && (int)v == 0) || (v is ulong && (ulong)v == 0UL);
            }
            // Type classes not listed in the switch, such as time types, never count as default.
            return false;
        }

        /// <summary>The member's value is the one the element's base sets itself.</summary>
        private static bool IsDefaultInitialisation(ITypeNode node, IExpression value, bool bNeedsCenter)
        {
            // Matching is done on the value's text and the node's complete path. Both the
            // qualified and the unqualified enum names are accepted.
            string stValue = value != null ? value.ToString() : null;
            string stFullName = node.CompletePath;
            if (stValue == "VisuEnumSimpleType.VISU_ST_RECTANGLE" || stValue == "VisuElems.VisuEnumSimpleType.VISU_ST_RECTANGLE")
                return true;
            if ((stFullName == "m_StaticColors.NormalColors.dwFillColor" || stFullName == "m_StaticColors.AlarmColors.dwFillColor") && stValue == "4294967295")
                return true;
            if ((stFullName == "m_StaticColors.NormalColors.dwFrameColor" || stFullName == "m_StaticColors.AlarmColors.dwFrameColor") && stValue == "4278190080")
                return true;
            if (stFullName == "m_StaticElementLook.iLineWidth" && stValue == "1")
                return true;
            if (stFullName == "m_StaticElementLook.dwFillFlags" && (stValue == "VisuEnumBrushStyle.BS_SOLID" || stValue == "VisuElems.VisuEnumBrushStyle.BS_SOLID"))
                return true;
            if (stFullName == "m_StaticElementLook.dwFrameFlags" && (stValue == "VisuEnumPenStyle.PS_SOLID" || stValue == "VisuElems.VisuEnumPenStyle.PS_SOLID"))
                return true;
            // The centre members are skipped whenever the element does not need a centre, whatever
            // their value.
            if ((stFullName == "m_StaticCenter.iX" || stFullName == "m_StaticCenter.iY") && !bNeedsCenter)
                return true;
            return false;
        }

        /// <summary>The element's static shape optimizer sets this member itself.</summary>
        private static bool IsDefaultInitialisationForElement(IVisualElem elem, IBasicTypeNode node)
        {
            // Only whether the attribute is present is checked, never its value.
            return elem != null && node.Attributes.HasAttribute("DefaultInitialisationByElement");
        }

        /// <summary>
        /// The literal is a number (or TRUE/FALSE, as 1/0 when <paramref name="bBoolAsNumber"/> is set)
        /// of the expected value.
        /// </summary>
        private bool IsNumericLiteralOfValueAndCheckMessages(long expected, ILiteralExpression literal, bool bBoolAsNumber)
        {
            if (literal == null || literal.Value == null)
                return false;
            object v = literal.Value;
            long actual;
            // TRUE and FALSE count as 1 and 0 only when bBoolAsNumber is set. Otherwise a bool
            // literal returns false.
            if (v is bool && bBoolAsNumber)
                actual = (bool)v ? 1L : 0L;
            else if (v is long || v is int || v is short || v is sbyte || v is ulong || v is uint || v is ushort || v is byte)
                actual = Convert.ToInt64(v);
            else
                return false;
            // Non-integer literals such as 1.0 never match. A ulong above the long range makes
            // Convert.ToInt64 throw an OverflowException.
            return actual == expected;
        }

        #endregion
    }
}

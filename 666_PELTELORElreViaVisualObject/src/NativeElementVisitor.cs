/*
 * Turns the type-node trees of visual elements into generated declarations and statements that
 * describe native control methods and their parameters. A caller first selects an element through
 * CurrentElement or CurrentFlatVisualElementEntry and then walks that element's type nodes with
 * this visitor. During the walk, Push and Pop keep four parallel stacks: a dotted access path, an
 * init-or-update destination inherited from ancestors, an animation flag, and the optional client
 * animation builder's own stack. Each basic node that carries a value becomes a one-parameter init
 * or update method on the element's NativeElementDescription, unless it sits inside a VisuBlobInit
 * struct, where it becomes a blob assignment instead. After the walk, GetDeclarations produces the
 * element array, the method arrays and the parameter arrays, and GetInitAssignments and
 * GetUpdateAssignments produce the statements that fill each parameter slot with a pointer, a type
 * index and a size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Per-element descriptions are kept in _nativeElements, keyed by element. Every Push has a
    /// matching Pop, so the four stacks always stay the same depth. Every lookup through
    /// CurrentNativeElement needs an element to have been selected first.
    /// </summary>
    [TypeGuid("{2203B166-51D7-4039-B009-6A68BE5AD01E}")]
    internal class NativeElementVisitor : INativeElementVisitor, ITypeNodeVisitor
    {
        /// <summary>
        /// Holds the element whose description receives the methods found during the walk. It stays
        /// null until CurrentElement or CurrentFlatVisualElementEntry is set, and
        /// CurrentNativeElement cannot resolve a description before then.
        /// </summary>
        private IVisualElem _currentElement;
        /// <summary>
        /// Has one entry per pushed node. An entry is true when that node or any ancestor carries
        /// the "AnimationData" attribute, as computed by ContainsAnimationData.
        /// </summary>
        private Stack<bool> _animationData;
        /// <summary>
        /// A description's Index is the dictionary Count at the moment it is inserted, so the first
        /// element seen gets 0, the second gets 1, and so on. These indexes are the slots used in
        /// the generated elements array.
        /// </summary>
        private readonly Dictionary<IVisualElem, NativeElementDescription> _nativeElements;
        /// <summary>
        /// Has one destination per pushed node, computed by GetAssignLocation.
        /// visit(IBasicTypeNode) reads it to choose between an init method and an update method.
        /// </summary>
        private Stack<AssignLocation> _assignLocation;
        /// <summary>
        /// INIT places a value into the element's init methods and UPDATE places it into its update
        /// methods. The root default is INIT.
        /// </summary>
        private enum AssignLocation        
        {
            INIT, UPDATE
        }
        /// <summary>
        /// Builds the dotted access path of the node currently being visited. That path becomes the
        /// method name whenever no Html5ControlMethodNode attribute overrides it.
        /// </summary>
        private MethodNameStack _methodNameStack;
        /// <summary>
        /// Is null when the parameterless constructor is used. Every use below goes through the
        /// null-conditional operator, so a missing builder simply skips the animation handling.
        /// </summary>
        private readonly ClientAnimationBuilder _optClientAnimations;
        /// <summary>
        /// Is non-null only while the children of a VisuBlobInit struct are being visited. During
        /// that time, valued basic nodes are collected here as assignments instead of becoming
        /// methods.
        /// </summary>
        private BlobInitCollector _blobInitCollector;
        /// <summary>
        /// The statements generated from this collector are appended after the statements of all
        /// elements in GetInitAssignments.
        /// </summary>
        private AssignmentCollector _additionalInitAssignments;
        /// <summary>
        /// The statements generated from this collector are appended after the statements of all
        /// elements in GetUpdateAssignments.
        /// </summary>
        private AssignmentCollector _additionalUpdateAssignments;
        /// <summary>
        /// Is filled lazily by GetDeclarations or GetCurrentNativeElementInstance. The first
        /// context seen fixes the name, and later calls reuse it even if they pass another context.
        /// </summary>
        private string _stNativeElementsArrayName;

        /// <summary>
        /// Creates a visitor that has no client animation builder, so all animation hooks are
        /// skipped.
        /// </summary>
        public NativeElementVisitor() : this(null)
        {}

        /// <summary>
        /// One language model builder is shared by the two additional collectors and the method
        /// name stack. Each blob collector created during the walk gets a builder of its own.
        /// </summary>
        public NativeElementVisitor(ClientAnimationBuilder optClientAnimations)
        {
            _optClientAnimations = optClientAnimations;

            // This builder creates the variable and member access expressions used for method
            // paths and the expressions parsed for collected assignments.
            var lmBuilder = APEnvironment.LMServiceProvider.CreatorService.CreateLanguageModelBuilder();
            _animationData = new Stack<bool>();
            _assignLocation = new Stack<AssignLocation>();
            _nativeElements = new Dictionary<IVisualElem, NativeElementDescription>();
            _additionalInitAssignments = new AssignmentCollector(lmBuilder);
            _additionalUpdateAssignments = new AssignmentCollector(lmBuilder);
            _methodNameStack = new MethodNameStack(lmBuilder);
        }

        #region Helper classes
        /// <summary>
        /// Every entry holds the full access path down to its node rather than just the node name.
        /// For example, pushing nodes "a", "b" and "c" stores a, then a.b, then a.b.c, and the next
        /// Pop returns a.b.c.
        /// </summary>
        private class MethodNameStack
        {
            private readonly Stack<MethodNameExpression> _methodName = new Stack<MethodNameExpression>();
            private ILanguageModelBuilder LMBuilder { get; }

            public MethodNameStack(ILanguageModelBuilder lmBuilder)
            {
                LMBuilder = lmBuilder;
            }

            /// <summary>
            /// A node pushed onto a non-empty stack is appended as a member access of the current
            /// top entry. A node pushed onto an empty stack starts a new path with its bare name.
            /// </summary>
            public void Push(ITypeNode item)
            {
                var variableAccess = LMBuilder.CreateVariableExpression(null, item.Name);
                if (_methodName.Count > 0)
                    _methodName.Push(new MethodNameExpression(LMBuilder.CreateCompoAccessExpression(null, _methodName.Peek().ToExpression(), variableAccess)));
                else
                    _methodName.Push(new MethodNameExpression(variableAccess));
            }

            /// <summary>
            /// Removes and returns the deepest path. Stack&lt;T&gt;.Pop throws
            /// InvalidOperationException when the stack is empty, so every Pop must follow a
            /// matching Push.
            /// </summary>
            public MethodNameExpression Pop()
            {
                return _methodName.Pop();
            }

            /// <summary>
            /// Called each time a new element is selected, so method paths never carry over from
            /// the previous element.
            /// </summary>
            public void Clear()
            {
                _methodName.Clear();
            }
        }

        /// <summary>
        /// Wraps an access-path expression. ToString gives the method name text that is used as the
        /// dictionary key in the description.
        /// </summary>
        private class MethodNameExpression
        {
            private IExpression _methodNameExpression;

            public MethodNameExpression(IExpression expression)
            {
                _methodNameExpression = expression;
            }

            public override string ToString()
            {
                return _methodNameExpression.ToString();
            }

            public IExpression ToExpression()
            {
                return _methodNameExpression;
            }
        }

        /// <summary>
        /// Describes one element. It holds its init and update methods, each keyed by method name,
        /// plus any blob collectors, and it generates the declarations and statements for them.
        /// Adding a name that already exists replaces the stored method.
        /// </summary>
        [TypeGuid("{9FE5628F-0567-4DE8-80BA-176353964AA5}")]
        private class NativeElementDescription : INativeElementDescription
        {
            /// <summary>
            /// Stays null until the first AddBlobInitCollector call. After that, it holds the
            /// collectors in the order the VisuBlobInit structs finished.
            /// </summary>
            private List<BlobInitCollector> _blobInitCollectors;

            /// <summary>
            /// Caches one generated identifier per code generation context. The declaration and
            /// every later reference therefore get the same unique name instead of asking the
            /// identifier generator again.
            /// </summary>
            private class UniqueNameHelper
            {
                private Dictionary<CodeGenContext, string> _initMethodsName = new Dictionary<CodeGenContext, string>();
                private Dictionary<CodeGenContext, string> _updateMethodsName = new Dictionary<CodeGenContext, string>();

                /// <summary>
                /// The first call for a context generates a name scoped to the visual object's meta
                /// object name. Later calls for that context return the stored name.
                /// </summary>
                public string GetInitMethodsName(CodeGenContext context)
                {
                    if (!_initMethodsName.ContainsKey(context))
                        _initMethodsName[context] = context.IdentifierGenerator.GetUniqueVariableName(context.VisualObject.MetaObject.Name, "_nativeElementInitMethods");
                    return _initMethodsName[context];
                }

                /// <summary>
                /// Works the same way as GetInitMethodsName, but for the array of update methods
                /// and with its own cache.
                /// </summary>
                public string GetUpdateMethodsName(CodeGenContext context)
                {
                    if (!_updateMethodsName.ContainsKey(context))
                        _updateMethodsName[context] = context.IdentifierGenerator.GetUniqueVariableName(context.VisualObject.MetaObject.Name, "_nativeElementUpdateMethods");
                    return _updateMethodsName[context];
                }
            }

            /// <summary>
            /// Each description has its own cache, so two elements get distinct array names even
            /// within the same context.
            /// </summary>
            UniqueNameHelper UniqueNameHelperInstance { get; } = new UniqueNameHelper();

            /// <summary>
            /// Element type of the generated method arrays. It is used in the ARRAY declaration
            /// built by GetMethodDeclarations.
            /// </summary>
            private const string VISU_NATIVE_ELEMENT_METHOD = "VisuNativeControl.VisuNativeElementMethod";
            private const string REGISTER_METHOD_NAME = "RegisterMethodName";

            /// <summary>
            /// Both dictionaries are keyed by method name. Their Values supply the methods in
            /// enumeration order for both the declarations and the assignment statements.
            /// </summary>
            private Dictionary<string, NativeElementMethod> _initMethods = new Dictionary<string, NativeElementMethod>();
            private Dictionary<string, NativeElementMethod> _updateMethods = new Dictionary<string, NativeElementMethod>();

            private NativeElementDescription() {}

            /// <summary>
            /// The index is the element's slot in the elements array, the name is the element type
            /// name passed to the RegisterElementName call, and the source position may be null.
            /// </summary>
            public NativeElementDescription(int index, string name, VisualSourcePosition sourcePosition)
            {
                Index = index;

                Name = name;
                SourcePosition = sourcePosition;
            }

            /// <summary>
            /// The new method's array index is the number of init methods held before this call, so
            /// the first init method gets 0. Init methods always use the Common editor type and
            /// carry an update type of 0.
            /// </summary>
            public void AddInitMethod(string methodName, IList<string> parameters, IList<ITypeNode> parameterTypeNodes, short typeNodeId)
            {
                var methodCount = _initMethods.Count;
                _initMethods[methodName] = new NativeElementMethod(methodCount, methodName, parameters, parameterTypeNodes, GetTypeNodeSourcePosition(typeNodeId), false);
            }

            /// <summary>
            /// The init-type flag becomes the method's UpdateType, 1 when set and 0 otherwise. The
            /// editor type decides whether ArrayRange handling applies in GetAssignments.
            /// </summary>
            public void AddUpdateMethod(string methodName, IList<string> parameters, IList<ITypeNode> parameterTypeNodes, short typeNodeId, bool bIsUpdateTypeInit, EditorType editorType)
            {
                var methodCount = _initMethods.Count;
                _updateMethods[methodName] = new NativeElementMethod(methodCount, methodName, parameters, parameterTypeNodes, GetTypeNodeSourcePosition(typeNodeId), bIsUpdateTypeInit, editorType);
            }

            /// <summary>
            /// Returns null when the element has no source position. Otherwise it returns a copy
            /// with the type node id set, so the element's own shared position object is left
            /// unchanged.
            /// </summary>
            private VisualSourcePosition GetTypeNodeSourcePosition(short typeNodeId)
            {
                if (SourcePosition == null)
                    return null;
                var pos = (VisualSourcePosition) SourcePosition.Clone();
                pos.SetTypeNodeId(typeNodeId);
                return (VisualSourcePosition) pos.Clone();
            }

            /// <summary>
            /// Declares a method array only for a set that is non-empty. An empty set would
            /// otherwise yield a declaration like ARRAY[0..-1]. An element with no methods returns
            /// an empty list.
            /// </summary>
            public List<VarInfo> GetDeclarations(CodeGenContext context)
            {
                var varInfos = new List<VarInfo>();
                if (InitMethodsCount > 0)
                    varInfos.AddRange(GetMethodDeclarations(GetInitMethodsArrayName(context), _initMethods, context));
                if (UpdateMethodsCount > 0)
                    varInfos.AddRange(GetMethodDeclarations(GetUpdateMethodsArrayName(context), _updateMethods, context));
                return varInfos;
            }

            /// <summary>
            /// Collectors are kept in the order they are attached, and GetBlobInitBuilder yields
            /// builders in that same order.
            /// </summary>
            public void AddBlobInitCollector(BlobInitCollector collector)
            {
                if (_blobInitCollectors == null)
                    _blobInitCollectors = new List<BlobInitCollector>();
                _blobInitCollectors.Add(collector);
            }

            /// <summary>
            /// Is an iterator, so the builders are created only when the caller enumerates the
            /// result. Each collector produces one builder that opens a struct named after the
            /// collector's node, appends the collected assignments in order, and closes the struct.
            /// </summary>
            public IEnumerable<VisuBlobInitCodeBuilder> GetBlobInitBuilder(CodeGenContext context)
            {
                foreach (var blobInitCollector in _blobInitCollectors)
                {
                    var g = new VisuBlobInitCodeBuilder(blobInitCollector.Node, context.OptionalTypesMap, context.LMHelp);
                    g.OpenStruct(blobInitCollector.Node.Name);
                    foreach (var assignment in blobInitCollector.Assignments)
                        g.AppendAssignment(assignment.LValue, assignment.RValue);
                    g.CloseStruct();

                    yield return g;
                }
            }

            /// <summary>
            /// The init pass covers both sets. It emits the init methods first and then the update
            /// methods, with bInit true for both, so update methods can still contribute their
            /// ArrayRange type and size entries at init time.
            /// </summary>
            public ISequenceStatement GetInitAssignments(CallerLocation caller, CodeGenContext context)
            {
                return DoGetAssignments(_initMethods.Values, _updateMethods.Values, caller, context, true);
            }

            /// <summary>
            /// The update pass covers only the update methods, so init methods never produce
            /// statements here.
            /// </summary>
            public ISequenceStatement GetUpdateAssignments(CallerLocation caller, CodeGenContext context)
            {
                return DoGetAssignments(null, _updateMethods.Values, caller, context, false);
            }

            /// <summary>
            /// Is true once GenerateAssignmentValue has declared a lazy variable for any init
            /// method. It is therefore meaningful only after the assignment statements have been
            /// generated.
            /// </summary>
            public bool UsingInitInstanceLazies { get { return _initMethods.Values.Any(method => method.UsingInstanceLazies); } }
            public bool UsingUpdateInstanceLazies { get { return _updateMethods.Values.Any(method => method.UsingInstanceLazies); } }

            /// <summary>
            /// Builds the call VisuElems.g_nativeElementNameIdManager.RegisterMethodName with the
            /// method name as a literal. The result is used as the initial value of each methodId
            /// entry.
            /// </summary>
            private IExpression CreateRegisterMethodNameExpression(string stMethodName, LanguageModelHelper lmh)
            {
                var instManager = lmh.Builder6.CreateCompoAccessExpression(null, lmh.Builder6.CreateVariableExpression(null, VISU_ELEMS_NAMESPACE), lmh.Builder6.CreateVariableExpression(null, INST_NAME_ID_MANAGER));
                var literalMethodName = lmh.Builder6.CreateLiteralExpression(null, stMethodName);
                return lmh.CreateMethodCallExpression(instManager, REGISTER_METHOD_NAME, literalMethodName);
            }

            /// <summary>
            /// Declares one array of VisuNativeElementMethod sized to the number of methods. For
            /// each method it adds three input assignments: methodId, pParameterList and
            /// methodFlags. For example, two methods give ARRAY[0..1] with six input assignments.
            /// </summary>
            private List<VarInfo> GetMethodDeclarations(string methodArrayName, Dictionary<string, NativeElementMethod> methods, CodeGenContext context)
            {
                var varInfos = new List<VarInfo>();
                // An empty array name yields no declarations at all.
                if (!string.IsNullOrEmpty(methodArrayName))
                {
                    var lmBuilder = context.LMHelp.Builder;
                    var methodCount = methods.Count;
                    // The upper bound is count minus one. GetDeclarations calls this only for
                    // non-empty sets.
                    var methodArray = VarInfo.Create(methodArrayName, String.Format("ARRAY[0..{0}] OF {1}", methodCount - 1, VISU_NATIVE_ELEMENT_METHOD));

                    var inputAssignments = new List<IAssignmentExpression>();
                    foreach (var entry in methods)
                    {
                        var methodName = entry.Key;
                        var method = entry.Value;

                        // pParameterList holds the address of the method's parameter list
                        // variable. methodFlags holds UpdateType as a byte literal, which is 1 for
                        // methods flagged as type init.
                        var inputAssignment = new[]
                        {
                            lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "methodId"), CreateRegisterMethodNameExpression(methodName, context.LMHelp)),
                            lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "pParameterList"), lmBuilder.CreateOperatorExpression(null, Operator.AddressOf, lmBuilder.ParseExpression(null, method.GetParameterListName(context), true))),
                            lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "methodFlags"), lmBuilder.CreateLiteralExpression(null, (long) method.UpdateType, TypeClass.Byte))
                        };
                        // The three assignments per method are appended in the dictionary's
                        // enumeration order, which must match the order used for the method's
                        // array slot.
                        inputAssignments.AddRange(inputAssignment);

                        // Each method's parameter array and parameter list are added to the result
                        // before the method array, so they are declared ahead of it in the
                        // returned list.
                        varInfos.AddRange(method.GetDeclarations(context));
                    }
                    // All collected input assignments are attached to the single array declaration
                    // as its initializers.
                    methodArray.SetInputAssignments(inputAssignments.ToArray());
                    varInfos.Add(methodArray);
                }
                return varInfos;
            }

            #region Helper members

            /// <summary>
            /// Merges the statements of every method into one sequence. The last argument to
            /// GetAssignments tells a method whether it is being emitted as an init method or as an
            /// update method, which changes which statements it produces.
            /// </summary>
            private ISequenceStatement DoGetAssignments(IEnumerable<NativeElementMethod> methodsInit, IEnumerable<NativeElementMethod> methodsUpdate, CallerLocation caller, CodeGenContext context, bool bInit)
            {
                var sequenceStmt = context.LMHelp.Builder.CreateSequenceStatement(null);
                if (bInit)
                {
                    foreach (var method in methodsInit)
                        sequenceStmt.AddSequenceStatement(method.GetAssignments(caller, context, bInit, true));
                }
                foreach (var method in methodsUpdate)
                    sequenceStmt.AddSequenceStatement(method.GetAssignments(caller, context, bInit, false));

                return sequenceStmt;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Is the element type name, and it is registered as the element's identifier in the
            /// generated initializer.
            /// </summary>
            public string Name { get; }
            /// <summary>
            /// May be null when the element was selected without an index or ID that resolves to a
            /// position.
            /// </summary>
            public VisualSourcePosition SourcePosition { get; }

            /// <summary>
            /// Delegates to the per-description cache, so GetDeclarations and the elements array
            /// initializer refer to the same identifier.
            /// </summary>
            public string GetInitMethodsArrayName(CodeGenContext context)
            {
                return UniqueNameHelperInstance.GetInitMethodsName(context);
            }

            public string GetUpdateMethodsArrayName(CodeGenContext context)
            {
                return UniqueNameHelperInstance.GetUpdateMethodsName(context);
            }

            /// <summary>
            /// GetDeclarations in the visitor compares these counts with zero to choose between an
            /// address and VisuElems.NULL.
            /// </summary>
            public int InitMethodsCount => _initMethods.Count;
            public int UpdateMethodsCount => _updateMethods.Count;
            /// <summary>
            /// Is fixed by the constructor and used both as the slot in the elements array and in
            /// GetCurrentNativeElementInstance.
            /// </summary>
            public int Index { get; private set; }

            public IEnumerable<INativeElementMethod> InitMethods => _initMethods.Values;

            public IEnumerable<INativeElementMethod> UpdateMethods => _updateMethods.Values;

            #endregion
        }

        /// <summary>
        /// Represents one method call of a native element. It keeps parallel lists of parameter
        /// texts and type nodes, with index i in one list matching index i in the other. It
        /// declares a parameter array and a parameter list, and it generates statements that write
        /// each parameter's pointer, type index and size into slot i.
        /// </summary>
        [TypeGuid("{EB73A368-71F3-4B7F-8179-370469F28557}")]
        private class NativeElementMethod : INativeElementMethod
        {
            readonly string _methodName;
            /// <summary>
            /// Is a mutable list. GetAssignments overwrites entries whose type node holds a
            /// Constant expression, so later calls see the replaced text.
            /// </summary>
            readonly IList<string> _parameters;
            readonly IList<ITypeNode> _parameterTypeNodes;
            /// <summary>
            /// ArrayRange changes which statements GetAssignments produces. The other values are
            /// not examined anywhere in this class.
            /// </summary>
            readonly EditorType _editorType;
            /// <summary>
            /// Stored as 1 when the method was flagged as type init and 0 otherwise. It is emitted
            /// as the byte literal methodFlags.
            /// </summary>
            readonly int _updateType;

            /// <summary>
            /// Element type of the parameter array and struct type of the parameter list variable.
            /// </summary>
            private const string VISU_FB_ANALYZE_PARAMETER = "VisuElems.VisuFbAnalyzeParameter";
            private const string VISU_NATIVE_ELEMENT_METHOD_PARAMETER_LIST = "VisuNativeControl.VisuNativeElementMethodParameterList";

            /// <summary>
            /// Caches the parameter array name and the parameter list name for each context, so the
            /// declarations, the pointer assignments and the methodId initializers all use
            /// identical identifiers.
            /// </summary>
            private class UniqueNameHelper
            {
                private Dictionary<CodeGenContext, string> _methodParametersName = new Dictionary<CodeGenContext, string>();
                private Dictionary<CodeGenContext, string> _methodParameterListName = new Dictionary<CodeGenContext, string>();

                public string GetMethodParametersName(CodeGenContext context)
                {
                    if (!_methodParametersName.ContainsKey(context))
                        _methodParametersName[context] = context.IdentifierGenerator.GetUniqueVariableName(context.VisualObject.MetaObject.Name, "_nativeElementMethodParameters");
                    return _methodParametersName[context];
                }

                public string GetMethodParameterListName(CodeGenContext context)
                {
                    if (!_methodParameterListName.ContainsKey(context))
                        _methodParameterListName[context] = context.IdentifierGenerator.GetUniqueVariableName(context.VisualObject.MetaObject.Name, "_nativeElementMethodParameterList");
                    return _methodParameterListName[context];
                }
            }

            NativeElementMethod.UniqueNameHelper UniqueNameHelperInstance { get; } = new UniqueNameHelper();

            NativeElementMethod() { }

            /// <summary>
            /// The editor type defaults to Common. Only AddUpdateMethod passes another value.
            /// </summary>
            public NativeElementMethod(int arrayIndex, string methodName, IList<string> parameters, IList<ITypeNode> parameterTypeNodes, VisualSourcePosition sourcePosition, bool bIsUpdateTypeInit, EditorType editorType = EditorType.Common)
            {
                _methodName = methodName;
                _parameters = parameters;
                _parameterTypeNodes = parameterTypeNodes;
                _editorType = editorType;

                _updateType = bIsUpdateTypeInit ? 1 : 0;

                ArrayIndex = arrayIndex;
                SourcePosition = sourcePosition;
            }

            /// <summary>
            /// Is used for expression positions and messages. GetExprementPosition and the message
            /// calls read it directly, so a method with no position cannot generate statements.
            /// </summary>
            VisualSourcePosition SourcePosition { get; set;  }

            /// <summary>
            /// Gives generated statements the position of the method's type node, so messages and
            /// online IDs point back to that node.
            /// </summary>
            private IExprementPosition GetExprementPosition(ILanguageModelBuilder3 lmmBuilder)
            {
                return lmmBuilder.CreateExprementPosition(SourcePosition.Position);
            }

            #region Declarations

            /// <summary>
            /// Declares ARRAY[0..n-1] of VisuFbAnalyzeParameter for n parameters, together with a
            /// parameter list whose pParams is the address of that array and whose nParams is n.
            /// For example, one parameter gives ARRAY[0..0] and nParams 1.
            /// </summary>
            public List<VarInfo> GetDeclarations(CodeGenContext context)
            {
                var lmBuilder = context.LMHelp.Builder;
                var parameterCount = _parameters.Count;
                var parameterArray = VarInfo.Create(GetParameterArrayName(context), String.Format("ARRAY[0..{0}] OF {1}", parameterCount - 1, VISU_FB_ANALYZE_PARAMETER));
                var parameterList = VarInfo.Create(GetParameterListName(context), VISU_NATIVE_ELEMENT_METHOD_PARAMETER_LIST);
                IAssignmentExpression[] inputAssignments =
                {
                    lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "pParams"), lmBuilder.CreateOperatorExpression(null, Operator.AddressOf, lmBuilder.ParseExpression(null, GetParameterArrayName(context), true))),
                    lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "nParams"), lmBuilder.CreateLiteralExpression(null, parameterCount))
                };

                parameterList.SetInputAssignments(inputAssignments);
                return new List<VarInfo>{parameterArray, parameterList};
            }
            /// <summary>
            /// These literal values are written to dwVarType for array ranges, font structs and
            /// color values, in place of the index that D_GetVarTypeIndex returns for ordinary
            /// variables.
            /// </summary>
            const int ArrayRangeTypeId = 999;
            const int VisuStructFontTypeId = 998;
            const int VisuStructColorTypeId = 997;

            /// <summary>
            /// Plain access forms, such as a variable, member, index, global scope or dereference,
            /// can have their address taken directly. Any other expression, such as a literal, a
            /// call or an operator, must first be stored in a lazy variable. For example, "a.b"
            /// returns false and "a + 1" returns true.
            /// </summary>
            private bool UsingInstanceLaziesNecessary(IExpression exprToAssign)
            {
                if (exprToAssign is IVariableExpression ||
                    exprToAssign is ICompoAccessExpression ||
                    exprToAssign is IIndexAccessExpression ||
                    exprToAssign is IGlobalScopeExpression ||
                    exprToAssign is IDeRefAccessExpression)
                    // Evaluating properties is not required -> no lazies
                    return false;
                else
                    return true;
            }

            private IStatement CreateCheckedVarAssignmentLDateTypes(CodeGenContext context, ILanguageModelBuilder3 lmBuilder, IExpression exprToAssign)
            {
                var ldateType = lmBuilder.ParseType("LDATE");
                var ltimeType = lmBuilder.ParseType("LTime");
                var ldtType = lmBuilder.ParseType("LDT");
                var ltodType = lmBuilder.ParseType("LTOD");

                var lhsDate = lmBuilder.CreateVariableReference(null, DUP(exprToAssign, context));
                var hasTypeLD = lmBuilder.CreateHasTypeExpression(null, lhsDate, ldateType);
                var hasTypeLT = lmBuilder.CreateHasTypeExpression(null, lhsDate, ltimeType);
                var hasTypeLDT = lmBuilder.CreateHasTypeExpression(null, lhsDate, ldtType);
                var hasTypeLTOD = lmBuilder.CreateHasTypeExpression(null, lhsDate, ltodType);
                // Nests three OrElse operators, so the result is ((LD or LT) or LDT) or LTOD. Any
                // one match triggers the message.
                var valueCheckNotLDateTypes = lmBuilder.CreatePragmaOperatorExpression(null, Operator.OrElse, lmBuilder.CreatePragmaOperatorExpression(null, Operator.OrElse, lmBuilder.CreatePragmaOperatorExpression(null, Operator.OrElse, hasTypeLD, hasTypeLT), hasTypeLDT), hasTypeLTOD);
                var postInitStatements = new List<IStatement>();
                // The message is tied to this method's source position, so the error is reported
                // at the parameter's type node.
                var msgStmt = context.LMHelp.CreateMessageStatement(Strings.Html5Control_LDateTypesNotSupportedYet, Severity.Error, SourcePosition.Position, true);
                postInitStatements.Add(msgStmt);
                return lmBuilder.CreatePragmaIfStatement(null, valueCheckNotLDateTypes, lmBuilder.CreateSequenceStatement(null, postInitStatements), null); 
            }

            private IStatement CreateControlledVarAssignment(
                CallerLocation caller,
                CodeGenContext context,
                ILanguageModelBuilder3 lmBuilder, 
                IIndexAccessExpression curArrayExpr,
                IExpression value,
                IExpression exprToAssign)
            {
                // The same pointer assignment appears in both branches. The BIT or BOOL branch
                // uses a duplicate, and the else branch uses this instance.
                var safePtrAssignment = lmBuilder.CreateAssignmentStatement(GetExprementPosition(lmBuilder),
                        lmBuilder.CreateCompoAccessExpression(null, DUP(curArrayExpr, context), lmBuilder.CreateVariableExpression(null, "pVar")),
                        lmBuilder.CreateOperatorExpression(GetExprementPosition(lmBuilder), Operator.AddressOf, DUP(value, context)));

                // The two type checks test for BIT and BOOL. Despite the variable names, no other
                // type is tested.
                var typeLWord = lmBuilder.ParseType("BIT");
                var typeBool = lmBuilder.ParseType("BOOL");
                var hasTypeLWordTarget = lmBuilder.CreateVariableReference(null, DUP(exprToAssign, context));
                var hasTypeLWordTargetTypeLWord = lmBuilder.CreateHasTypeExpression(null, hasTypeLWordTarget, typeLWord);
                var hasTypeLWordTargetTypeBool = lmBuilder.CreateHasTypeExpression(null, hasTypeLWordTarget, typeBool);
                var lWordBitOffset = lmBuilder.CreateCompoAccessExpression(null, DUP(curArrayExpr, context), lmBuilder.CreateVariableExpression(null, "diBitOffset"));
                
                var postInitStatements = new List<IStatement>();
                postInitStatements.Add(DUP(safePtrAssignment, context));
                // D_StoreBitOffset writes into diBitOffset of the slot, together with the caller's
                // pointer offset variable. Its Boolean result only goes into the caller's dummy
                // variable.
                var storeBitOffsetStmt = lmBuilder.CreateAssignmentStatement(null, caller.GetBoolDummyVar(context.LMHelp), //Boolean result is not relevant
                    context.LMHelp.CreateOperatorExpression(null, Operator.D_StoreBitOffset, DUP(exprToAssign, context), caller.GetPointerOffsetVar(context.LMHelp), lWordBitOffset));
                postInitStatements.Add(storeBitOffsetStmt);
                // With property support, the offset is subtracted from pVarAdr of the value.
                // Without it, the offset is subtracted from pVar of the slot that was just
                // assigned.
                if (PropertySupportActive)
                {
                    var lwordPointerOffset = lmBuilder.CreateCompoAccessExpression(null, DUP(value, context), lmBuilder.CreateVariableExpression(null, "pVarAdr"));

                    // The caller's pointer offset is converted from Int to UInt before the
                    // subtraction.
                    var getOffsetAssignExpr = lmBuilder.CreateOperatorExpression(null, Operator.Minus, DUP(lwordPointerOffset, context), lmBuilder.CreateConversionExpression(null, TypeClass.Int, TypeClass.UInt, caller.GetPointerOffsetVar(context.LMHelp)));
                    postInitStatements.Add(lmBuilder.CreateAssignmentStatement(null, lwordPointerOffset, getOffsetAssignExpr));
                }
                else
                {
                    var lwordPointerOffset = lmBuilder.CreateCompoAccessExpression(null, DUP(curArrayExpr, context), lmBuilder.CreateVariableExpression(null, "pVar"));
                    var getOffsetAssignExpr = lmBuilder.CreateOperatorExpression(null, Operator.Minus, DUP(lwordPointerOffset, context), lmBuilder.CreateConversionExpression(null, TypeClass.Int, TypeClass.UInt, caller.GetPointerOffsetVar(context.LMHelp)));
                    postInitStatements.Add(lmBuilder.CreateAssignmentStatement(null, lwordPointerOffset, getOffsetAssignExpr));
                }
                // Either type match selects the bit-offset sequence. Otherwise the plain pointer
                // assignment is used.
                var checkLTypeLWord = lmBuilder.CreatePragmaOperatorExpression(null, Operator.OrElse, hasTypeLWordTargetTypeLWord, hasTypeLWordTargetTypeBool);
                return lmBuilder.CreatePragmaIfStatement(null, checkLTypeLWord, lmBuilder.CreateSequenceStatement(null, postInitStatements), context.LMHelp.CreateSequenceStatement(safePtrAssignment));
            }

            /// <summary>
            /// For array-range parameters, this writes only dwVarType = ArrayRangeTypeId and
            /// dwVarSize = SIZEOF(expression). It sets no pointer. GetAssignments uses it in the
            /// init pass for update methods that have the ArrayRange editor type.
            /// </summary>
            private void AddTypeAndSizeAssignmentArrayRange(ISequenceStatement2 assignments, CodeGenContext context, ILanguageModelBuilder3 lmBuilder, IIndexAccessExpression curArrayExpr, IExpression exprToAssign)
            {
                var sizeAssignment = lmBuilder.CreateAssignmentStatement(GetExprementPosition(lmBuilder), lmBuilder.CreateCompoAccessExpression(null, DUP(curArrayExpr, context), lmBuilder.CreateVariableExpression(null, "dwVarType")), lmBuilder.CreateLiteralExpression(null, ArrayRangeTypeId));
                var sizeOfExpr = lmBuilder.CreateOperatorExpression(null, Operator.SizeOf, DUP(exprToAssign, context));
                var sizeOfAssignment = lmBuilder.CreateAssignmentStatement(GetExprementPosition(lmBuilder), lmBuilder.CreateCompoAccessExpression(null, DUP(curArrayExpr, context), lmBuilder.CreateVariableExpression(null, "dwVarSize")), DUP(sizeOfExpr, context));
                assignments.AddStatement(sizeAssignment);
                assignments.AddStatement(sizeOfAssignment);
            }

            /// <summary>
            /// Appends three statements in order: pVar receives the address of the variable,
            /// dwVarType receives the given type expression, and dwVarSize receives the given size
            /// expression.
            /// </summary>
            private void AddVarTypeSizeAssignment(ILanguageModelBuilder3 lmBuilder, CodeGenContext context, IIndexAccessExpression curArrayExpr, IExpression variable, IExpression typeOf, IExpression sizeOf, ref ISequenceStatement2 assignments)
            {
                var dynamicAssignment = lmBuilder.CreateAssignmentStatement(GetExprementPosition(lmBuilder), lmBuilder.CreateCompoAccessExpression(null, DUP(curArrayExpr, context), lmBuilder.CreateVariableExpression(null, "pVar")), lmBuilder.CreateOperatorExpression(GetExprementPosition(lmBuilder), Operator.AddressOf, DUP(variable, context)));
                var typeAssignment = lmBuilder.CreateAssignmentStatement(null, lmBuilder.CreateCompoAccessExpression(null, DUP(curArrayExpr, context), lmBuilder.CreateVariableExpression(null, "dwVarType")), DUP(typeOf, context));
                var sizeAssignment = lmBuilder.CreateAssignmentStatement(GetExprementPosition(lmBuilder), lmBuilder.CreateCompoAccessExpression(null, DUP(curArrayExpr, context), lmBuilder.CreateVariableExpression(null, "dwVarSize")), DUP(sizeOf, context));
                assignments.AddStatement(dynamicAssignment);
                assignments.AddStatement(typeAssignment);
                assignments.AddStatement(sizeAssignment);
            }

            /// <summary>
            /// Declares a DWORD temporary in the caller's function block and assigns the color
            /// value to it. It then points parameter slot 0 at that temporary, or at a lazy copy
            /// when property support is active, with type VisuStructColorTypeId and size
            /// SIZEOF(temporary). Only slot 0 is filled, because this path is taken only for a
            /// single-parameter method.
            /// </summary>
            private ISequenceStatement2 GetAssignmentsColor(IBasicTypeNode btn, CallerLocation caller, CodeGenContext context)
            {
                IExpression exprToAssign = null;  //this is needed only if PropertySupportActive
                var lmBuilder = context.LMHelp.Builder;
                var safeColorAssignments = lmBuilder.CreateSequenceStatement(null);
                // Always addresses slot 0 of the parameter array.
                var curArrayExpr = lmBuilder.CreateIndexAccessExpression(null,
                    lmBuilder.CreateVariableExpression(null, GetParameterArrayName(context)),
                    lmBuilder.CreateLiteralExpression(null, 0));

                //Make a variable in the method that can hold a pointer. (cannot use the input param, because we wanna write to it)
                string dummyVariableName = caller.NamesGen.GetUniqueVarName("instvar");
                // The temporary takes the method's source position so its declaration is reported
                // at this node.
                VarInfo varInfoColorTemp = VarInfo.Create(dummyVariableName, "DWORD");
                varInfoColorTemp.sourceposition = this.SourcePosition;
                caller.FB.DeclareVariable(varInfoColorTemp);

                var exprInstVarColor = lmBuilder.CreateVariableExpression(GetExprementPosition(lmBuilder), dummyVariableName);
                var colorTypeVariable = lmBuilder.CreateLiteralExpression(null, VisuStructColorTypeId);
                var addressColor = lmBuilder.CreateOperatorExpression(null, Operator.SizeOf, DUP(exprInstVarColor, context));

                IStatement assignValue;
                // The converter and the parameter block below are handed to the named-object
                // helper, which may produce the whole color assignment by itself.
                IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true,false,DisplayMode.IECSyntax);
                var assignParameters = new HandleNamedObjectAssignmentParameters
                {
                    bOptimizeColorCodeGeneration = true,
                    bSkipStaticAlarmColorIf = false,
                    elem = null,
                    pos = null,
                    bUpdate = true,
                    lazySourcePos = LazySourcePosition.EmptyPosition,
                    conv = conv,
                    context = context,
                    lmHelp = context.LMHelp,
                    btn = btn,
                    curAccess = null,
                    lValue = exprInstVarColor
                };
                // The helper is tried first. Only when it reports false is the node's value
                // examined directly.
                if (TypeNodeValueAssignmentHelper.HandleNamedObjectAssignment(assignParameters, out assignValue))
                {
                    safeColorAssignments.AddStatement(assignValue);
                }
                else
                {
                    // get the IConstantWithOptionalExpression
                    var cwoe = btn.Value as IConstantWithOptionalExpression;

                    // check if it contains a string (= constant epression color is given as IEC-String) or not
                    if (cwoe != null)
                    {
                        // An expression that is empty adds no statement, so the temporary keeps
                        // its declared default.
                        if (!String.IsNullOrEmpty(cwoe.Expression))
                        {
                            var exprAssignedColor = context.LMHelp.Builder.ParseExpression(cwoe.Expression.ToString(), true);
                            assignValue = lmBuilder.CreateAssignmentStatement(null, exprInstVarColor, exprAssignedColor);
                            safeColorAssignments.AddStatement(assignValue);
                        }
                    }
                    // otherwise constant is uint -> simply assign value
                    else if (btn.Value is uint)
                    {
                        // For example, a uint value of 255 is parsed from the text "255" and
                        // assigned to the temporary.
                        var exprAssignedColor = context.LMHelp.Builder.ParseExpression(btn.Value.ToString(), true);
                        assignValue = lmBuilder.CreateAssignmentStatement(null, exprInstVarColor, exprAssignedColor);
                        safeColorAssignments.AddStatement(assignValue);
                    }
                }

                // With property support, the temporary is evaluated through D_Eval into a new lazy
                // variable, and the slot points at that lazy variable instead of the DWORD.
                if (PropertySupportActive)
                {
                    string templazyName = caller.NamesGen.GetUniqueVarName("instvar");
                    exprToAssign = lmBuilder.CreateVariableExpression(GetExprementPosition(lmBuilder), templazyName);
                    var evalExprInstVarColor = lmBuilder.CreateExpressionStatement(lmBuilder.CreateOperatorExpression(null, Operator.D_Eval, DUP(exprInstVarColor, context), DUP(exprToAssign, context)));
                    caller.FB.DeclareVariable(VarInfo.Create(templazyName, "__LAZY"));
                    safeColorAssignments.AddStatement(evalExprInstVarColor);
                    this.AddVarTypeSizeAssignment(lmBuilder, context, curArrayExpr, exprToAssign, colorTypeVariable, addressColor, ref safeColorAssignments);
                }
                else
                {
                    this.AddVarTypeSizeAssignment(lmBuilder, context, curArrayExpr, exprInstVarColor, colorTypeVariable, addressColor, ref safeColorAssignments);
                }

                return safeColorAssignments;
            }

            /// <summary>
            /// Declares a VisuStructFont temporary in the caller and fills it either from parameter
            /// 0's expression text or from the font description held by the struct node. It then
            /// points slot 0 at the temporary with type VisuStructFontTypeId and size
            /// SIZEOF(temporary).
            /// </summary>
            private ISequenceStatement2 GetAssignmentsFont(CallerLocation caller, CodeGenContext context)
            {
                var lmBuilder = context.LMHelp.Builder;
                var assignments = lmBuilder.CreateSequenceStatement(null);
                var curArrayExpr = lmBuilder.CreateIndexAccessExpression(null,
                    lmBuilder.CreateVariableExpression(null, GetParameterArrayName(context)),
                    lmBuilder.CreateLiteralExpression(null, 0));

                //Make a variable in the method that can hold a pointer. (cannot use the input param, because we wanna write to it)
                string dummyVariableName = caller.NamesGen.GetUniqueVarName("instvar");
                VarInfo varInfoStructFont = VarInfo.Create(dummyVariableName, "VisuElems.VisuStructFont");
                varInfoStructFont.sourceposition = this.SourcePosition;
                caller.FB.DeclareVariable(varInfoStructFont);

                var exprInstVarStructFont = lmBuilder.CreateVariableExpression(GetExprementPosition(lmBuilder), dummyVariableName);
                var fontTypeVariable = lmBuilder.CreateLiteralExpression(null, VisuStructFontTypeId);
                var addressStructFont = lmBuilder.CreateOperatorExpression(null, Operator.SizeOf, DUP(exprInstVarStructFont, context));
                // Font methods are registered with one parameter. That parameter is empty unless
                // the parent held a constant expression, in which case it is parsed here.
                if (!String.IsNullOrEmpty(_parameters[0]))
                {
                    var exprAssignedFont = context.LMHelp.Builder.ParseExpression(_parameters[0], true);
                    var assignValue = lmBuilder.CreateAssignmentStatement(null, exprInstVarStructFont, exprAssignedFont);
                    assignments.AddStatement(assignValue);
                }
                else
                {
                    IStatement safeFontAssignments;
                    // The helper's statement is added only when it reports success. Otherwise the
                    // temporary is left unassigned, but the pointer, type and size are still
                    // written.
                    if (TypeNodeValueAssignmentHelper.HandleFontDescriptionIf(context, context.LMHelp, _parameterTypeNodes[0] as IStructuredTypeNode, null, exprInstVarStructFont, out safeFontAssignments))
                        assignments.AddStatement(safeFontAssignments);
                }

                // The pointer, type and size are written whichever way the temporary was filled.
                this.AddVarTypeSizeAssignment(lmBuilder, context, curArrayExpr, exprInstVarStructFont, fontTypeVariable, addressStructFont, ref assignments);
                return assignments;
            }

            #endregion

            /// <summary>
            /// Reads the EditorType attribute only when the method has exactly one parameter. It
            /// returns false and an empty string for methods with several parameters or without the
            /// attribute.
            /// </summary>
            private bool GetEditorTypeIfAvailable(out string stEditorType)
            {
                stEditorType = String.Empty;
                if (_parameters.Count == 1 && _parameterTypeNodes[0].Attributes.HasAttribute("EditorType"))
                {
                    stEditorType = _parameterTypeNodes[0].Attributes.GetAttributeValue("EditorType");
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The Color and Font paths run only in the update pass, with bInit false. They also
            /// require a basic node for Color and a structured node for Font. In every other case
            /// this returns false with a fresh empty sequence, and GetAssignments falls through to
            /// its general parameter loop.
            /// </summary>
            public bool GetAssignmentsOfEditorTypeColorOrFont(CallerLocation caller, CodeGenContext context, bool bInit, out ISequenceStatement2 assignments)
            {
                string stEditorType;
                if (GetEditorTypeIfAvailable(out stEditorType) && stEditorType == "Color")
                {
                    var btn = _parameterTypeNodes[0] as IBasicTypeNode;
                    if (btn != null && !bInit)
                    {
                        assignments = GetAssignmentsColor(btn, caller, context);
                        return true;
                    }
                }

                if (GetEditorTypeIfAvailable(out stEditorType) && stEditorType == "Font")
                {
                    var structNode = _parameterTypeNodes[0] as IStructuredTypeNode;
                    if (!bInit && structNode != null)
                    {
                        assignments = GetAssignmentsFont(caller, context);
                        return true;
                    }
                }
                assignments = context.LMHelp.Builder.CreateSequenceStatement(null);
                return false;
            }

            /// <summary>
            /// A method name that is empty or contains a space cannot be called. For such a name,
            /// an error message statement is added and the method contributes nothing else.
            /// </summary>
            private bool IsCallMethodInavlid(CodeGenContext context, ISequenceStatement assignments)
            {
                if (String.IsNullOrEmpty(_methodName) || _methodName.Contains(" "))
                {
                    IStatement msgStmt = context.LMHelp.CreateMessageStatement(Strings.Html5ControlUndefinedJsMethod, Severity.Error, SourcePosition, true);
                    assignments.AddStatement(msgStmt);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Fills parameter slot i for each parameter i. An ArrayRange update method in the init
            /// pass gets type and size only. An init method, or any method in the update pass, gets
            /// the full pointer, type and size. A non-ArrayRange update method in the init pass
            /// gets nothing.
            /// </summary>
            public ISequenceStatement GetAssignments(CallerLocation caller, CodeGenContext context, bool bInit, bool bInitMethods)
            {
                var lmBuilder = context.LMHelp.Builder;

                var assignments = context.LMHelp.Builder.CreateSequenceStatement(null);
                if (IsCallMethodInavlid(context, assignments))
                    return assignments;

                // The out parameter replaces the sequence created above. Nothing has been added to
                // that sequence yet, because the validity check returns earlier whenever it adds
                // its message.
                if (GetAssignmentsOfEditorTypeColorOrFont(caller, context, bInit, out assignments))
                    return assignments;

                for (int i = 0; i < _parameters.Count; i++)
                {
                    // A basic node whose value is a Constant expression has its text replace the
                    // stored parameter string before parsing. Other values keep the string
                    // recorded during the visit.
                    var btn = _parameterTypeNodes[i] as IBasicTypeNode;
                    if (btn != null)
                    {
                        var cwoe = btn.Value as IConstantWithOptionalExpression2;
                        if (cwoe != null && cwoe.UsingType == ConstantWithOptionalExpressionType.Constant)
                        {
                            _parameters[i] = cwoe.Expression;
                        }
                    }
                    //Tag default as pragma to keep ONLINE ID as original attributed binding
                    var exprToAssign = lmBuilder.ParseExpression(GetExprementPosition(lmBuilder), SourcePosition.PositionPragma + _parameters[i], false);
                    // Slot i of this method's parameter array, where i is the parameter's index in
                    // the parallel lists.
                    var curArrayExpr = lmBuilder.CreateIndexAccessExpression(null,
                        lmBuilder.CreateVariableExpression(null, GetParameterArrayName(context)),
                        lmBuilder.CreateLiteralExpression(null, i));
                    IOperatorExpression typeOf;
                    IOperatorExpression sizeOf;
                    IStatement safeVarAssignments = null;
                    IStatement checkAndSafe = null;

                    // In the init pass, an update method that edits an array range records only
                    // the type and size of the range expression.
                    if (_editorType == EditorType.ArrayRange && bInit && !bInitMethods)
                    {
                        AddTypeAndSizeAssignmentArrayRange(assignments, context, lmBuilder, curArrayExpr, exprToAssign);
                    }
                    else if (!bInit || bInitMethods)
                    {
                        ISequenceStatement instantiations;
                        // May replace the expression with a lazy variable. The prerequisite
                        // statements that assign that variable come back through instantiations.
                        var value = GenerateAssignmentValue(exprToAssign, caller, context, out typeOf, out sizeOf, out instantiations, bInit);

                        //Do not add variable type and size assignment, if VisuConfig.VisuArrayRange is used.
                        if (_editorType != EditorType.ArrayRange)
                        {
                            // These two statements hold the type index and size taken from the
                            // value. They are added only after the pointer assignment.
                            safeVarAssignments = lmBuilder.CreateAssignmentStatement(null,
                                    lmBuilder.CreateCompoAccessExpression(null, DUP(curArrayExpr, context), lmBuilder.CreateVariableExpression(null, "dwVarType")),
                                    DUP(typeOf, context));
                            checkAndSafe = lmBuilder.CreateAssignmentStatement(GetExprementPosition(lmBuilder),
                                    lmBuilder.CreateCompoAccessExpression(null, DUP(curArrayExpr, context), lmBuilder.CreateVariableExpression(null, "dwVarSize")),
                                    DUP(sizeOf, context));
                        }

                        var typeCheckLDateTypes = CreateCheckedVarAssignmentLDateTypes(context, lmBuilder, exprToAssign);
                        var safeAssignVariables = CreateControlledVarAssignment(caller, context, lmBuilder,
                            curArrayExpr, value, exprToAssign);

                        assignments.AddSequenceStatement(instantiations);
                        assignments.AddStatement(lmBuilder.CreatePragmaStatement2(null, "lazytypeinference off"));
                        assignments.AddStatement(typeCheckLDateTypes);
                        assignments.AddStatement(safeAssignVariables);
                        assignments.AddStatement(lmBuilder.CreatePragmaStatement2(null, "lazytypeinference on"));
                        //Do not add variable type and size assignment, if VisuConfig.VisuArrayRange is used.
                        if (_editorType != EditorType.ArrayRange)
                        {
                            assignments.AddStatement(safeVarAssignments);
                            assignments.AddStatement(checkAndSafe);
                        }
                    }
                }

                return assignments;
            }

            /// <summary>
            /// Returns the expression whose address goes into pVar, along with the
            /// D_GetVarTypeIndex and SIZEOF expressions for it. A non-addressable expression is
            /// first stored in a new __LAZY variable in the caller. With property support in the
            /// update pass, the value is also evaluated through D_Eval into a second lazy variable,
            /// and that second variable becomes the returned value.
            /// </summary>
            private IExpression GenerateAssignmentValue(IExpression exprToAssign, CallerLocation caller, CodeGenContext context,
                out IOperatorExpression typeOf, out IOperatorExpression sizeOf, out ISequenceStatement prerequisiteStatements, bool bInit)
            {
                var lmBuilder = context.LMHelp.Builder;


                IExpression value;
                var preInitStatements = new List<IStatement>();
                if (UsingInstanceLaziesNecessary(exprToAssign))
                {
                    // Setting this flag lets the description, and through it the visitor, report
                    // that lazies are in use. That report is therefore correct only after
                    // GetAssignments has run.
                    UsingInstanceLazies = true;

                    string templazyName = caller.NamesGen.GetUniqueVarName("instvar");
                    VarInfo varInfo = VarInfo.Create(templazyName, "__LAZY");
                    varInfo.sourceposition = this.SourcePosition;
                    caller.FB.DeclareVariable(varInfo);
                    value = lmBuilder.CreateVariableExpression(GetExprementPosition(lmBuilder), templazyName);
                    var varAssignment = lmBuilder.CreateAssignmentStatement(GetExprementPosition(lmBuilder), DUP(value, context), DUP(exprToAssign, context));
                    // This reassignment changes only the local parameter. The caller's expression
                    // is left as it was, and later D_Eval calls read from the lazy variable.
                    exprToAssign = lmBuilder.CreateVariableExpression(GetExprementPosition(lmBuilder), templazyName);
                    preInitStatements.Add(varAssignment);
                }
                else
                {
                    value = DUP(exprToAssign, context);
                }
                // The type and size are taken from the value at this point, so the D_Eval variable
                // created below does not change them.
                typeOf = lmBuilder.CreateOperatorExpression(null, Operator.D_GetVarTypeIndex, DUP(value, context));
                sizeOf = lmBuilder.CreateOperatorExpression(null, Operator.SizeOf, DUP(value, context));

                // D_Eval copies the current expression into the new lazy variable. The returned
                // value then refers to that variable instead of the first one.
                if (PropertySupportActive && !bInit)
                {
                    UsingInstanceLazies = true;

                    string templazyName = caller.NamesGen.GetUniqueVarName("instvar");
                    caller.FB.DeclareVariable(VarInfo.Create(templazyName, "__LAZY"));
                    value = lmBuilder.CreateVariableExpression(GetExprementPosition(lmBuilder), templazyName);
                    var evalVarAssignment = lmBuilder.CreateExpressionStatement(lmBuilder.CreateOperatorExpression(null, Operator.D_Eval, DUP(exprToAssign, context), DUP(value, context)));
                    preInitStatements.Add(evalVarAssignment);
                }
                // Is an empty sequence when the expression was addressable and property support
                // did not apply.
                prerequisiteStatements = lmBuilder.CreateSequenceStatement(null, preInitStatements);
                return value;
            }

            /// <summary>
            /// The parameter array name is cached per context through this method's helper.
            /// </summary>
            private string GetParameterArrayName(CodeGenContext context)
            {
                return UniqueNameHelperInstance.GetMethodParametersName(context);
            }

            /// <summary>
            /// Is public because the method array initializer takes the address of this list.
            /// </summary>
            public string GetParameterListName(CodeGenContext context)
            {
                return UniqueNameHelperInstance.GetMethodParameterListName(context);
            }

            /// <summary>
            /// Is evaluated on every access. It is true only when the active profile implements
            /// IVisualizationProfile3, its language model version is at least 2.0, and general
            /// property support is switched on. A missing profile gives false.
            /// </summary>
            private bool PropertySupportActive
            {
                get
                {
                    var profile = APEnvironment.VisualizationProfileMgr.ActiveProfile as IVisualizationProfile3;
                    return profile != null && profile.ProfileInfo2.LanguageModelVersionInfo.GE(2, 0) && VisualOptionsWatcher.Singleton.GeneralPropertySupport;
                }
            }

            public int ArrayIndex { get; private set;  }
            /// <summary>
            /// Starts as false. Only GenerateAssignmentValue sets it, and nothing in the shown code
            /// resets it.
            /// </summary>
            public bool UsingInstanceLazies { get; private set; }

            /// <summary>
            /// Every expression that is placed into more than one generated statement goes through
            /// this helper.
            /// </summary>
            private T DUP<T>(T expr, CodeGenContext context) where T : IExprement
            {
                return context.LMHelp.Duplicate(expr);
            }

            public string Name { get { return _methodName; } }
            public IEnumerable<string> Parameters { get { return _parameters; } }
            /// <summary>
            /// The value passed to methodFlags in the method array initializer.
            /// </summary>
            public int UpdateType { get { return _updateType; } }
        }
        #endregion

        #region QueryHelper classes
        /// <summary>
        /// Collects the assignments of one VisuBlobInit struct. Node identifies the struct that
        /// owns the collector and names the struct that GetBlobInitBuilder opens.
        /// </summary>
        private class BlobInitCollector : AssignmentCollector
        {
            public BlobInitCollector(ILanguageModelBuilder lmBuilder, IStructuredTypeNode node)
                : base(lmBuilder)
            {
                this.Node = node;
            }

            public IStructuredTypeNode Node { get; }

            public IEnumerable<AssignmentDescription> Assignments { get { return _assignments; } }
        }

        /// <summary>
        /// Keeps lvalue and rvalue pairs in the order they were added, and can turn them into a
        /// sequence of assignment statements.
        /// </summary>
        private class AssignmentCollector
        {
            protected IList<AssignmentDescription> _assignments;

            public AssignmentCollector(ILanguageModelBuilder lmBuilder)
            {
                LMBuilder = lmBuilder;
                _assignments = new List<AssignmentDescription>();
            }

            /// <summary>
            /// Copies the base position before setting the type node id, so the caller's position
            /// is left unchanged.
            /// </summary>
            private IExprementPosition NodePosition(ITypeNode node, VisualSourcePosition basePos, ILanguageModelBuilder lmBuilder)
            {
                var pos = (VisualSourcePosition) basePos.Clone();
                pos.TypeNodeId = node.IdNumber;
                return LMBuilder.CreateExprementPosition(pos.Position);
            }

            /// <summary>
            /// Uses the node's own name as the assigned variable, with no path prefix. Inside a
            /// blob struct, the builder supplies the surrounding struct scope.
            /// </summary>
            public void AddAssignment(IBasicTypeNode node)
            {
                AddAssignment(node, LMBuilder.CreateVariableExpression(null, node.Name));
            }

            /// <summary>
            /// Adds nothing when the node or its value is null. Otherwise the value's string form
            /// is parsed as the right-hand side.
            /// </summary>
            public void AddAssignment(IBasicTypeNode node, IExpression lValue)
            {
                var value = node?.Value?.ToString();
                if (value != null)
                    AddAssignment(node, lValue, LMBuilder.ParseExpression(value));
            }

            public void AddAssignment(ITypeNode node, IExpression lValue, IExpression rValue)
            {
                _assignments.Add(new AssignmentDescription(node, lValue, rValue));
            }

            /// <summary>
            /// Assigns the address of the right-hand side instead of its value.
            /// </summary>
            public void AddAddressAssignment(ITypeNode node, IExpression lValue, IExpression rValue)
            {
                var addr = LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, rValue);
                AddAssignment(node, lValue, addr);
            }

            /// <summary>
            /// Produces one assignment statement per collected pair, in the order they were added.
            /// An empty collector yields an empty sequence.
            /// </summary>
            public ISequenceStatement Generate(CodeGenContext context)
            {
                var lmBuilder = context.LMHelp.Builder;

                var statements = new List<IStatement>();
                foreach (var assignment in _assignments)
                {
                    var ass = lmBuilder.CreateAssignmentStatement(null, assignment.LValue, assignment.RValue);
                    statements.Add(ass);
                }
                return lmBuilder.CreateSequenceStatement(null, statements);
            }

            private ILanguageModelBuilder LMBuilder { get; }

        }

        private class AssignmentDescription
        {
            public AssignmentDescription(ITypeNode node, IExpression lValue, IExpression rValue)
            {
                Node = node;
                LValue = lValue;
                RValue = rValue;
            }

            public ITypeNode Node { get; }

            public IExpression LValue { get; }

            public IExpression RValue { get; }
        }
        #endregion

        #region INativeElementVisitor

        /// <summary>
        /// The pointer node is pushed as usual, and the animation builder then handles the node
        /// while it is pushed a second time on the builder's own stack. After that, the children
        /// are visited under the pointer's path.
        /// </summary>
        public void visit(IPointerTypeNode node)
        {
            Push(node);

            _optClientAnimations?.Push(node);
            _optClientAnimations?.Handle(node);
            _optClientAnimations?.Pop();

            foreach (ITypeNode child in node)
                child.Accept(this);
            Pop();
        }

        /// <summary>
        /// Contributes only its name to the access path of its children.
        /// </summary>
        public void visit(IDynamicArrayNode node)
        {
            Push(node);
            foreach (ITypeNode child in node)
                child.Accept(this);
            Pop();
        }

        /// <summary>
        /// Throws NotSupportedException, so visualization nodes must not appear in a tree walked by
        /// this visitor.
        /// </summary>
        public void visit(IVisualizationNode node)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The method name comes from the Html5ControlMethodNode attribute when present and from
        /// the dotted access path otherwise. ArrayRange is chosen only when Html5ControlEditorType
        /// has the exact value "EditorType.ArrayRange". The presence of Html5ControlMethodTypeInit
        /// sets the update type to 1.
        /// </summary>
        private void CallAddUpdateMethod(ITypeNode node, IList<string> parameters, IList<ITypeNode> parameterTypeNodes, IExpression currentMethod)
        {
            var editorType = EditorType.Common;
            var bIsTypeInit = node.Attributes.HasAttribute("Html5ControlMethodTypeInit");
            if (node.Attributes.HasAttribute("Html5ControlEditorType") && node.Attributes.GetAttributeValue("Html5ControlEditorType").Equals("EditorType.ArrayRange")) //To support FFS compatibility use same attributes as before (to avoid recompile of all visus which using ArrayRange)
            {
                editorType = EditorType.ArrayRange;
            }

            if (node.Attributes.HasAttribute("Html5ControlMethodNode"))
            {
                CurrentNativeElement.AddUpdateMethod(node.Attributes.GetAttributeValue("Html5ControlMethodNode"),
                    parameters, parameterTypeNodes, node.IdNumber, bIsTypeInit, editorType);
            }
            else
            {
                CurrentNativeElement.AddUpdateMethod(currentMethod.ToString(), parameters, parameterTypeNodes, node.IdNumber, bIsTypeInit, editorType);
            }
        }

        public void visit(IBasicTypeNode node)
        {
            // The node is pushed and then popped at once, so the popped path includes this node's
            // name. For example, b under struct a gives the method name a.b.
            Push(node);

            // A node handled by the client animation builder produces no method.
            if (_optClientAnimations?.Handle(node) ?? false)
            {
                Pop();
                return;
            }
            
            // Is read before Pop, so it is this node's own destination, which includes a "Update"
            // attribute on the node itself.
            var assignmentDestination = CurrentAssignLocation;
            var currentMethod = Pop().ToExpression();
            string value = node?.Value?.ToString();
            // A node whose value is null or empty produces nothing.
            if (!String.IsNullOrEmpty(value))
            {
                if (_blobInitCollector == null)
                {
                    if (assignmentDestination == AssignLocation.INIT)
                    {
                        // For an init method, the parameter text is replaced with the result of
                        // Utilities.MapTypeToJavaScript for the node. For an update method, the
                        // raw value string is kept.
                        value = Utilities.MapTypeToJavaScript(node);
                        var parameter = new List<string> { value };
                        var parameterTypeNodes = new List<ITypeNode> { node };
                        CurrentNativeElement.AddInitMethod(currentMethod.ToString(), parameter, parameterTypeNodes, node.IdNumber);
                    }
                    else if (assignmentDestination == AssignLocation.UPDATE)
                    {
                        var parameter = new List<string> { value };
                        var parameterTypeNodes = new List<ITypeNode> { node };
                        CallAddUpdateMethod(node, parameter, parameterTypeNodes, currentMethod);
                    }
                }
                else
                {
                    // Inside a VisuBlobInit struct, the value becomes a blob assignment instead of
                    // an init or update method.
                    _blobInitCollector.AddAssignment(node);
                }
            }
        }

        public void visit(IArrayTypeNode node)
        {
            // Contributes only its name to the access path of its children.
            Push(node);
            foreach (ITypeNode child in node)
                child.Accept(this);
            Pop();
        }

        /// <summary>
        /// Pops the entry on top of the stacks to get its destination and path, then pushes the
        /// font node, so the stack depth is the same afterwards. The parameter is the parent's
        /// Constant expression, or an empty string. A method is registered through
        /// CallAddUpdateMethod only when the destination read is INIT and either the value is
        /// non-empty or the node itself holds a value.
        /// </summary>
        private void DoCallAddUpdateMethodIsNeccessary(IStructuredTypeNode node)
        {
            var assignmentDestination = CurrentAssignLocation;
            var currentMethod = Pop().ToExpression();

            var value = string.Empty;
            var ishasValueNode = node as IStructuredTypeNodeHasValue;
            var isParentHasValueNode = node.Parent as IStructuredTypeNodeHasValue;
            if (isParentHasValueNode != null)
            {
                var cwoe = isParentHasValueNode.Value as IConstantWithOptionalExpression2;
                if (cwoe != null && cwoe.UsingType == ConstantWithOptionalExpressionType.Constant)
                {
                    value = cwoe.Expression;
                }
            }

            // For example, a parent constant expression "myFont" gives one parameter "myFont". A
            // value-holding node with no parent constant gives one empty parameter, which
            // GetAssignmentsFont resolves from the struct node.
            if (!String.IsNullOrEmpty(value) || ishasValueNode != null)
            {
                if (assignmentDestination == AssignLocation.INIT)
                {
                    var parameter = new List<string> { value };
                    var parameterTypeNodes = new List<ITypeNode> { node };
                    CallAddUpdateMethod(node, parameter, parameterTypeNodes, currentMethod);
                }
            }
            Push(node);
        }

        /// <summary>
        /// Only a struct with EditorType "Font" that holds a value, or whose parent holds one, is
        /// handled here. Its children are not visited.
        /// </summary>
        private bool HandleFont(IStructuredTypeNode node)
        {
            if (node.Attributes.HasAttribute("EditorType") && node.Attributes.GetAttributeValue("EditorType") == "Font")
            {
                if (node is IStructuredTypeNodeHasValue || node.Parent is IStructuredTypeNodeHasValue)
                {
                    DoCallAddUpdateMethodIsNeccessary(node);
                    return true;
                }
            }
            return false;
        }

        public void visit(IStructuredTypeNode node)
        {
            // A struct that sits directly under a pointer is offered to the animation builder as a
            // dynamic instance before any other handling.
            IPointerTypeNode parent = node.Parent as IPointerTypeNode;

            if (parent != null)
            {
                _optClientAnimations?.TryAddDynamicInstance(node, parent);
            }
            if (HandleFont(node))
                return;

            // A VisuBlobInit struct starts a new collector and does not push itself, so its
            // children's method paths continue from the enclosing path. The collector is attached
            // to the current element after all children have been visited.
            if (node.Attributes.HasAttribute("VisuBlobInit"))
            {
                // The enclosing collector is kept here so it becomes active again once this struct
                // is finished.
                var enclosingCollector = _blobInitCollector;
                _blobInitCollector = new BlobInitCollector(APEnvironment.LMServiceProvider.CreatorService.CreateLanguageModelBuilder(), node);

                foreach (ITypeNode child in node)
                    child.Accept(this);

                // Only the struct that created the collector attaches it; a nested VisuBlobInit
                // struct attaches its own and restores the enclosing collector.
                if (_blobInitCollector.Node == node)
                {
                    CurrentNativeElement.AddBlobInitCollector(_blobInitCollector);
                    _blobInitCollector = enclosingCollector;
                }
            }
            else
            {
                // Ordinary structs contribute their name to their children's paths and pass on
                // their own destination and animation flag.
                Push(node);

                foreach (ITypeNode child in node)
                    child.Accept(this);

                Pop();
            }
        }

        /// <summary>
        /// Has only a setter. It hands the entry to the animation builder and then selects the
        /// entry's element, using its index or ID to find the element's source position.
        /// </summary>
        public FlatVisualElementEntry CurrentFlatVisualElementEntry
        {
            set
            {
                if (_optClientAnimations != null)
                    _optClientAnimations.CurrentFlatVisualElementEntry = value;
                SetCurrentElement(value.Element, value.ElementIndexOrID);
            }
        }

        /// <summary>
        /// Setting the element this way passes no index or ID. Its description's source position
        /// then comes from GetCompilePositionForElement with null.
        /// </summary>
        public IVisualElem CurrentElement
        {
            get
            {
                return _currentElement;
            }
            set
            {
                SetCurrentElement(value, null);
            }
        }

        /// <summary>
        /// Resets the method path stack for the new element, while the other stacks are left as
        /// they are. A description is created only on first selection, so selecting an element
        /// again adds to its existing methods. For example, the third distinct element gets Index
        /// 2.
        /// </summary>
        private void SetCurrentElement(IVisualElem value, VisualElemIndexOrID valueElementIndexOrId)
        {
            _currentElement = value;
            //clear stack for every new element
            _methodNameStack.Clear();
            if (!_nativeElements.ContainsKey(_currentElement))
            {
                _nativeElements[_currentElement] = new NativeElementDescription(_nativeElements.Count, _currentElement.TypeName, VisualSourcePosition.GetCompilePositionForElement(valueElementIndexOrId));
            }
        }

        /// <summary>
        /// Builds the expression &lt;elements array&gt;[Index] for the given element. Looking up an
        /// element that was never selected throws KeyNotFoundException.
        /// </summary>
        public IExpression GetArrayInstanceNameExpr(IVisualElem elem, CodeGenContext context)
        {
            var lmBuilder = context.LMHelp.Builder;
            var nativeElementDesc = GetNativeElement(elem);
            var expr = lmBuilder.CreateIndexAccessExpression(
                null,
                lmBuilder.CreateVariableExpression(null, UniqueNameHelper.GetNativeElementsName(context)),
                lmBuilder.CreateLiteralExpression(null, nativeElementDesc.Index));
            return expr;
        }

        /// <summary>
        /// Is static, so generated elements array names are shared by every visitor instance and
        /// kept for each context.
        /// </summary>
        private static class UniqueNameHelper
        {
            static Dictionary<CodeGenContext, string> _nativeElementsName = new Dictionary<CodeGenContext, string>();

            public static string GetNativeElementsName(CodeGenContext context)
            {
                if (!_nativeElementsName.ContainsKey(context))
                    _nativeElementsName[context] = context.IdentifierGenerator.GetUniqueVariableName(context.VisualObject.MetaObject.Name, "_nativeelements");
                return _nativeElementsName[context];
            }
        }

        /// <summary>
        /// Returns null when no element was selected. Otherwise it declares ARRAY[0..n-1] OF
        /// VisuNativeElement with five initializers per element. For example, an element with one
        /// init method and no update methods gets pInitMethods set to the address of its init
        /// array, nInitMethods 1, pUpdateMethods VisuElems.NULL and nUpdateMethods 0.
        /// </summary>
        public IList<VarInfo> GetDeclarations(CodeGenContext context)
        {
            var lmBuilder = context.LMHelp.Builder;
            var nativeElementsCount = AllNativeElements.Count();
            if (nativeElementsCount > 0)
            {
                 // Fixes the array name the first time it is needed, so
                 // GetCurrentNativeElementInstance and this declaration use the same name.
                 if (String.IsNullOrEmpty(_stNativeElementsArrayName))
                     _stNativeElementsArrayName = UniqueNameHelper.GetNativeElementsName(context);

                var elementsArray = VarInfo.Create(_stNativeElementsArrayName, String.Format("ARRAY[0..{0}] OF {1}", nativeElementsCount - 1, "VisuNativeControl.VisuNativeElement"));
                var varInfos = new List<VarInfo>();
                var inputAssignments = new List<IAssignmentExpression>();
                foreach (var nativeElementDesc in AllNativeElements)
                {
                    IExpression pInitMethods;
                    // An element with no init methods gets VisuElems.NULL instead of the address
                    // of an array that was never declared.
                    if (nativeElementDesc.InitMethodsCount == 0)
                        pInitMethods = lmBuilder.ParseExpression(null, "VisuElems.NULL", true);
                    else
                        pInitMethods = lmBuilder.CreateOperatorExpression( null, Operator.AddressOf, lmBuilder.ParseExpression(null, nativeElementDesc.GetInitMethodsArrayName(context), true));

                    IExpression pUpdateMethods;
                    if (nativeElementDesc.UpdateMethodsCount == 0)
                        pUpdateMethods = lmBuilder.ParseExpression(null, "VisuElems.NULL", true);
                    else
                        pUpdateMethods = lmBuilder.CreateOperatorExpression( null, Operator.AddressOf, lmBuilder.ParseExpression(null, nativeElementDesc.GetUpdateMethodsArrayName(context), true));


                    // The initializers are appended in the same order as AllNativeElements, which
                    // is also the order in which the element declarations are added below.
                    IAssignmentExpression[] inputAssignment =
                    {
                        lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "elementId"), CreateRegisterElementNameExpression(nativeElementDesc.Name, context.LMHelp)),
                        lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "pInitMethods"), pInitMethods),
                        lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "nInitMethods"), lmBuilder.CreateLiteralExpression(null, nativeElementDesc.InitMethodsCount)),
                        lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "pUpdateMethods"), pUpdateMethods),
                        lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "nUpdateMethods"), lmBuilder.CreateLiteralExpression(null, nativeElementDesc.UpdateMethodsCount))
                    };
                    inputAssignments.AddRange(inputAssignment);

                    // The element's method arrays and parameter declarations are added before the
                    // elements array, so they precede it in the returned list.
                    varInfos.AddRange(nativeElementDesc.GetDeclarations(context));
                }
                elementsArray.SetInputAssignments(inputAssignments.ToArray());
                varInfos.Add(elementsArray);
                return varInfos;
            }
            // Returns null rather than an empty list when there are no elements.
            return null;
        }

        /// <summary>
        /// These names are also used by the nested description class to build its
        /// RegisterMethodName calls.
        /// </summary>
        const string VISU_ELEMS_NAMESPACE = "VisuElems";
        const string INST_NAME_ID_MANAGER = "g_nativeElementNameIdManager";
        const string REGISTER_ELEMENT_NAME = "RegisterElementName";

        /// <summary>
        /// Although the parameter is named stMethodName, callers pass the element type name. The
        /// result is the VisuElems.g_nativeElementNameIdManager.RegisterElementName call used for
        /// elementId.
        /// </summary>
        private IExpression CreateRegisterElementNameExpression(string stMethodName, LanguageModelHelper lmh)
        {
            var instManager = lmh.Builder6.CreateCompoAccessExpression(null, lmh.Builder6.CreateVariableExpression(null, VISU_ELEMS_NAMESPACE), lmh.Builder6.CreateVariableExpression(null, INST_NAME_ID_MANAGER));
            var literalElementName = lmh.Builder6.CreateLiteralExpression(null, stMethodName);
            return lmh.CreateMethodCallExpression(instManager, REGISTER_ELEMENT_NAME, literalElementName);
        }

        /// <summary>
        /// Concatenates the init-pass statements of every element, followed by the additional init
        /// assignments. Running it marks any lazies that UsingInitInstanceLazies reports.
        /// </summary>
        public ISequenceStatement GetInitAssignments(CallerLocation caller, CodeGenContext context)
        {
            var sequenceStmt = context.LMHelp.Builder.CreateSequenceStatement(null);
            foreach (var nativeElementDesc in AllNativeElements)
                sequenceStmt.AddSequenceStatement(nativeElementDesc.GetInitAssignments(caller, context));
            sequenceStmt.AddSequenceStatement(_additionalInitAssignments.Generate(context));
            return sequenceStmt;
        }

        /// <summary>
        /// Concatenates the update-pass statements of every element, followed by the additional
        /// update assignments.
        /// </summary>
        public ISequenceStatement GetUpdateAssignments(CallerLocation caller, CodeGenContext context)
        {
            var sequenceStmt = context.LMHelp.Builder.CreateSequenceStatement(null);
            foreach (var nativeElementDesc in AllNativeElements)
                sequenceStmt.AddSequenceStatement(nativeElementDesc.GetUpdateAssignments(caller, context));
            sequenceStmt.AddSequenceStatement(_additionalUpdateAssignments.Generate(context));
            return sequenceStmt;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an element that was never selected. The builders are
        /// created only when the result is enumerated.
        /// </summary>
        public IEnumerable<VisuBlobInitCodeBuilder> GetBlobInitBuilder(IVisualElem elem, CodeGenContext context)
        {
            return GetNativeElement(elem).GetBlobInitBuilder(context);
        }

        /// <summary>
        /// These aggregate the per-element flags. They are true only after the corresponding
        /// assignment statements have been generated.
        /// </summary>
        public bool UsingInitInstanceLazies { get { return AllNativeElements.Any(elem => elem.UsingInitInstanceLazies); } }
        public bool UsingUpdateInstanceLazies { get { return AllNativeElements.Any(elem => elem.UsingUpdateInstanceLazies); } }

        /// <summary>
        /// Returns the text "&lt;array name&gt;[Index]" for the current element. For example, an
        /// element with Index 3 gives "&lt;name&gt;[3]". The array name is fixed on first use.
        /// </summary>
        public string GetCurrentNativeElementInstance(CodeGenContext context)
        {
            if (String.IsNullOrEmpty(_stNativeElementsArrayName))
                _stNativeElementsArrayName = UniqueNameHelper.GetNativeElementsName(context);
            return string.Format("{0}[{1}]", _stNativeElementsArrayName, CurrentNativeElement.Index);
        }

        /// <summary>
        /// Requires an element to have been selected. With no element, the dictionary lookup on a
        /// null key throws.
        /// </summary>
        private NativeElementDescription CurrentNativeElement { get { return _nativeElements[_currentElement]; } }

        private IEnumerable<NativeElementDescription> AllNativeElements { get { return _nativeElements.Values; } }

        private NativeElementDescription GetNativeElement(IVisualElem elem)
        {
            return _nativeElements[elem];
        }

        /// <summary>
        /// Pushes onto all four stacks in the same step, so Pop can remove one entry from each and
        /// keep them the same depth.
        /// </summary>
        private void Push(ITypeNode node)
        {
            _methodNameStack.Push(node);
            _optClientAnimations?.Push(node);

            _assignLocation.Push(GetAssignLocation(node));
            _animationData.Push(ContainsAnimationData(node));
        }

        /// <summary>
        /// A node inherits a true flag from its parent entry. Only the first pushed node depends
        /// solely on its own attribute.
        /// </summary>
        private bool ContainsAnimationData(ITypeNode node)
        {
            return node.Attributes.HasAttribute("AnimationData") || (_animationData.Count > 0 && _animationData.Peek());
        }

        /// <summary>
        /// Assigndestination "Update" forces UPDATE. Any other or missing value inherits the
        /// parent's destination, and the root default is INIT. For example, a basic child without
        /// the attribute under a struct marked "Update" is also UPDATE.
        /// </summary>
        private AssignLocation GetAssignLocation(ITypeNode node)
        {
            AssignLocation assignLocation = AssignLocation.INIT;
            if (node.Attributes.HasAttribute("Assigndestination") && node.Attributes.GetAttributeValue("Assigndestination") == "Update")
                assignLocation = AssignLocation.UPDATE;
            else if (_assignLocation.Count > 0)
                assignLocation = _assignLocation.Peek();
            return assignLocation;
        }

        /// <summary>
        /// Pops the three other stacks and then returns the method path. This mirrors Push, which
        /// adds one entry to each stack.
        /// </summary>
        private MethodNameExpression Pop()
        {
            _animationData.Pop();
            _assignLocation.Pop();
            _optClientAnimations?.Pop();
            return _methodNameStack.Pop();
        }

        /// <summary>
        /// Falls back to INIT when nothing has been pushed.
        /// </summary>
        private AssignLocation CurrentAssignLocation
        {
            get
            {
                if (_assignLocation.Count > 0)
                {
                    return _assignLocation.Peek();
                }
                return AssignLocation.INIT;
            }
        }

        #endregion

        /// <summary>
        /// Unlike GetNativeElement, this returns null for an element that was never selected
        /// instead of throwing.
        /// </summary>
        public INativeElementDescription GetNativeElementDescription(IVisualElem elem)
        {
            if (!_nativeElements.ContainsKey(elem))
                return null;

            return _nativeElements[elem];
        }
    }
}

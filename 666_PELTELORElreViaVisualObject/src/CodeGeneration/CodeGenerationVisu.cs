/*
 * Builds the function block (_visuFb) that implements one visualization object in the language
 * model. The constructor picks a frame or dialog template from the derived usage type and adds
 * compile attributes gated on interface info and compiler version flags. GenerateInputDeclaration
 * declares the interface variables and messages and then adds the block to the language model.
 * Generate either emits the full implementation through GenerateCode and
 * GenerateComplexElementsCode or emits error code, and then adds the block again. Most helpers
 * here either give a template method or property a body and add its interface, or remove that
 * method and interface when the object does not need it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal partial class CodeGenerationVisu
    {
        #region Constants

        /// <summary>
        /// Identifier strings kept as constants for this partial class; the two loop-index names
        /// differ only by the trailing 2.
        /// </summary>
        private const string LOOP_VAR = "_visu_localloop_element_index";
        private const string LOOP_VAR2 = "_visu_localloop_element_index2";
        private const string TEMP_POINT_VAR = "ptTemp";
        private const string TEMP_BACKGROUND_FLAGS_VAR = "dwBgFlagsTemp";
        private const string TEMP_BACKGROUND_VAR = "dwBgStructTemp";
        private const string DEACTIVEPARENT_LOOK = "xParentVisuDeactive";
        private const string ELEMENT_VISIBLE = "xElementVisible";
        private const string VISUAL_ELEMENT_VISIBILITY = "visualElementVisibility";
        private const string ANTIALIASING_INACTIVE = "xAntialiasingInactive";
        private const string PAINT_WITH_BACKGROUND = "PaintWithBackground";
        #endregion

        #region Fields

        /// <summary>
        /// Source of the visual object, the language model helpers, the instance name helper and
        /// version data; it is assigned once in the constructor and read by every generation step.
        /// </summary>
        private readonly CodeGenContext _context;
        private readonly CodeGenerationInputs _inputsGeneration;
        /// <summary>
        /// The function block being built; the constructor creates it from the frame or the dialog
        /// template, and every later step declares variables, adds attributes and interfaces, or
        /// fills and removes methods on this one object.
        /// </summary>
        private readonly FunctionBlock _visuFb;
        /// <summary>
        /// Derived together with _bDialogIsOpaque by a single Utilities.DeriveUsageType call; it
        /// chooses the template in the constructor and the dialog-only steps at the end of
        /// GenerateCode.
        /// </summary>
        private readonly VisualUsageType _usage;
        private readonly bool _bDialogIsOpaque;
        /// <summary>
        /// Filled at the start of GenerateCode and passed to CreateDynamicInstancesList; its used
        /// variables are later appended to the list given to GenerateElementInfo.
        /// </summary>
        private readonly ComplexElementInitialization _complexElemInit = new ComplexElementInitialization();
        /// <summary>
        /// Receives the name of each interface variable declared in GenerateInputDeclaration.
        /// </summary>
        private readonly UniqueVarNameHelper _varNamesHelper = new UniqueVarNameHelper();
        private readonly GeneratedVisuFbVariables _variables = new GeneratedVisuFbVariables();
        private readonly ElementInstanceNameHelper _instanceNameHelp;
        private readonly List<ElementInstanceUserName> _elemUserName = new List<ElementInstanceUserName>();
        /// <summary>
        /// Null until GenerateCode creates it; CheckForHotkeysAndGroups calls GetId on it, so that
        /// method must only run after the assignment in GenerateCode.
        /// </summary>
        private UserGroupLocalIds _localUserGroupIds;
        /// <summary>
        /// Written by DeclareStaticTabOrderIdArray through an out argument of
        /// Utilities.CreateTabOrderInitVals.
        /// </summary>
        private int _iTabOrderArraySize;
        #endregion

        #region Construction

        /// <summary>
        /// Both arguments are required; a null context or inputsGeneration throws
        /// ArgumentNullException before any field is set.
        /// </summary>
        internal CodeGenerationVisu(CodeGenContext context, CodeGenerationInputs inputsGeneration)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (inputsGeneration == null)
            {
                throw new ArgumentNullException(nameof(inputsGeneration));
            }

            _context = context;
            _inputsGeneration = inputsGeneration;
            _instanceNameHelp = _context.InstanceNameHelper;

            var visuObj = _context.VisualObject;
            // One call yields both the usage type and, through the out argument, whether a dialog
            // is opaque.
            _usage = Utilities.DeriveUsageType(visuObj.MetaObject, out _bDialogIsOpaque);

            var visuTypeName = Common.GetVisuTypename(visuObj.MetaObject.Name);
            // Only Frame usage takes the frame template; every other usage value falls to the
            // dialog template. Both templates receive the object Guid twice, and only the frame
            // template takes the extra false argument.
            if (_usage == VisualUsageType.Frame)
            {
                _visuFb = FunctionBlockTemplates.CreateVisuFb(
                    context.LMHelp.Builder, visuTypeName, visuObj.LanguageModelEntries.VisuFbDescription,
                    visuObj.MetaObject.ObjectGuid,
                    visuObj.MetaObject.ObjectGuid,
                    _context.MajorLanguageModelVersion,
                    false);
            }
            else
            {
                _visuFb = FunctionBlockTemplates.CreateVisuDialogFb(
                    context.LMHelp.Builder, visuTypeName, visuObj.LanguageModelEntries.VisuFbDescription,
                    visuObj.MetaObject.ObjectGuid,
                    visuObj.MetaObject.ObjectGuid,
                    _context.MajorLanguageModelVersion);
            }
            // Runs last because every attribute is added to the block created just above.
            AddCompileAttributes();
        }
        /// <summary>
        /// Each check is independent, so several version flags can add their attributes to the same
        /// block.
        /// </summary>
        private void AddCompileAttributes()
        {
            // The hide attribute is added only when interface info exists and reports
            // HasAttributeHide.
            if ((_visuFb != null) && (_context.InterfaceInfo != null) && (_context.InterfaceInfo.HasAttributeHide))
            {
                _visuFb.AddAttribute(CompileAttributes.ATTRIBUTE_HIDE);
            }

            if ((_context.VisualObject != null) && (_context.VisualObject.Interface != null))
            {
                // Interface attributes are derived from the text of the visual object's interface,
                // and only when that interface is present.
                FunctionBlockTemplates.AddVisualInterfaceAttributes(_visuFb, _context.VisualObject.Interface.Text);
            }

            if (CompilerVersions.GE_V35_6)
            {
                _visuFb.AddAttribute(CompileAttributes.ATTRIBUTE_SKIP_IMPLEMENTED_ITF_CHECK);
                _visuFb.AddAttribute(CompileAttributes.ATTRIBUTE_EXPLICIT_INIT_EXIT_HANDLING, Constants.VisuGeneratedExplicitInitExitKeyCmpVerDependent);
            }

            // Non-frame usages, meaning the dialog template, are additionally marked as a dialog
            // visualization when GE_V35_7 holds.
            if (CompilerVersions.GE_V35_7 && _usage != VisualUsageType.Frame)
            {
                _visuFb.AddAttribute("dialogvisualization");
            }

            if (CompilerVersions.GE_V35_9)
            {
                _visuFb.IgnoreLinkAlways = true;
            }
        }
        #endregion


        #region VISU_STATEMENTS_LIST
        /// <summary>
        /// globalErrorChecks and usedInputVariables are only checked by the debug asserts; the
        /// declaration does not depend on them.
        /// </summary>
        internal void GenerateInputDeclaration(
            GlobalErrorChecks globalErrorChecks,
            IEnumerable<string> usedInputVariables)
        {
            Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");
            Debug.Assert(usedInputVariables != null, "usedInputVariables != null");
            if (_context.InterfaceInfo != null)
            {
                // Each interface variable is declared on the block and its name is handed to the
                // name helper, before any message statements are attached.
                foreach (var info in _context.InterfaceInfo.VariablesForInterfaceDeclaration)
                {
                    _visuFb.DeclareVariable(info);
                    _varNamesHelper.InvalidateVarName(info.name);
                }

                foreach (var statement in _context.InterfaceInfo.MessageStatements(_context.LMHelp))
                {
                    _visuFb.AddDeclarationMessage(statement);
                }
            }

            // Added whether or not interface info exists.
            _visuFb.AddAttribute("IntegratedVisuOnly");

            // Adds the block to the language model; OmitUpToDateCheck is passed straight through
            // from the context.
            _visuFb.AddToLanguageModel(LMBuilder, LMHelp.LanguageModel, _context.OmitUpToDateCheck);
        }
        #endregion

        #region Generate implementation

        internal void Generate(
            GlobalErrorChecks globalErrorChecks,
            IEnumerable<string> usedInputVariables)
        {
            Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");
            Debug.Assert(usedInputVariables != null, "usedInputVariables != null");
            // With errors present, none of the normal implementation is generated; only
            // GenerateErrorCode fills the block.
            if (globalErrorChecks.NoErrors)
            {
                // GenerateCode fills _complexElemInit and the other shared state, so it must run
                // before the complex elements code.
                GenerateCode(usedInputVariables);
                GenerateComplexElementsCode();
            }
            else
            {
                GenerateErrorCode(globalErrorChecks);
            }

            // Both branches end here, so the block reaches the language model whether it holds
            // real code or error code.
            _visuFb.AddToLanguageModel(LMBuilder, LMHelp.LanguageModel, _context.OmitUpToDateCheck);
        }

        private void GenerateCode(IEnumerable<string> usedInputVariables)
        {
            Debug.Assert(usedInputVariables != null, "usedInputVariables != null");

            // Must come before CreateDynamicInstancesList, which receives the filled
            // initialization data.
            _complexElemInit.Fill(_context);

            var instancesInfo = _context.ObjectFactory.CreateDynamicInstancesList(_context, _complexElemInit);

            var visuBlobInitInitialization = new VisuBlobInitInitialization(_context);

            // Stays null unless overlay visualization is generated; the same possibly-null builder
            // goes to both visitors, GenerateInit and GenerateUpdate, and the client animation
            // step runs only when it is non-null.
            ClientAnimationBuilder clientAnimations = null;
            if (Utilities.GenerateOverlayVisu)
            {
                clientAnimations = new ClientAnimationBuilder(_context);
            }
            var findDynamicInstancesVisitor = new FindDynamicInstancesVisitor(_context, instancesInfo, _inputsGeneration, _instanceNameHelp, clientAnimations);

            // The same list is handed to CreateDeclarations and then to GenerateUpdate, so
            // whatever the first step collects reaches the second.
            var retainedVarIds = new List<Guid>();

            // Runs before CreateDeclarations, so user-defined instance names are checked before
            // any declaration is created.
            CheckForElementUserDefInstanceName();

            var nativeElementVisitor = new NativeElementVisitor(clientAnimations);

            // Creates all dynamic instances from _elements and populates variables lists
            CreateDeclarations(
                findDynamicInstancesVisitor,
                nativeElementVisitor,
                retainedVarIds,
                instancesInfo);

            AddFunctionblockAttributes();

            var framesMaxElemCounterHelp = new FramesMaximalElementCounterHelp(
                _variables.FramesCountArrayVar,
                _context.LMHelp,
                _visuFb
                );

            // Starts as a copy of the caller's input variables; the complex element variables are
            // appended just before GenerateElementInfo.
            var usedVariables = new List<string>();
            usedVariables.AddRange(usedInputVariables);

            // CheckForHotkeysAndGroups below calls GetId on this field, so this assignment must
            // come first.
            _localUserGroupIds = new UserGroupLocalIds(); // we have to re-initialize, because visu fbs get generated more than once - once for the real code generation, 
                                                          // another time for the GetVisuObject call, when we switch to the CodeDOM Dialog 

            bool hasHotkeysInformation = CheckForHotkeysAndGroups(out var groupIdAndName, out var hotkeysWithAccessRights);

            var bIsVisuForTVM6PlusFirewall = VisualizationProfileVersions.GE_V35_6;

            // The resulting flag is reused by GenerateUpdate, GeneratePaint, GenerateSetClientData
            // and GenerateHandleInput, and it decides whether the access-rights interface is added
            // here.
            GenerateUserManagementAccess(out var generatedUserManagementAccess, hasHotkeysInformation, groupIdAndName, bIsVisuForTVM6PlusFirewall);

            if (generatedUserManagementAccess)
            {
                _visuFb.AddInterface(LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("IVisualisationAccessRights")));
            }
                        // Sets _iTabOrderArraySize as a side effect.
                        DeclareStaticTabOrderIdArray();
            GenerateAreAllElementsHidden();
            GenerateContainerVisuSizeAccess();
            GenerateGetCallerNamespace();

            //Antialiasing
            if (CompilerVersions.GE_V35_12 && GenerateIsAntialiasingInactiveIfNeeded())
            {
                // Because && short-circuits, GenerateIsAntialiasingInactiveIfNeeded runs only when
                // GE_V35_12 holds, and the interface is added only when that call also returns
                // true.
                _visuFb.AddInterface(LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("IVisualisationAntialiasingSupport")));
            }

            if (_context.OmitUpToDateCheck)
            {
                // The checksum attribute carries the object's version string when the up-to-date
                // check is omitted.
                _visuFb.AddAttribute("uptodate_check_checksum", _context.VisualObjectVersion.ToString());
            }

            // GenerateInit and GenerateUpdate each return an insertion point that
            // GenerateClientAnimations needs, so both must run before it.
            GenerateInit(findDynamicInstancesVisitor, nativeElementVisitor, usedVariables, 
                framesMaxElemCounterHelp, visuBlobInitInitialization,
                out var beforeElemInit, clientAnimations);

            GenerateUpdate(findDynamicInstancesVisitor, nativeElementVisitor, usedVariables, retainedVarIds, generatedUserManagementAccess,
                out var beforeElemUpdate, clientAnimations);

            if (clientAnimations != null)
            {
                GenerateClientAnimations(clientAnimations, instancesInfo, beforeElemInit, beforeElemUpdate);
            }

            if (CompilerVersions.GE_V35_14)
            {
                // Dynamic instances and user-named instance declarations are added only when
                // GE_V35_14 holds.
                DeclareDynamicInstances(instancesInfo);
                DeclareDynamicInstancesForElementUserDefInstanceName();
            }

            GenerateSetStaticState();
            GeneratePaint(generatedUserManagementAccess);
            GenerateGetUpdateRects(framesMaxElemCounterHelp);
            GenerateSetClientData(generatedUserManagementAccess, hotkeysWithAccessRights);
            GenerateHandleInput(generatedUserManagementAccess);
            // Must come before GenerateElementInfo, which receives the combined list.
            usedVariables.AddRange(_complexElemInit.GetUsedVariables(_context.VisualObject));
            GenerateElementInfo(usedVariables);
            GenerateSetVisuFlagsInternal();
            GenerateGetName();
            GenerateGetElementName();
            // Every block gets VisuFbBaseClass first; dialog usages replace it with
            // VisuFbDialogBase just below.
            _visuFb.BaseExpression = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("VisuFbBaseClass"));
            if (Utilities.IsDialogVisualization(_usage))
            {
                _visuFb.BaseExpression = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("VisuFbDialogBase"));
                // The cycle-event interface is added only for dialog usages whose block handles
                // events within the cycle.
                if (_visuFb.HandleEventsWithinCycle)
                {
                    _visuFb.AddInterface(LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("IDialogHandleEventsWithinCycle")));
                }
                GenerateDialogGetInterface();
                GenerateDialogSetInterface();
                GenerateDialogGetInterfaceSize();
                GenerateDialogGetInstance();
                GenerateDialogGetResult();
                GenerateDialogSetResult();
            }
            // Runs last for every usage, so the block never keeps this interface whatever the
            // earlier steps added.
            _visuFb.RemoveInterface(LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("IVisualisation")));
        }
        #endregion
        /// <summary>
        /// Declares a static INT array named tabOrderIdArray. With a size of 3 it becomes
        /// ARRAY[0..2] OF INT with the three computed init values; with a size of 0 it becomes
        /// ARRAY[0..0] OF INT without init values, so the array always has at least one element.
        /// </summary>
        private void DeclareStaticTabOrderIdArray()
        {
            var exprs = Utilities.CreateTabOrderInitVals(_context.VisualObject.VisualElemList.Cast<IVisualElem>(), LMHelp, out _iTabOrderArraySize);
            VarInfo iarrayDecl;
            if (_iTabOrderArraySize > 0)
            {
                var initVals = LMBuilder.CreateArrayInitialisation(null, exprs);
                iarrayDecl = VarInfo.Create("tabOrderIdArray", string.Format("ARRAY[0..{0}] OF INT", _iTabOrderArraySize - 1));
                iarrayDecl.InitValueExpr = initVals;
            }
            else
            {
                iarrayDecl = VarInfo.Create("tabOrderIdArray", "ARRAY[0..0] OF INT");
            }
            _visuFb.DeclareStaticVariable(iarrayDecl);
        }

        /// <summary>
        /// Recomputed from the meta object on every read; nothing is cached.
        /// </summary>
        private bool HasContainerVisuSizeAccess
        {
            get { return Utilities.DeriveGenerateContainerVisuSizeAccess(_context.VisualObject.MetaObject); }
        }

        /// <summary>
        /// The block must already contain GetCallerNamespace, which is fetched before the decision.
        /// With a frame interface configuration, the method gets a body returning
        /// _psFrameInterfaceCallerNamespace, that POINTER TO STRING variable is declared and
        /// IVisualisationCallerInfo is added. Without one, both the interface and the method are
        /// removed.
        /// </summary>
        private void GenerateGetCallerNamespace()
        {
            var getCallerNamespace = _visuFb.GetMethod("GetCallerNamespace");
            Debug.Assert(getCallerNamespace != null, "getCallerNamespace != null");
            var generateGetCallerNamespace = false;
            var myVisualObject = _context.VisualObject;
            if (myVisualObject != null)
            {
                if (myVisualObject.FrameInterfaceConfiguration != null)
                {
                    generateGetCallerNamespace = true;
                }
            }

            if (generateGetCallerNamespace)
            {
                var assignResult = LMBuilder.CreateAssignmentStatement(
                    null,
                    LMHelp.CreateVarExpr("GetCallerNamespace"),
                    LMHelp.CreateVarExpr("_psFrameInterfaceCallerNamespace"));

                // extend visu interface
                _visuFb.AddInterface(LMBuilder.CreateCompoAccessExpression(
                    null,
                    LMHelp.CreateVarExpr("VisuElems"),
                    LMHelp.CreateVarExpr("IVisualisationCallerInfo")));
                var varInfoThis = new VarInfo("_psFrameInterfaceCallerNamespace", "POINTER TO STRING", "", "", Operator.Var);
                _visuFb.DeclareVariable(varInfoThis);
                var getterBody = LMBuilder.CreateSequenceStatement(null);
                getterBody.AddStatement(assignResult);
                getCallerNamespace.Implementation = getterBody;
            }
            else
            {
                _visuFb.RemoveInterface(LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("IVisualisationCallerInfo")));
                _visuFb.RemoveMethod("GetCallerNamespace");
            }
        }

        /// <summary>
        /// Keeps AreAllElementsHidden only when the element list implements IVisualElemList6, every
        /// element has dynamic visibility and the background uses neither a bitmap nor a color. In
        /// that case the getter returns VisuFctAreAllElementsHidden called with THIS dereferenced,
        /// and IVisibilityInfo is added. Otherwise, including when the cast gives null, the
        /// method's language model is removed through the manager by its Guid before the method is
        /// removed from the block.
        /// </summary>
        private void GenerateAreAllElementsHidden()
        {
            var areAllElementsHidden = _visuFb.GetMethod("AreAllElementsHidden");
            Debug.Assert(areAllElementsHidden != null, "areAllElementsHidden != null");
            var listDynamicVisibility = false;
            var visualElemList = _context.VisualObject.VisualElemList as IVisualElemList6;
            if (visualElemList != null)
            {
                IBackgroundSettings background = visualElemList.Background;
                if (visualElemList.AllElementsHaveDynamicVisibility && !background.UseBackgroundBitmap && !background.UseBackgroundColor)
                {
                    listDynamicVisibility = true;
                }
            }

            if (listDynamicVisibility)
            {
                var functionCallExpression = LMHelp.CreateFunctionCallExpression("VisuElems.VisuFctAreAllElementsHidden", LMHelp.ThisDeref);

                var assignResult = LMBuilder.CreateAssignmentStatement(
                    null,
                    LMHelp.CreateVarExpr("AreAllElementsHidden"),
                    functionCallExpression);
                // extend visu interface
                _visuFb.AddInterface(LMBuilder.CreateCompoAccessExpression(
                    null,
                    LMHelp.CreateVarExpr("VisuElems"),
                    LMHelp.CreateVarExpr("IVisibilityInfo")));
                var getterBody = LMBuilder.CreateSequenceStatement(null);
                getterBody.AddStatement(assignResult);
                areAllElementsHidden.Implementation = getterBody;
            }
            else
            {
                ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).RemoveLanguageModelOfObject(
                    _context.VisualObject.MetaObject.ProjectHandle, areAllElementsHidden.LanguageModelGuid, false);
                _visuFb.RemoveMethod("AreAllElementsHidden");
            }
        }

        /// <summary>
        /// When container size access is off, nothing is added or removed here.
        /// </summary>
        private void GenerateContainerVisuSizeAccess()
        {
            if (HasContainerVisuSizeAccess)
            {
                var visuPropertyGetterInFb = _visuFb.GetProperty("__getVisu");
                Debug.Assert(visuPropertyGetterInFb != null, "visu != null");
                var containerPropertyGetterInFb = _visuFb.GetProperty("__getContainer");
                Debug.Assert(containerPropertyGetterInFb != null, "container != null");
                var setContainerSizeInFb = _visuFb.GetMethod("SetContainerSize");
                Debug.Assert(setContainerSizeInFb != null, "setContainerSize != null");

                const string visuVarName = "_visu";
                const string containerVarName = "_container";

                // Backing variables of the concrete provider types, plus Visu and Container
                // variables typed as VisuElems.ISizeProvider and marked with the property and get
                // attributes.
                var visuPropertyBackendInFb = VarInfo.Create(visuVarName, "VisuElems.VisuSizeProvider");
                var containerPropertyBackendInFb = VarInfo.Create(containerVarName, "VisuElems.ContainerSizeProvider");

                var visuFbVisuPropertyInterface = VarInfo.Create("Visu", "VisuElems.ISizeProvider");
                visuFbVisuPropertyInterface.AddAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);
                visuFbVisuPropertyInterface.AddAttribute(CompileAttributes.ATTRIBUTE_GET);

                var visuFbContainerPropertyInterface = VarInfo.Create("Container", "VisuElems.ISizeProvider");
                visuFbContainerPropertyInterface.AddAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);
                visuFbContainerPropertyInterface.AddAttribute(CompileAttributes.ATTRIBUTE_GET);

                _visuFb.DeclareVariable(visuPropertyBackendInFb);
                _visuFb.DeclareVariable(containerPropertyBackendInFb);
                _visuFb.DeclareVariable(visuFbVisuPropertyInterface);
                _visuFb.DeclareVariable(visuFbContainerPropertyInterface);

                // Structured Text identifiers are not case-sensitive, so _Visu and _Container in
                // these statements name the _visu and _container variables declared above.
                var visuBackendAssignStmt = LMBuilder.CreateAssignmentStatement(null,
                    LMHelp.CreateVarExpr("Visu"),
                    LMHelp.CreateVarExpr("_Visu"));

                // The getter body runs in this order: Visu := _Visu, implicit on,
                // returnlabelposition, __getVisu := Visu, then implicit off. The container getter
                // built below uses the same sequence with its own names.
                var getVisuPropertyImp = LMBuilder.CreateSequenceStatement(null);
                getVisuPropertyImp.AddStatement(visuBackendAssignStmt);
                getVisuPropertyImp.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit on"));
                getVisuPropertyImp.AddStatement(LMBuilder.CreatePragmaStatement2(null, "returnlabelposition"));
                var callBackendPropertyGetter = LMBuilder.CreateAssignmentStatement(null,
                    LMHelp.CreateVarExpr("__getVisu"),
                    LMHelp.CreateVarExpr("Visu"));
                getVisuPropertyImp.AddStatement(callBackendPropertyGetter);
                getVisuPropertyImp.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit off"));
                visuPropertyGetterInFb.Implementation = getVisuPropertyImp;

                var containerBackendAssignStmt = LMBuilder.CreateAssignmentStatement(null,
                    LMHelp.CreateVarExpr("Container"),
                    LMHelp.CreateVarExpr("_Container"));

                var getContainerPropertyImp = LMBuilder.CreateSequenceStatement(null);
                getContainerPropertyImp.AddStatement(containerBackendAssignStmt);
                getContainerPropertyImp.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit on"));
                getContainerPropertyImp.AddStatement(LMBuilder.CreatePragmaStatement2(null, "returnlabelposition"));
                callBackendPropertyGetter = LMBuilder.CreateAssignmentStatement(null,
                    LMHelp.CreateVarExpr("__getContainer"),
                    LMHelp.CreateVarExpr("Container"));
                getContainerPropertyImp.AddStatement(callBackendPropertyGetter);
                getContainerPropertyImp.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit off"));
                containerPropertyGetterInFb.Implementation = getContainerPropertyImp;

                // SetContainerSize forwards its iWidth and iHeight arguments unchanged to
                // _Container.SetContainerSize.
                var setContainerBackendCall = LMHelp.CreateMethodCallStatement(
                    LMHelp.CreateVarExpr("_Container"),
                    "SetContainerSize", new IExpression[] { LMHelp.CreateVarExpr("iWidth"), LMHelp.CreateVarExpr("iHeight") });

                var setContainerSizeImp = setContainerSizeInFb.AssureImplementation(LMBuilder);
                setContainerSizeImp.AddStatement(setContainerBackendCall);
            }
        }

        /// <summary>
        /// Adds every declaration the instance list reports to the block, with nothing filtered.
        /// </summary>
        private void DeclareDynamicInstances(DynamicInstancesList_Base instancesInfo)
        {
            foreach (var decl in instancesInfo.GetDeclarations())
            {
                _visuFb.DeclareVariable(decl);
            }
        }

        /// <summary>
        /// instancesInfo must actually be a DynamicInstancesList, or the cast throws
        /// InvalidCastException. The instances are added before the init and update statements are
        /// read, and each set is inserted at the point returned by GenerateInit or GenerateUpdate.
        /// </summary>
        private void GenerateClientAnimations(ClientAnimationBuilder clientAnimations, DynamicInstancesList_Base instancesInfo, SequenceStatementInsertHelper beforeElemInit, SequenceStatementInsertHelper beforeElemUpdate)
        {
            clientAnimations.AddDynamicInstances((DynamicInstancesList)instancesInfo);

            beforeElemInit.Insert(clientAnimations.InitStatements);
            beforeElemUpdate.Insert(clientAnimations.UpdateStatements);
        }

        // State whether a hotkeys or groups appear within the visu and whether there are hotkeys with groups
        private bool CheckForHotkeysAndGroups(out List<GroupIdAndName> GroupIdAndName, out bool bHotkeysWithAccessRights)
        {
            // Only hotkeys that implement IHotkeyInput2 count toward the returned flag. Groups are
            // collected once per id; for example, two hotkeys that both grant the same group name
            // yield one entry, since GetId maps that name to the same id and Exists then finds it.
            bHotkeysWithAccessRights = false;
            bool bHotkeysFound = false;
            GroupIdAndName = new List<GroupIdAndName>();
            foreach (IHotkeyInput hotkeyInput in _context.VisualObject.Hotkeys.ConfiguredHotkeys)
            {
                if (hotkeyInput is IHotkeyInput2)
                {
                    bHotkeysFound = true;
                    IHotkeyInput2 hotkeyInput2 = hotkeyInput as IHotkeyInput2;
                    if (hotkeyInput2.AccessRights != null)
                    {
                        foreach (IVisuAccessRightHotkeyInfo groupAccessRightInfo in hotkeyInput2.AccessRights)
                        {
                            GroupIdAndName GroupEntry = new GroupIdAndName(_localUserGroupIds.GetId(groupAccessRightInfo.GroupName), groupAccessRightInfo.GroupName);
                            if (!GroupIdAndName.Exists(item => item.GroupId == GroupEntry.GroupId))
                            {
                                GroupIdAndName.Add(GroupEntry);
                                // Becomes true as soon as any group is added, so a hotkey with an
                                // empty or null access-rights list never sets it.
                                bHotkeysWithAccessRights = true;
                            }
                        }// foreach (IAccessRightInfo GroupAccessRightInfo in GroupAccessRights)
                    }// if (hotkeyInput2.AccessRights != null)
                }// if (hotkeyInput is IHotkeyInput2)
            } // foreach (IHotkeyInput hotkeyInput in visuObject.Hotkeys.ConfiguredHotkeys)
            return bHotkeysFound;
        }

        /// <summary>
        /// Stores the first input argument of SetResult in _result, which GenerateDialogGetResult
        /// returns; both methods rely on the same variable.
        /// </summary>
        private void GenerateDialogSetResult()
        {
            var setResult = _visuFb.GetMethod("SetResult");
            Debug.Assert(setResult != null, "setResult != null");
            var setResultImp = setResult.AssureImplementation(LMBuilder);
            var setResultParam = GetNthInputArgument(setResult, 0);
            Debug.Assert(setResultParam != null, "param != null");
            setResultImp.AddStatement(LMBuilder.CreateAssignmentStatement(null,
                LMHelp.CreateVarExpr("_result"), setResultParam));
        }

        private void GenerateDialogGetResult()
        {
            // GetResult's body assigns _result to the method name, which makes it the return
            // value.
            var getResult = _visuFb.GetMethod("GetResult");
            Debug.Assert(getResult != null, "getResult != null");
            var getResultImp = getResult.AssureImplementation(LMBuilder);
            getResultImp.AddStatement(LMBuilder.CreateAssignmentStatement(null,
                LMHelp.CreateVarExpr("GetResult"), LMHelp.CreateVarExpr("_result")));
        }

        /// <summary>
        /// GetInstance returns THIS, the dialog block instance itself.
        /// </summary>
        private void GenerateDialogGetInstance()
        {
            var getInstance = _visuFb.GetMethod("GetInstance");
            Debug.Assert(getInstance != null, "getInstance != null");
            var getInstanceImp = getInstance.AssureImplementation(LMBuilder);
            getInstanceImp.AddStatement(LMBuilder.CreateAssignmentStatement(null,
                LMHelp.CreateVarExpr("GetInstance"), LMBuilder.CreateThisExpression(null)));
        }
    }
}

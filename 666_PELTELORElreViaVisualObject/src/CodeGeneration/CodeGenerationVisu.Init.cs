/*
 * Generates the body of the visualization function block's Initialize method, along with the
 * arrays and lookup method that map elements to their user-defined instance names. GenerateInit
 * appends statements in a fixed order. It starts with error messages, client-data allocation and
 * base-class setup. Next it fills one IElemArray slot per element and adds user-name,
 * multiple-usage, element, input-FB, complex, nested and native initialization code. It then
 * initializes elements either through the client object manager (overlay) or through a loop over
 * all elements, and ends with frame-counter and after-initialize code. The _elemUserName list is
 * cleared and refilled by CheckForElementUserDefInstanceName, and the declare, assign and
 * GetElementName methods all read it, so it has to be filled before them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration {
    internal partial class CodeGenerationVisu {

        /// <summary>
        /// The out parameter beforeElementInit records the statement count reached after the native
        /// element assignments. Callers can use it to insert statements just before the overlay or
        /// element-loop initialization.
        /// </summary>
        private void GenerateInit(FindDynamicInstancesVisitor dynamicInstances, NativeElementVisitor nativeElements, List<string> usedVariables, FramesMaximalElementCounterHelp framesCounter, VisuBlobInitInitialization blobinit, out SequenceStatementInsertHelper beforeElementInit, ClientAnimationBuilder optClientAnimations = null) {
            Debug.Assert(dynamicInstances != null, "dynamicInstances != null");
            Debug.Assert(usedVariables != null, "usedVariables != null");
            Debug.Assert(framesCounter != null, "framesCounter != null");
            ErrorHelper errorHelper = new ErrorHelper(this);
            // Duplicate instance names are collected here, and their messages become the first
            // statement appended to the method body.
            errorHelper.CheckForDuplicateInstanceNames();
            var initMethod = _visuFb.GetMethod("Initialize");
            Debug.Assert(initMethod != null, "initMethod != null");
            initMethod.PreventRecursionWarning();
            var code = initMethod.AssureImplementation(LMBuilder);
            code.AddStatement(errorHelper.GetErrorMessages());
            code.AddStatement(GenerateAllocateClientDataCode());
            code.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(_variables.InitializationVar), LMBuilder.CreateLiteralExpression(null, false)));
            GenerateVisuFbBaseClassAssignement(code);
            // The same argument list, itfVisualization := THIS^, is passed to both
            // _visu.Initialize and _container.Initialize. These calls are only emitted when
            // container size access is needed.
            if (HasContainerVisuSizeAccess) {
                var args = new List<IAssignmentExpression> {
                LMBuilder.CreateAssignmentExpression(null, LMBuilder.CreateVariableExpression(null, "itfVisualization"), LMHelp.ThisDeref)
            };
                code.AddStatement(LMBuilder.CreateCallStatement(null, LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_visu"), LMBuilder.CreateVariableExpression(null, "Initialize")), null, null, args, new List<IAssignmentExpression>()));
                code.AddStatement(LMBuilder.CreateCallStatement(null, LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_container"), LMBuilder.CreateVariableExpression(null, "Initialize")), null, null, args, new List<IAssignmentExpression>()));
            }
            // VisParent takes the first variable declared on the Initialize method.
            code.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(VisuFbBaseClassMember.VisParent), LMHelp.CreateVarExpr(initMethod.Variables.First().name)));
            VisuBlobElemIdInitialization blobInitElemIds = new VisuBlobElemIdInitialization(LMHelp, "ElemIdArray");

            // The loop index is the IElemArray slot, so element 3 in VisualElemList is written to
            // IElemArray[3]. Native elements get their expression from the native visitor, and all
            // others get it from their instance name.
            for (var i = 0; i < _context.VisualElemList.Count; i++) {
                IVisualElem ve = _context.VisualElemList[i];
                if (Utilities.IsNativeElement(ve)) {
                    code.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateLiteralArrayAccess("IElemArray", i), nativeElements.GetArrayInstanceNameExpr(ve, _context)));
                }
                else {
                    code.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateLiteralArrayAccess("IElemArray", i), _instanceNameHelp.GetArrayInstanceNameExpr(ve.InstanceName)));

                    // The antialiasing flag is only set for non-native elements, and only when the
                    // compiler version check and the context's inactive-antialiasing option both
                    // hold.
                    if(CompilerVersions.GE_V35_12 && _context.InactiveAntialiasing && IsAntialiasingInactive(i))
                        code.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateLiteralArrayAccess("_axGenAntialisingInactive", i), LMBuilder.CreateLiteralExpression(null, true)));
                }
                // Only IVisualElem6 elements add an Id to blobInitElemIds, in the order of
                // VisualElemList. Other element types are skipped.
                if (ve is IVisualElem6) {
                    blobInitElemIds.AddElemId(((IVisualElem6)ve).Id);
                }
                // Per-element compile checks append their compiler messages as statements at this
                // position in the Initialize body.
                CompileWarningsAndErrorsForVisuElements(ve, code, _context.VisualObject);
            }

            // This reads _elemUserName, so CheckForElementUserDefInstanceName must already have
            // filled it. Otherwise no user-name assignments are emitted.
            AssignInstancesElementUserDefInstanceName(code);

            MultipleUsageInstances multUsage = (MultipleUsageInstances)dynamicInstances.UsedDynamicInstances.MultipleUsages;
            code.AddStatement(multUsage.GetAssignments(initMethod));

            // Element initialization runs first, then input FBs, complex elements, nested elements
            // and element numbering, in this order.
            code.AddStatement(GenerateElementInitializationCode(initMethod, dynamicInstances, nativeElements, usedVariables, framesCounter, blobinit, optClientAnimations));
            code.AddStatement(GenerateInputFbInitializationCode(true));
            code.AddStatement(GenerateComplexElementInitializationCode(dynamicInstances.UsedDynamicInstances));
            code.AddStatement(GenerateNestedElementInitializations(dynamicInstances.UsedDynamicInstances.NestedElements));
            code.AddStatement(GenerateAssignElementNumbersCode());
            code.AddSequenceStatement(nativeElements.GetInitAssignments(new CallerLocation(_visuFb, initMethod, _varNamesHelper), _context));
            if (nativeElements.UsingInitInstanceLazies) {
                initMethod.AddAttribute(CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES);
            }

            // The insert position equals the number of statements present at this moment.
            beforeElementInit = new SequenceStatementInsertHelper(code, code.Statements.Length);

            if (Utilities.GenerateOverlayVisu) {
                // In overlay mode, an overlay blob init is only added when no blob init exists yet
                // and at least one flat element is present.
                if (blobinit.Empty && _context.AllElementsFlat.Count > 0) {
                    VisuOverlayBlobInitCodeBuilder blobInitCodeBuilder = new VisuOverlayBlobInitCodeBuilder(_context.OptionalTypesMap, _context.LMHelp);
                    blobinit.AddBlobInitForOverlay(blobInitCodeBuilder);
                }
                AddElemInitStatement_VisuClientObjectMgr(code, dynamicInstances, blobInitElemIds, blobinit);
            }
            else {
                AddElemInitStatement_BeforeVisuClientObjectMgr(code, dynamicInstances, initMethod, blobInitElemIds, blobinit);
            }

            // The frame counter variable is declared on the function block and initialized only
            // when the helper reports it is necessary.
            if (framesCounter.Necessary()) {
                _visuFb.DeclareVariable(framesCounter.GetDeclaration());
                code.AddStatement(framesCounter.GetInitializationCode(_context.Identifiers, _instanceNameHelp));
            }
            AfterInitializeHelper afterInitializeHelper = new AfterInitializeHelper(this);
            
            code.AddStatement(afterInitializeHelper.MethodCode);
        }

        /// <summary>
        /// Rebuilds _elemUserName from scratch. Elements with an empty name, or a name starting
        /// with "GenElemInst_", are skipped. Each remaining element gets its own generated WSTRING
        /// variable that holds its name as an IEC string literal.
        /// </summary>
        private void CheckForElementUserDefInstanceName() {
            _elemUserName.Clear();
            foreach (FlatVisualElementEntry entry in _context.AllElementsFlat) {
                string instName = entry.Element.InstanceName;
                if (!string.IsNullOrEmpty(instName) && !instName.StartsWith("GenElemInst_")) {
                    VarInfo var = VarInfo.Create();
                    VisualSourcePosition pos = VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID); // ID and not the index is needed
                    pos.AnyGeneratedMethod = true;
                    pos.TypeNodeId = -1;
                    var.sourceposition = pos;
                    // The string length comes from the raw instance name, so "Button1" gives
                    // WSTRING(7).
                    var.type = string.Format("WSTRING({0})", instName.Length);
                    // The unique variable name is derived from the visual object's name and the
                    // "GEN_Instance" prefix.
                    var.name = _context.IdentifierGenerator.GetUniqueVariableName(_context.VisualObject.MetaObject.Name, "GEN_Instance");
                    var.vartype = Operator.Assign;
                    var.InitValueString = string.Format("{0}{1}{0}", '"', Utilities.MakeIecString(instName, true));
                    var.AddAttribute("no_copy", null);
                    _elemUserName.Add(new ElementInstanceUserName(var, entry.Element));
                }
            }
        }

        /// <summary>
        /// Declares two parallel arrays whose upper bound is the name count minus one, so three
        /// names give ARRAY[0..2]. Nothing is declared when the list is empty.
        /// </summary>
        private void DeclareVariableForElementUserDefInstanceName() {
            if (_elemUserName.Count > 0) {
                string decl = string.Format("ARRAY[0..{0}] OF {1}", _elemUserName.Count - 1, _context.Identifiers.Interfaces.IVisualElement);
                _visuFb.DeclareVariable(VarInfo.Create("IElemArrayWithUserName", decl));
                decl = string.Format("ARRAY[0..{0}] OF POINTER TO WSTRING", _elemUserName.Count - 1);
                _visuFb.DeclareVariable(VarInfo.Create("pwsElemArrayWithUserName", decl));
            }
        }

        /// <summary>
        /// Declares one WSTRING variable per collected name, in the same order as the array slots.
        /// </summary>
        private void DeclareDynamicInstancesForElementUserDefInstanceName() {
            for (int i = 0; i < _elemUserName.Count; i++) {
                _visuFb.DeclareVariable(_elemUserName[i].VariableInfo);
            }
        }

        /// <summary>
        /// Both arrays are written at the same index i. Slot i of IElemArrayWithUserName therefore
        /// pairs with the name address in slot i of pwsElemArrayWithUserName.
        /// </summary>
        private void AssignInstancesElementUserDefInstanceName(ISequenceStatement2 code) {
            for (int i = 0; i < _elemUserName.Count; i++) {
                IExpression instanceArrayExpr = _instanceNameHelp.GetArrayInstanceNameExpr(_elemUserName[i].Element.InstanceName);
                code.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateLiteralArrayAccess("IElemArrayWithUserName", i), instanceArrayExpr));
                // Builds the text ADR(<generated name variable>) and parses it into an expression
                // for the pointer slot.
                string wsExpr = string.Format("ADR(" + _elemUserName[i].VariableInfo.name + ")");
                instanceArrayExpr = LMHelp.Builder.ParseExpression(wsExpr);
                code.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateLiteralArrayAccess("pwsElemArrayWithUserName", i), instanceArrayExpr));
            }
        }

        /// <summary>
        /// When GetElementName exists and names were collected, its body becomes a FOR loop that
        /// compares each IElemArrayWithUserName entry with the first input argument. On a match it
        /// assigns the dereferenced name pointer to the result and returns. When no names exist,
        /// the method and its language model are removed instead.
        /// </summary>
        private void GenerateGetElementName() {
            Method getElementNameMethod = _visuFb.GetMethod("GetElementName");
            if (getElementNameMethod != null) {
                if (_elemUserName.Count > 0) {
                    ISequenceStatement2 code = getElementNameMethod.AssureImplementation(LMBuilder);
                    IExpression getElementName = LMHelp.CreateVarExpr("GetElementName");
                    IExpression nth = GetNthInputArgument(getElementNameMethod, 0);
                    string localVar = String.Empty;
                    // The loop counter is the first variable of the method whose vartype is
                    // Operator.Assign.
                    foreach (VarInfo info in getElementNameMethod.Variables) {
                        if (info.vartype == Operator.Assign) {
                            localVar = info.name;
                            break;
                        }
                    }
                    IVariableExpression2 localVarUInt16 = LMHelp.CreateVarExpr(localVar);
                    IIndexAccessExpression indexInstArray = LMBuilder.CreateIndexAccessExpression(null, LMHelp.CreateVarExpr("IElemArrayWithUserName"), localVarUInt16);
                    IExpression cond = LMBuilder.CreateOperatorExpression(null, Operator.Equal, indexInstArray, nth);
                    IIndexAccessExpression indexWanstringsArray = LMBuilder.CreateIndexAccessExpression(null, LMHelp.CreateVarExpr("pwsElemArrayWithUserName"), localVarUInt16);
                    IStatement assignRet = LMBuilder.CreateAssignmentStatement(null, DUP(getElementName), LMBuilder.CreateDeRefAccessExpression(null, indexWanstringsArray)); // is keyword so duplicate!
                    List<IStatement> sList = new List<IStatement>();
                    sList.Add(assignRet);
                    sList.Add(LMBuilder.CreateReturnStatement(null, null));
                    IStatement ifStmt = LMBuilder.CreateIfStatement(null, cond, LMBuilder.CreateSequenceStatement(null, sList));
                    IAssignmentExpression assignFrom = LMBuilder.CreateAssignmentExpression(null, LMHelp.CreateVarExpr(localVar), LMBuilder.CreateLiteralExpression(null, 0)); // default start value
                    // With three collected names this produces FOR counter := 0 TO 2 BY 1,
                    // matching the declared array bounds.
                    IStatement forStmt = LMBuilder.CreateForStatement(null, assignFrom, LMBuilder.CreateLiteralExpression(null, _elemUserName.Count - 1), LMBuilder.CreateLiteralExpression(null, 1), ifStmt);
                    code.AddStatement(forStmt);
                }
                else {
                    ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).RemoveLanguageModelOfObject(_context.VisualObject.MetaObject.ProjectHandle, getElementNameMethod.LanguageModelGuid, false);
                    _visuFb.RemoveMethod("GetElementName");
                }
            }
        }

        /// <summary>
        /// Overlay path: declares the blob init variables, then emits one
        /// _visuClientObjectMgr.BlobInit(ADR(array[0]), service) call per blob array. Only after
        /// those does it emit _visuClientObjectMgr.Initialize(THIS^), so every BlobInit call comes
        /// before Initialize.
        /// </summary>
        private void AddElemInitStatement_VisuClientObjectMgr(ISequenceStatement2 parentStmt, FindDynamicInstancesVisitor dynamicInstances, VisuBlobElemIdInitialization blobInitElemIds, VisuBlobInitInitialization blobinit) {
            Debug.Assert(parentStmt != null, "parentStmt != null");
            DeclareBlobInitVariables(blobinit, blobInitElemIds, dynamicInstances.UsedDynamicInstances.NestedElements);
            foreach (var t in blobinit.BlobInitArrays) {
                var service = t.Item1;
                var varName=t.Item2;
                var arrayAccessExpr = LMBuilder.CreateIndexAccessExpression(null, LMHelp.CreateVarExpr(varName), LMBuilder.CreateLiteralExpression(null, 0));
                var addrExpr = LMBuilder.CreateOperatorExpression(null, Operator.Adr, arrayAccessExpr);
                parentStmt.AddStatement(LMHelp.CreateMethodCallStatement(LMBuilder.ParseExpression("_visuClientObjectMgr"), "BlobInit", new IExpression[] { addrExpr, LMBuilder.CreateLiteralExpression(null, service) }));
            }
            parentStmt.AddStatement(LMHelp.CreateMethodCallStatement(LMBuilder.ParseExpression("_visuClientObjectMgr"), "Initialize", LMHelp.ThisDeref));
        }
        
        /// <summary>
        /// Non-overlay path: emits the blob init assignments, which may replace emptyStatement
        /// through the ref parameter. It then emits one loop that calls Initialize(THIS^) on each
        /// element.
        /// </summary>
        private void AddElemInitStatement_BeforeVisuClientObjectMgr(ISequenceStatement2 parentStmt, FindDynamicInstancesVisitor dynamicInstances, Method initMethod, VisuBlobElemIdInitialization blobInitElemIds, VisuBlobInitInitialization blobinit) {
            Debug.Assert(parentStmt != null, "parentStmt != null");
            IStatement elemInitCallStmt = LMHelp.CreateMethodCallStatement(CreateElementAccessInLoop(), "Initialize", LMHelp.ThisDeref);
            IStatement emptyStatement = LMBuilder.CreateEmptyStatement(null);
            parentStmt.AddStatement(GenerateBlobInitAssignments(initMethod, blobinit, blobInitElemIds, dynamicInstances.UsedDynamicInstances.NestedElements, ref emptyStatement));
            DeclareLoopVar(initMethod);

            // From profile V35_13 onward, the statement returned through emptyStatement runs
            // before each element's Initialize call. Older profiles run it after.
            if (VisualizationProfileVersions.GE_V35_13) {
                parentStmt.AddStatement(CreateElementLoop(LMHelp.CreateSequenceStatement(emptyStatement, elemInitCallStmt)));
            } else {
                parentStmt.AddStatement(CreateElementLoop(LMHelp.CreateSequenceStatement(elemInitCallStmt, emptyStatement)));
            }
        }
        /// <summary>
        /// Four fixed checks always run. The attribute-driven checks only run when the installed
        /// element type has an "additionalcheck1" attribute.
        /// </summary>
        private void CompileWarningsAndErrorsForVisuElements(IVisualElem elem, ISequenceStatement2 code, VisualObject visObj) {
            CheckSwipePreviewWithoutMultitouchHandling(elem, code);
            CheckSwipePreviewForTargetVisu(elem, code);
            CheckBlinkingUsable(elem, code);
            CheckFrameRotationLegacy(elem, code);

            var veID = APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName) as IVisualElementIdentification5;
            if (veID != null && veID.HasAttribute("additionalcheck1")) {
                CheckAttributeAdditionalCheck(elem, code, visObj, veID);
            }
        }

        /// <summary>
        /// Reads additionalcheck1, additionalcheck2 and so on, stopping at the first missing key,
        /// so a gap in the numbering ends the scan. Each value needs at least three
        /// semicolon-separated parts, and the first part is parsed as a Guid to create the checker.
        /// </summary>
        private void CheckAttributeAdditionalCheck(IVisualElem elem, ISequenceStatement2 code, VisualObject visObj, IVisualElementIdentification5 veIdent) {
            int i = 1;
            while (true) {
                string keyToUse = "additionalcheck" + i;
                if (!veIdent.HasAttribute(keyToUse)) break;
                string keyValue = veIdent.GetAttributeValue(keyToUse);
                string[] splitContent = keyValue.Split(';');
                if (splitContent.Length >= 3) { // insert right count of semicolons (2) into keyValue
                    IVisualElemAdditionalCheck refChecker = null;
                    bool wrongGuid = true;
                    // If creating the checker throws, an information message is shown and the flag
                    // is cleared, so that check is skipped.
                    try {
                        refChecker = APEnvironment.CreateVisualElemAdditionalCheck(new Guid(splitContent[0]));
                    }
                    catch (Exception) {
                        wrongGuid = false;
                        APEnvironment.MessageService.Information(Strings.VisuElem_WrongGuidInAttribute, "VisualObject_VisuElem_WrongGuidInAttribute_Info"); 
                    }
                    if (wrongGuid) {
                        refChecker.Initialize(keyValue, elem, visObj);
                        PELTELOR.ElreVia.Core.Messages.IMessage outMes = refChecker.Check();
                        // A returned message becomes a compiler message attached to an empty
                        // statement. The statement is added to the code so the message is reported
                        // at the position the checker gave.
                        if (outMes != null) {
                            IStatement emptyStmt = LMBuilder.CreateEmptyStatement(null);
                            IExprementPosition pos = LMBuilder.CreateExprementPosition(outMes.Position);
                            LMBuilder.CreateCompilerMessage(pos, emptyStmt, outMes.Text, outMes.Severity, ShowAttribute.ShowInSourceView);
                            code.AddStatement(emptyStmt);
                        }
                    }
                }
                // Moves on to the next numbered attribute key. The loop only ends when a key is
                // missing.
                i++;
            }
        }
    }
}

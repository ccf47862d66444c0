/*
 * Builds language-model statement trees for the SetClientData, GetUpdateRects and Paint methods of
 * the generated visualization function block, plus a counter update run on online change. Each
 * Generate method looks the method up on _visuFb, suppresses its recursion warning, ensures it has
 * an implementation sequence and appends statements to it. When Utilities.GenerateOverlayVisu is
 * set, the work goes to _visuClientObjectMgr in a single call. Otherwise the code declares a loop
 * variable on the method and emits a loop, or ranged loops, over the elements. Compiler and
 * profile version flags decide which variables and statements are emitted, and optional
 * measurement calls bracket sections of the code.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
  {
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Messages;
  using PELTELOR.ElreVia.Core.ObjectStorage;
  using PELTELOR.ElreVia.VisualElem;
  using Common = PELTELOR.ElreVia.VisualObject.Common;
  using Utilities = PELTELOR.ElreVia.VisualObject.Utilities;
  using PELTELOR.ElreVia.VisualElemRepository;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;

  internal partial class CodeGenerationVisu
    {
    /// <summary>
    /// Returns a new VisuElems.VisuElemBase.g_OnlineChangeInitializeCounter access tree on every
    /// call, so callers ask for a fresh one for each place the counter appears instead of reusing
    /// one node.
    /// </summary>
    private IExpression CreateOnlineChangeInitializeCounterExpression()
      {
      return LMBuilder.CreateCompoAccessExpression(null, LMBuilder.CreateCompoAccessExpression(null, LMBuilder.CreateVariableExpression(null, "VisuElems"), LMBuilder.CreateVariableExpression(null, "VisuElemBase")), LMBuilder.CreateVariableExpression(null, "g_OnlineChangeInitializeCounter"));
      }

    /// <summary>
    /// Only for compilers at 3.5.4 or later, appends counter := counter op 1 to
    /// workToDoOnOnlineChange. With Operator.Plus, for example, this emits counter := counter + 1.
    /// On older compilers nothing is added.
    /// </summary>
    private void AddOnlineChangeInitializeCounterStatements(Operator op, ISequenceStatement2 workToDoOnOnlineChange)
      {
      if (CompilerVersions.GE_V35_4)
        {
        IExpression rightSideExpr = LMBuilder.CreateOperatorExpression(null, op, CreateOnlineChangeInitializeCounterExpression(), LMBuilder.CreateLiteralExpression(null, 1));
        IExpressionStatement increaseDecreaseCounter = LMBuilder.CreateAssignmentStatement(null, CreateOnlineChangeInitializeCounterExpression(), rightSideExpr);
        List<IStatement> statements = new List<IStatement> { increaseDecreaseCounter };
        IDefinedExpression counterStillExist = (IDefinedExpression)LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, CreateOnlineChangeInitializeCounterExpression()));
        IStatement pragmaIfStmt = LMBuilder.CreatePragmaIfStatement(null, counterStillExist, LMBuilder.CreateSequenceStatement(null, statements));

        workToDoOnOnlineChange.AddStatement(pragmaIfStmt);
        }
      }

    /// <summary>
    /// Generate an implementation for the method 'SetClientData'.
    /// </summary>
    private void GenerateSetClientData(bool bGenerateCodeForUserManagementAccess, bool bGenerateCodeForHotkeysWithAccessRights)
      {
      // SetClientData must already exist on the function block, and the assert checks this only in
      // debug builds.
      Method setClientDataMethod = _visuFb.GetMethod("SetClientData");
      Debug.Assert(setClientDataMethod != null, "setClientDataMethod != null");
      setClientDataMethod.PreventRecursionWarning();
      ISequenceStatement impl = setClientDataMethod.AssureImplementation(LMBuilder);

      IStatement initializeCall = LMHelp.CreateFunctionCallStatement("SetStaticState");
      // The emitted code first calls Initialize(0) and then SetStaticState when the initialization
      // variable is true, so that setup runs before the client data pointer is stored and passed
      // on.
      impl.AddStatement(LMBuilder.CreateIfStatement(null,
        LMHelp.CreateVarExpr(_variables.InitializationVar),
        LMHelp.CreateSequenceStatement(
          LMHelp.CreateFunctionCallStatement("Initialize", LMHelp.Value_0_Literal),
          DUP(initializeCall))));

      // Stores the method's first input in the base-class ClientDataPtr. The user group lookup
      // emitted further down dereferences this pointer, so this assignment must come before it.
      impl.AddStatement(LMBuilder.CreateAssignmentStatement(null,
        LMHelp.CreateVarExpr(VisuFbBaseClassMember.ClientDataPtr),
        GetNthInputArgument(setClientDataMethod, 0)));

      // Overlay visualizations pass all inputs to the client object manager in one call. Otherwise
      // the loop variable is declared and every element receives the same inputs inside the
      // element loop.
      if (Utilities.GenerateOverlayVisu)
        {
        IStatement setClientDataCall = LMHelp.CreateMethodCallStatement(
          LMBuilder.ParseExpression("_visuClientObjectMgr"),
          "SetClientData",
          MethodInputArguments(setClientDataMethod));

        impl.AddStatement(setClientDataCall);
        }
      else
        {
        DeclareLoopVar(setClientDataMethod);
        IStatement setClientDataCall = LMHelp.CreateMethodCallStatement(
          CreateElementAccessInLoop(),
          "SetClientData",
          MethodInputArguments(setClientDataMethod));

        impl.AddStatement(CreateElementLoop(setClientDataCall));
        }

      // Either access feature needs the local user group, emitted as _dwLocalUserGroup :=
      // GetLocalUsergroup(ClientDataPtr^.GlobalData.CurrentUserGroupId).
      if ((bGenerateCodeForUserManagementAccess || bGenerateCodeForHotkeysWithAccessRights))
        {
        IExpression dwUsergroup = LMHelp.CreateVarExpr("_dwLocalUserGroup");
        IExpression currentUserGroupAccess = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr(VisuFbBaseClassMember.ClientDataPtr), "GlobalData"), LMHelp.CreateVarExpr("CurrentUserGroupId"));
        IExpression usergroupAccess = LMHelp.CreateFunctionCallExpression("GetLocalUsergroup", currentUserGroupAccess);
        IStatement assignUsergroup = LMBuilder.CreateAssignmentStatement(null, dwUsergroup, usergroupAccess);
        impl.AddStatement(assignUsergroup);
        }

      // When container size access is in use, the container also receives _pCurrentClientData.
      if (HasContainerVisuSizeAccess)
        {
        IStatement updateClientContainerCall = LMHelp.CreateMethodCallStatement(
          LMHelp.CreateVarExpr("_Container"),
          "SetClientData",
          LMHelp.CreateVarExpr("_pCurrentClientData"));

        impl.AddStatement(updateClientContainerCall);
        }
      }

    /// <summary>
    /// Generate an implementation for the method 'GetUpdateRects'.
    /// </summary>
    private void GenerateGetUpdateRects(FramesMaximalElementCounterHelp framesCounter)
      {
      // Measurement calls with id 30 bracket the element calls only when visu measurement code is
      // enabled.
      Method updateRectsMethod = _visuFb.GetMethod("GetUpdateRects");
      Debug.Assert(updateRectsMethod != null, "updateRectsMethod != null");

      updateRectsMethod.PreventRecursionWarning();
      ISequenceStatement2 impl = updateRectsMethod.AssureImplementation(LMBuilder);

      if (Common.GenerateVisuMeasurementCode)
        AddMethodMeasurementCall(impl, "VisuPerformanceMeasurementStart", 30);

      if (Utilities.GenerateOverlayVisu)
        AddElemGetUpdateRectsStatement_VisuClientObjectMgr(impl, updateRectsMethod);
      else
        AddElemGetUpdateRectsStatement_BeforeVisuClientObjectMgr(impl, framesCounter, updateRectsMethod);

      if (Common.GenerateVisuMeasurementCode)
        AddMethodMeasurementCall(impl, "VisuPerformanceMeasurementEnd", 30);
      }

    /// <summary>
    /// The overlay variant passes the method's first input straight to the client object manager
    /// and emits no loop.
    /// </summary>
    private void AddElemGetUpdateRectsStatement_VisuClientObjectMgr(ISequenceStatement2 parentStmt, Method updateRectsMethod)
      {
      Debug.Assert(parentStmt != null, "parentStmt != null");
      IExpression arg = GetNthInputArgument(updateRectsMethod, 0);
      parentStmt.AddStatement(LMHelp.CreateMethodCallStatement(LMBuilder.ParseExpression("_visuClientObjectMgr"), "GetUpdateRects", DUP(arg)));
      }


    /// <summary>
    /// Walks VisualElemList, alternating between runs of single-entry elements and individual
    /// elements that are not single-entry. The first input argument acts as a running index. Each
    /// single-entry call adds 1 to it, and each other element adds its nested count. For example,
    /// with the list [S, S, F, S], where F is a frame, this emits a ranged loop over 0..1, then
    /// IElemArray[2].GetUpdateRects(index) followed by index := index + frameMax, then a ranged
    /// loop over 3..3.
    /// </summary>
    private void AddElemGetUpdateRectsStatement_BeforeVisuClientObjectMgr(
      ISequenceStatement2 parentStmt, FramesMaximalElementCounterHelp framesCounter, Method updateRectsMethod)
      {
      Debug.Assert(parentStmt != null, "parentStmt != null");

      IExpression indexVar = GetNthInputArgument(updateRectsMethod, 0);
      Debug.Assert(indexVar != null, "indexVar != null");

      DeclareLoopVar(updateRectsMethod);

      int currElemIndex = 0;
      do
        {
        // Merge successive single-entries into "ranged" loop
        int firstIndex = currElemIndex;
        // Has an empty body and only advances currElemIndex past contiguous single-entry elements.
        // It stops at the list end or at the first element that is not single-entry.
        for (; currElemIndex < _context.VisualElemList.Count && Utilities.IsSingleEntryElement(_context.VisualElemList[currElemIndex]); currElemIndex++)
          { }

        // Emits a ranged loop only if the run holds at least one element. The run's last index,
        // currElemIndex - 1, is passed as the upper bound.
        if (currElemIndex > firstIndex)
          {
          IExpression elemAccess = CreateElementAccessInLoop();
          IStatement elemRectsCall = LMHelp.CreateMethodCallStatement(elemAccess, "GetUpdateRects", DUP(indexVar));
          if (Common.GenerateVisuElementMeasurementCode)
            ReplaceElementCallByMeasuredCall(elemAccess, 30, ref elemRectsCall);

          IExpression expr_plus1 = LMBuilder.CreateOperatorExpression(null, Operator.Plus, DUP(indexVar), LMHelp.Value_1_Literal);
          IStatement inc_elem_cnt_stmt = LMBuilder.CreateAssignmentStatement(null, DUP(indexVar), expr_plus1);

          parentStmt.AddStatement(CreateRangeElementLoop(LMHelp.CreateSequenceStatement(elemRectsCall, inc_elem_cnt_stmt), firstIndex, currElemIndex - 1));
          }

        // Stops when the run reached the end of the list, because the indexing below would
        // otherwise go past it. On an empty list this is reached on the first pass, so nothing is
        // emitted beyond the loop variable declaration.
        if (currElemIndex >= _context.VisualElemList.Count)
          break;

        IVisualElem elem = _context.VisualElemList[currElemIndex];
        if (!Utilities.IsSingleEntryElement(elem))
          {
          // This element is addressed by its constant position in IElemArray rather than by the
          // loop variable, since it is called outside any loop.
          IExpression elemAccess = LMBuilder.CreateIndexAccessExpression(null, LMHelp.CreateVarExpr("IElemArray"), LMBuilder.CreateLiteralExpression(null, currElemIndex));
          IStatement elemRectsCall = LMHelp.CreateMethodCallStatement(elemAccess, "GetUpdateRects", DUP(indexVar));
          if (Common.GenerateVisuElementMeasurementCode)
            ReplaceElementCallByMeasuredCall(elemAccess, 30, ref elemRectsCall);
          parentStmt.AddStatement(elemRectsCall);

          // Advances the index by the number of entries this element covers, so the next element
          // receives the index that follows them.
          IExpression nestedElemCount = GetNestedElementCount(elem, framesCounter);
          IExpression expr_plusN = LMBuilder.CreateOperatorExpression(null, Operator.Plus, DUP(indexVar), nestedElemCount);
          parentStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null, DUP(indexVar), expr_plusN));

          currElemIndex++;
          }
        } while (currElemIndex < _context.VisualElemList.Count);
      }

    /// <summary>
    /// Create an expression computing the number of nested elements beneth
    /// the specified element.
    /// </summary>
    /// <param name="elem">The element whose nested element count is to be
    /// computed.</param>
    /// <param name="framesCounter">A data structure containing expressions
    /// referencing static variables for each frame computing the maximum count
    /// of elements within the frame.</param>
    /// <returns>An expression computing the number of nested elements of the
    /// given element.</returns>
    private IExpression GetNestedElementCount(IVisualElem elem,
      FramesMaximalElementCounterHelp framesCounter)
      {
      // Frames use the framesCounter expression for the frame's maximal element count. Elements
      // that are not IVisualElem5, or that have no nested array, count as literal 1. Otherwise the
      // result sums 1 for the element itself, plus 1 for each nested single-entry element, plus a
      // recursive count for each other nested element. For example, nested [S, S, F] gives
      // frameMax + 3.
      Debug.Assert(elem != null, "elem != null");
      Debug.Assert(framesCounter != null, "framesCounter != null");

      if (elem.IsFrame)
        return framesCounter.GetMaxElementCount(elem);

      IVisualElem5 nestingElement = elem as IVisualElem5;
      IVisualElem[] nestedElems = nestingElement?.NestedElements;
      if (nestedElems != null)
        {
        int primThisElemCount = 1;
        List<IExpression> nestElemCountExpressions = new List<IExpression>();
        foreach (IVisualElem nestedElem in nestedElems)
          {
          if (Utilities.IsSingleEntryElement(nestedElem))
            {
            primThisElemCount++;
            }
          else
            {
            nestElemCountExpressions.Add(GetNestedElementCount(nestedElem,
              framesCounter));
            }
          }
        // account for the primary element of this element itself
        nestElemCountExpressions.Add(LMBuilder.CreateLiteralExpression(null,
          primThisElemCount));

        // The list holds only the literal when no nested element needed a recursive count, and
        // then that literal is returned without building a plus expression.
        return nestElemCountExpressions.Count == 1 ? nestElemCountExpressions[0] :
          LMBuilder.CreateOperatorExpression(null,
            Operator.Plus, nestElemCountExpressions);
        }
      else
        {
        // Cannot have nested elements, same as single entry
        return LMHelp.Value_1_Literal;
        }
      }

    /// <summary>
    /// The statements are appended in a fixed order: measurement pair 10 around the background
    /// code, then measurement pair 11 around the element painting.
    /// </summary>
    private void GeneratePaint(bool bGenerateCodeForUserManagementAccess)
      {
      Method paintMethod = _visuFb.GetMethod("Paint");
      Debug.Assert(paintMethod != null, "paintMethod != null");

      paintMethod.PreventRecursionWarning();
      ISequenceStatement2 impl = paintMethod.AssureImplementation(LMBuilder);

      if (Common.GenerateVisuMeasurementCode)
        AddMethodMeasurementCall(impl, "VisuPerformanceMeasurementStart", 10);

      // DEACTIVEPARENT_LOOK is declared from compiler 3.5.11 and ANTIALIASING_INACTIVE from
      // 3.5.12. The per-element path stores a SetAntialiasingInactive result in the latter.
      if (CompilerVersions.GE_V35_11)
        paintMethod.DeclareVariable(VarInfo.Create(DEACTIVEPARENT_LOOK, "BOOL"));

      if (CompilerVersions.GE_V35_12)
        paintMethod.DeclareVariable(VarInfo.Create(ANTIALIASING_INACTIVE, "BOOL"));

      // Store the background in the Paint buffer
      impl.AddStatement(GeneratePaintBackgroundCode(paintMethod));

      // The element call is built at this point but appended only after measurement start 11, so
      // the second measurement pair surrounds only the element painting.
      IStatement callStmt;
      if (Utilities.GenerateOverlayVisu)
        callStmt = GenerateElemPaintStatement_VisuClientObjectMgr();
      else
        callStmt = GeneratePaintStatement_BeforeVisuClientObjectMgr(bGenerateCodeForUserManagementAccess, paintMethod);

      if (Common.GenerateVisuMeasurementCode)
        AddMethodMeasurementCall(impl, "VisuPerformanceMeasurementEnd", 10);

      if (Common.GenerateVisuMeasurementCode)
        AddMethodMeasurementCall(impl, "VisuPerformanceMeasurementStart", 11);

      impl.AddStatement(callStmt);

      if (Common.GenerateVisuMeasurementCode)
        AddMethodMeasurementCall(impl, "VisuPerformanceMeasurementEnd", 11);
      }

    private IStatement GenerateElemPaintStatement_VisuClientObjectMgr()
      {
      // From profile 3.5.16 the manager receives dwFlags, the address of TEMP_BACKGROUND_VAR and
      // the top-layer expression in a PAINT_WITH_BACKGROUND call. Earlier profiles call
      // Paint(dwFlags).
      if (VisualizationProfileVersions.GE_V35_16) // New Paint logic
        {
        IExpression paintBackgroundToPaintBufferExpression =
          LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, DUP(LMHelp.CreateVarExpr(TEMP_BACKGROUND_VAR)));
        IExpression topLayerExpression =
          GenerateTopLayerExpression();
        List<IExpression> arguments = new List<IExpression> { LMHelp.CreateVarExpr("dwFlags"), paintBackgroundToPaintBufferExpression, topLayerExpression };

        IStatement visuClientObjectMgrCall =
        LMHelp.CreateMethodCallStatement(
          LMBuilder.ParseExpression("_visuClientObjectMgr"),
          PAINT_WITH_BACKGROUND,
          arguments);

        return visuClientObjectMgrCall;
        }
      else  // Old Paint logic
        {
        IStatement visuClientObjectMgrCall =
        LMHelp.CreateMethodCallStatement(
          LMBuilder.ParseExpression("_visuClientObjectMgr"),
          "Paint",
          LMHelp.CreateVarExpr("dwFlags"));

        return visuClientObjectMgrCall;
        }
      }

    /// <summary>
    /// Wraps the per-element Paint call in layers, applied in order: antialiasing handling, element
    /// measurement, then the access or deactive-look guard. The result becomes the body of the
    /// element loop.
    /// </summary>
    private IStatement GeneratePaintStatement_BeforeVisuClientObjectMgr(
      bool bGenerateCodeForUserManagementAccess, Method paintMethod)
      {
      DeclareLoopVar(paintMethod);

      IExpression rectAccess = CreateElementAccessInLoop();

      // Generated call statement to element's Paint
      IStatement stmt =
        LMHelp.CreateMethodCallStatement(
          rectAccess,
          "Paint",
          MethodInputArguments(paintMethod));

      // Applies only from compiler 3.5.12 and when the context requests inactive antialiasing.
      // With VisuElemBase 3.5.12 or later, SetAntialiasingInactive is called with the element's
      // _axGenAntialisingInactive entry and ADR(_pCurrentClientData^.PaintBuffer) before Paint,
      // and again afterwards with the stored result. With an older VisuElemBase, the Paint call is
      // followed by a warning message statement instead.
      if (CompilerVersions.GE_V35_12 && _context.InactiveAntialiasing)
        {
          List<IStatement> statements = new List<IStatement>();

          if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 12, 0))
          {
            IExpression clientDataReference = LMBuilder.CreateVariableExpression(null, "_pCurrentClientData");
            IExpression clientData_deref = LMBuilder.CreateDeRefAccessExpression(null, clientDataReference);
            IVariableExpression2 globalData = LMBuilder.CreateVariableExpression(null, "PaintBuffer");
            IExpression globalDataAccess = LMBuilder.CreateCompoAccessExpression(null, clientData_deref, globalData);
            IExpression globalDataAddr = LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, globalDataAccess);
            IStatement setAntialiasingInactiveCall1 = LMHelp.CreateFunctionCallStatement("_pCurrentClientData^.GlobalData.DrawingContext.SetAntialiasingInactive", LMHelp.CreateVariableArrayAccess("_axGenAntialisingInactive", LOOP_VAR), globalDataAddr);

            // Reuses the call's expression as the right side of an assignment, so the first call's
            // result is kept in ANTIALIASING_INACTIVE and passed to the second call after Paint.
            setAntialiasingInactiveCall1 = LMBuilder.CreateAssignmentStatement(null, LMBuilder.CreateVariableExpression(null, ANTIALIASING_INACTIVE), ((IExpressionStatement)setAntialiasingInactiveCall1).Expr);
            IStatement setAntialiasingInactiveCall2 = LMHelp.CreateFunctionCallStatement("_pCurrentClientData^.GlobalData.DrawingContext.SetAntialiasingInactive", LMBuilder.CreateVariableExpression(null, ANTIALIASING_INACTIVE), DUP(globalDataAddr));

            statements.Add(setAntialiasingInactiveCall1);
            statements.Add(stmt);
            statements.Add(setAntialiasingInactiveCall2);
          }
          else
          { 
            statements.Add(stmt);

            IStatement warningStmt = LMHelp.CreateMessageStatement(PELTELOR.ElreVia.VisualObject.Strings.InactiveAntialiasing_LT3_5_12_0_Warning, Severity.Warning, true);

            statements.Add(warningStmt);
          }
          stmt = LMBuilder.CreateSequenceStatement(null, statements);
        }

      // The measurement wrap is applied after the antialiasing sequence, so it covers those calls
      // as well.
      if (Common.GenerateVisuElementMeasurementCode)
        ReplaceElementCallByMeasuredCall(rectAccess, 10, ref stmt);

      // With user management and compiler 3.5.4 or later, the deactive-look wrapper receives true.
      // Older compilers instead guard the call with IF HasVisibilityAccess(-1, loop variable).
      // Without user management, only compilers 3.5.4 or later add the wrapper, and it receives
      // false.
      if (bGenerateCodeForUserManagementAccess)
        {
        if (CompilerVersions.GE_V35_4)
          stmt = PaintStatementWithDeactiveLook(stmt, rectAccess, true);
        else
          {
          IExpression visible =
          LMHelp.CreateFunctionCallExpression(
            "HasVisibilityAccess",
            LMBuilder.CreateLiteralExpression(null, -1),
            LMHelp.CreateVarExpr(LOOP_VAR));

          ISequenceStatement2 guardingIf = LMHelp.CreateSequenceStatement();

          ISequenceStatement2 stmtSeq = LMHelp.CreateSequenceStatement();
          stmtSeq.AddStatement(stmt);

          guardingIf.AddStatement(LMBuilder.CreateIfStatement(null, visible, stmtSeq));

          stmt = guardingIf;
          }
        }
      else
        {
        if (CompilerVersions.GE_V35_4)
          stmt = PaintStatementWithDeactiveLook(stmt, rectAccess, false);
        }

      // The fully wrapped statement runs once per element inside the generated element loop.
      return CreateElementLoop(stmt);
      }
    }
  }

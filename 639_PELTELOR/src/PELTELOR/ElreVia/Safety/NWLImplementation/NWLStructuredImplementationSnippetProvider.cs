/*
 * Turns a network-based graphical program into statement trees built through an
 * INWLLanguageModelBuilder. It handles networks, operands, boxes, assignment boxes,
 * demultiplexers, terminators, parallel branches and edge triggers, with one override per element
 * kind. Child results arrive as expression parameters, so each override combines values that are
 * already built. It then leaves its own value in _exprLast, which CurrentExpression returns to the
 * enclosing element. Statements go through AddStatement into SwitchStatements while a parallel
 * structure is open, and into ResultBase otherwise. Output assignments parked in _pendingStatement
 * are flushed right after the next added statement. Many steps branch on CompilerVersionGreaterEq,
 * so the generated code follows the rules of the active compiler version.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SafetyEditor;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// Works as a statement-building visitor over one network's element tree. Its mutable fields
    /// (_exprLast, _pendingStatement, _seqEn) carry state from one override call to the next, so
    /// the order in which elements are processed matters.
    /// </summary>
    internal class NWLStructuredImplementationSnippetProvider : AbstractNWLStructuredSnippetProvider
    {
        /// <summary>
        /// Passes the builder, the owning object and the snippet parameters straight to the base
        /// class, which exposes them as Builder, ResultBase and related members.
        /// </summary>
        internal NWLStructuredImplementationSnippetProvider(
            ILanguageModelBuilder5 builder5,
            IObject ownerObject,
            SnippetParams snippetParams) : base(builder5, ownerObject, snippetParams) { }


        #region Position
        /// <summary>
        /// Builds a source position for an element by combining the item's Id with an element
        /// offset, such as 0, TextOpenPosition or EdgePosition. Callers invoke it just before
        /// creating the statements or expressions for that element, and they mostly discard the
        /// returned object.
        /// </summary>
        protected IExprementPosition SetPosition(INWLItem item, long lElementPosition)
        {                    
            IExprementPosition pos;

            // A null item has no Id to combine, so the position falls back to -1.
            if (item != null)
                pos = ((INWLLanguageModelBuilder)Builder).CreateExprementPosition(
                    NWLElementPosition.Combine(item.Id, lElementPosition));
            else
                pos = ((INWLLanguageModelBuilder)Builder).CreateExprementPosition(-1);

            return pos;
        }
        #endregion

        #region AbstractNWLStructuredSnippetProvider commands

        /// <summary>
        /// Emits a network's label first, then the ST translation of its IL code when IL is active.
        /// The label therefore comes before any code of the network body.
        /// </summary>
        protected override void Process(INetwork inw)
        { 
            // Positions at element 0 of the network, so a label or IL statement is attributed to
            // the network itself.
            SetPosition(inw, 0);
            // A null label and an empty label both produce no label statement, but the IL step
            // below still runs.
            if (inw.Label != null && inw.Label != "")
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 110))
                {
                    // Add line prefix (silent internal label)
                    string strLabel = inw.Label.Trim();
                    // Scans the trimmed label text to decide whether it is a bare identifier that
                    // still needs its colon.
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(strLabel, false, false, false,
                        false);
                    IToken tokNext;
                    // The colon is added only when the text is exactly one identifier followed by
                    // end of text. Example: "Start" becomes "Start:". For "Start:" the second
                    // token is the colon rather than end of text, so the text stays as it is. Text
                    // with two identifiers also stays unchanged.
                    if (scanner.GetNext(out tokNext) == TokenType.Identifier && scanner.GetNext(out tokNext) ==
                        TokenType.EndOfText)
                    {
                        // Accept silent or visible internal label only, add missing colon when necessary.
                        strLabel += ":";
                    }
                    // The label's position is the network Id combined with TextOpenPosition, so
                    // diagnostics on the label point at the network text rather than its body.
                    long pos = NWLElementPosition.Combine(inw.Id, TextOpenPosition);
                    strLabel = "{p " + pos + "}" + strLabel;

                    // The parsed sequence is added whole, so whatever the parser makes of an
                    // unusual label text ends up in the output.
                    ISequenceStatement2 sts = ((INWLLanguageModelBuilder)Builder).ParseSTSnippet(strLabel);
                    AddStatement(sts);
                }
                else
                {
                    // The older path strips a single trailing colon, because the label statement
                    // takes the bare name. Example: "Start:" becomes "Start", and "Start" stays
                    // "Start".
                    string lbl = inw.Label.EndsWith(":") ? inw.Label.Substring(0, inw.Label.Length - 1) : inw.Label;
                    // Positions the label statement at the network text, as in the newer path.
                    SetPosition(inw, TextOpenPosition);
                    ILabelStatement lbs = ((INWLLanguageModelBuilder)Builder).CreateLabelStatement(lbl);
                    AddStatement(lbs);
                }
            }

            // Only networks that also implement INetworkWithIL can carry IL code. Other networks
            // stop after the label.
            INetworkWithIL inwil = inw as INetworkWithIL;

            // Converts the IL body to ST text through AdapterILCode, parses that text and appends
            // the resulting sequence as one statement.
            if (inwil != null && inwil.ILActive)
            {
                IAdapterILCode aILCode = new AdapterILCode();
                string strImplementationText = aILCode.GetImplementationSnippetFromIL(inwil, true, true);
                var sStatement = ((INWLLanguageModelBuilder)Builder).ParseSTSnippet(strImplementationText);
                AddStatement(sStatement);
            }            
        }

        /// <summary>
        /// Runs after a network's elements. It appends the collected warnings and errors in
        /// PostProcessNetwork to the result only when at least one statement was gathered, so they
        /// always follow the network's own code.
        /// </summary>
        protected override void PostProcess(INetwork inw)
        {
            // An empty PostProcessNetwork is skipped, so networks without diagnostics add nothing
            // extra.
            if (PostProcessNetwork.Statements.Length != 0)
                ResultBase.AddStatement(PostProcessNetwork);
        }

        /// <summary>
        /// Turns an operand's text into an expression and stores it as the current value. Only a
        /// top-level operand also becomes a standalone expression statement.
        /// </summary>
        protected override void Process(IOperand iop, bool bIsTopLevel)
        {
            // Trims the operand text, so whitespace-only text counts as empty below.
            string opd = iop.OperandExpr.Trim();

            // Positions at element 0 of the operand, so the expression is attributed to it.
            SetPosition(iop, 0);

            // An empty operand leaves _exprLast null, and the enclosing element must cope with a
            // missing input.
            if (!string.IsNullOrEmpty(opd))
            {
                IExpression expr = null;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                    expr = ((INWLLanguageModelBuilder)Builder).CreateExpression(opd);
                else
                    expr = ((INWLLanguageModelBuilder)Builder).CreateExpression(opd, opd);

                // Applies the operand's own negation modifier from compiler version 3.5.2.0.
                // Example: operand "x" with negation becomes NOT x.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && ((IFlags2)iop.Flags).Negation2)
                    expr = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(expr);

                // Stores the possibly negated expression, which the parent reads through
                // CurrentExpression.
                _exprLast = expr;

                // A nested operand only feeds its parent's expression. A top-level one has no
                // parent, so it is emitted as a statement.
                if (bIsTopLevel)
                    AddStatement(((INWLLanguageModelBuilder)Builder).CreateExpressionStatement(expr));
            }
            else
                _exprLast = null;
        }

        /// <summary>
        /// Runs after an operand inside a parallel structure. It replaces the operand's value with
        /// an AND of the branch's actual-state variable and that value, which undoes the implicit
        /// link to the latch block. Example: with _exprLast = x this yields branchVar AND x.
        /// </summary>
        protected override void PostProcess(IBoxTreeOperand ibto)
        {
            // All three conditions must hold: a parallel element is active, the operand may attach
            // to a parallel branch, and the branch is not purely wired.
            if ( ActiveBoxTreeParallel != null &&
                CanMaybeConnectedToParallelBranch &&
                !IsPureWiredBranch 
            ) 
            {
                // Undo implicit And connection with a latch function block
                if (_exprLast != null)
                {
                    // The parallel branch variable name is derived from the action name and the
                    // parallel element's Id. The true argument selects the same actual-state
                    // variable that the parallel and terminator handling use.
                    string strImpBranchAll = ImplVarList.GetImplicitParallelBranchVariableName(
                         ActionName, ActiveBoxTreeParallel.Id, true);

                    IExpression exImpBranchAll =
                        ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpBranchAll);
                    List<IExpression> exprInputs = new List<IExpression>();
                    exprInputs.Add(exImpBranchAll);
                    exprInputs.Add(_exprLast);                                          
                    _exprLast = ((INWLLanguageModelBuilder)Builder).CreateOperatorExpression(Operator.And, exprInputs);
                }
            }
        }

        /// <summary>
        /// Handles an operand that takes part in a legacy branch. At a split point nothing changes.
        /// Otherwise the current value becomes the legacy branch variable for that operand's text.
        /// </summary>
        protected override void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
        {
            if ( !bSplitPoint )
            {
                // The variable is named from the action name and the trimmed operand text, so
                // operands with equal text share one variable.
                string strImpLegacyBranch = ImplVarList.GetImplicitLegacyBranchVariableName(
                    ActionName, iop.OperandExpr.Trim());

                // Overwrites whatever expression the operand produced, so the parent reads the
                // branch variable instead.
                _exprLast =
                    ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpLegacyBranch);
            }
        }

        /// <summary>
        /// Translates one box: either a built-in operator, such as an arithmetic, comparison,
        /// conversion, multiplexer or parallel fork, or a function, function block or method call.
        /// It first derives the EN value and the list of argument expressions, then builds the
        /// operator expression or the call with its input and output bindings. It wraps the result
        /// in IF statements when EN/ENO are present and sets _exprLast to the value the enclosing
        /// element should use. The expressions list is indexed by input pin, with index 0 being EN
        /// when the box has one.
        /// </summary>
        protected override void Process(IBoxTreeBox ibtb, IList<IExpression> expressions,
            IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel)
        {
            // intrees and expressions run in parallel by pin index. When EN is present, entry 0 of
            // each is the EN input.
            IBoxTree[] intrees = ibtb.InputItemList;
            // Output operands include ENO at index 0 when the box has ENO, which is why several
            // loops start at 1 in that case.
            IOperand[] outOperands = ibtb.Outputs.List;

            #region PreInit
            // Decides, together with the operator lookup further down, whether the box is
            // translated as an operator expression or as a call.
            bool bMultiplexerOrEql=    Common.OperatorLikeCall(ibtb);

            bool bCallTypeMultiplexer = ibtb.CallType == Operator.Multiplexer;

            // EN and ENO come either from a box property or from a parameter. Only their presence
            // matters here.
            bool bEn = Common.GetEnByPropertyOrParam(ibtb);
            bool bEnO = Common.GetEnoByPropertyOrParam(ibtb);
            // bEnEno selects the EN-ENO path, which stores EN in an implicit variable and wraps
            // the generated code in IF on that variable.
            bool bEnEno = bEn && bEnO;

            // Marks boxes that can supply their own ST snippet. Such multiplexer boxes are
            // translated by parsing that snippet instead of building a call.
            bool stOrgSnippet = ibtb is IBoxTreeBox8 && ((IBoxTreeBox8)ibtb).ProvidesSTSnippet;

            // Offset that skips the EN pin when arguments are collected. It is 1 with EN and 0
            // without.
            int iSkipEn = (bEn) ? 1 : 0;

            // Index of the box's main output pin. It is null for boxes without one, and several
            // later branches depend on that.
            int? resultIndex = Common.GetBoxMainOutputIndex( ibtb ); 
            #endregion

            #region Expression

            #region EN
            
            // The upper-cased, trimmed box type serves as the operator name when no operator info
            // is found, and as the default method name.
            string sBoxType = ibtb.BoxType.ToUpperInvariant().Trim();            
            // Input pin names are matched by index to the argument expressions to form named
            // parameters in calls.
            string[] boxPinNames = ibtb.InputParams.Names;
            // Output pin names are used both for instance.pin access and for output bindings,
            // indexed like the output operands.
            string[] assignPinNames = ibtb.OutputParams.Names;

            // Holds the EN condition after negation or edge detection are applied. It stays null
            // when the box has no EN.
            IExpression exprBoxActiveTemp = null;

            // Set when an EN box without ENO feeds a top-level assignment. The call then runs
            // inside IF EN THEN, and the following assignment box joins the same IF through
            // _seqEn.
            bool bEnLatchWithIfThen = false;
            // Set when an EN box without ENO is itself a top-level statement. The call runs inside
            // IF EN THEN, and the shared sequence is not kept afterwards.
            bool bEnENOLatchWithIfThen = false;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) &&
                bEn && (!bEnO)
            )
            {                
                // The null check on ibtaTopLevel comes first, so a box that feeds a top-level
                // assignment never takes the standalone latch mode.
                if ( ibtaTopLevel != null )
                    // Top level assignment: Don't call the latch function block directly
                    // like x:= in_1.En^... but use an if then statement.
                    bEnLatchWithIfThen = true;
                else if (bIsTopLevel)
                    // EN function block is used as a top level statement;
                    // use the function block return value and assign it to the output.
                    bEnENOLatchWithIfThen = true;

                // Comparison boxes never use either latch mode. Their EN is ANDed into the
                // comparison further below instead.
                if (Common.IsComparisonOperator(ibtb))
                {
                    // The comparison operators does not provide Q. 
                    bEnLatchWithIfThen
                        = bEnENOLatchWithIfThen
                        = false;
                }
            }

            // Set only on the EN-ENO path. It refers to the implicit variable that stores EN, and
            // it is reused for IF wrapping, for the value passed upward and for the top-level
            // output.
            IExpression exprENActiveVarRef = null;
            // Set only in the latch modes. It refers to the implicit EN variable that guards the
            // IF around the call or assignment.
            IExpression exprEnoActiveVarRef = null;
            #endregion

            #region postprocess input expressions
            // Builds exprBoxActiveTemp from the EN input. Newer compilers take the modifiers from
            // the box's pin flags, older ones from the input subtree's own flags.
            if (bEn)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)) // negate box input 0
                {
                    // InputFlags[0] holds the modifiers drawn on the EN pin.
                    IFlags2 flags = ((IBoxTreeBox6)ibtb).InputFlags[0];

                    // A missing EN expression becomes a variable with an empty name, positioned at
                    // the EN subtree, so the rest of the EN handling always has an expression to
                    // wrap.
                    if (expressions[0] == null)
                    {
                        SetPosition(intrees[0], 0);
                        expressions[0] =
                            ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(string.Empty);
                    }

                    // Negation wins over edge detection. When both modifiers are set, only NOT is
                    // applied.
                    if (flags.Negation2)
                    {
                        exprBoxActiveTemp = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(expressions[0]);
                    }
                    else if (flags.Rtrig || flags.Ftrig)
                    {
                        // Call rtrig or ftrig function block
                        Trigger(ibtb as IBoxTreeBox6, 0, expressions[0]);
                        // Trigger leaves the trigger instance's Q output in _exprLast, and that
                        // output becomes the EN condition.
                        exprBoxActiveTemp = _exprLast;
                    }
                    else
                    {
                        exprBoxActiveTemp = expressions[0];
                    }

                    // Warning: Box / rtrig; ftrig in EN
                    if (intrees[0] is IBoxTreeBox && (intrees[0].Flags.Ftrig || intrees[0].Flags.Rtrig) && WarningsOccured)
                    {
                        // Flags edge detection on an EN input that is itself a box's output. The
                        // warning goes into PostProcessNetwork, so it appears after the network's
                        // code. A format check warning is also reported for pin 0, with a
                        // transfer-right guess, unless the flags are fixed.
                        SetPosition(intrees[0], EdgePosition);
                        string strWarn = Strings.NWLWarnEdgeDetectionInvalid;
                        IStatement warn = ((INWLLanguageModelBuilder)Builder).CreateWarningStatement(strWarn);
                        PostProcessNetwork.AddStatement(warn);
                        if (!Adapter.IsFlagsFixed(intrees[0].Flags))
                            Adapter.ReportFormatCheckWarning(
                                NWLElementPosition.Combine(intrees[0].Id, EdgePosition),
                                strWarn, ibtb.Id, intrees[0].Id, 0, GuessAction.TransferRight, string.Empty);
                    }
                }
                else
                {
                    if (((IFlags2)intrees[0].Flags).Negation2)
                    {
                        exprBoxActiveTemp = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(expressions[0]);
                    }
                    else
                    {
                        exprBoxActiveTemp = expressions[0];
                    }
                }

                // EN-ENO: EN is first assigned to an implicit per-box variable, positioned at the
                // box. The call, the output assignments and the value passed upward all test that
                // one variable, so EN is evaluated once.
                if ( bEnEno ) 
                {   // Implicit EN: Store EN for outputs in case of EN-ENO.
                    // The variable name is derived from the action name and the box Id, so each
                    // box gets its own EN-ENO variable.
                    string strImpEnEno = ImplVarList.GetImpliciteEnEnoVariableName(ActionName, ibtb.Id);

                    SetPosition(ibtb, 0);

                    exprENActiveVarRef = ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpEnEno);

                    IStatement stmBoxActiveEnEno =
                       ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                           exprENActiveVarRef,
                           exprBoxActiveTemp,
                           new Flags(),
                           false);

                    // Added before the call or assignment is built, so the variable is set before
                    // the IF that tests it.
                    AddStatement(stmBoxActiveEnEno);
                }
                else if (bEnLatchWithIfThen || bEnENOLatchWithIfThen)
                {   // Store EN for outputs
                    // The latch modes store EN in a separate implicit EN variable for the same
                    // reason: the IF around the call, and any following assignment box, test the
                    // stored value.
                    string strImpEn = ImplVarList.GetImpliciteEnVariableName(ActionName, ibtb.Id);

                    SetPosition(ibtb, 0);

                    exprEnoActiveVarRef = ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpEn);

                    IStatement stmBoxActiveEn =
                       ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                           exprEnoActiveVarRef,
                           exprBoxActiveTemp,
                           new Flags(),
                           false);

                    AddStatement(stmBoxActiveEn);
                }
            }
            #endregion

            #region Function arguments            
            // exprs holds only the real arguments. Its entry k belongs to input pin k + iSkipEn
            // until EN is inserted at index 0 on the call route.
            List<IExpression> exprs = new List<IExpression>(intrees.Length - iSkipEn);

            //Parameter Arguments
            for (int iIn = iSkipEn; iIn < intrees.Length; ++iIn)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    // Positions at each input subtree, so the NOT or trigger call is attributed to
                    // the input it modifies.
                    SetPosition(intrees[iIn], 0);

                    // Reads the pin flags by the same index as the input, counting EN as pin 0.
                    IFlags2 flags = ((IBoxTreeBox6)ibtb).InputFlags[iIn];

                    if (flags.Negation2)
                    {
                        exprs.Add((IExpression)((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(expressions[iIn]));
                    }
                    else if (flags.Rtrig || flags.Ftrig)
                    {
                        // Emits the trigger call as a statement before the box's own code and uses
                        // the trigger's Q as the argument.
                        Trigger(ibtb as IBoxTreeBox6, iIn, expressions[iIn]);
                        exprs.Add(_exprLast);
                    }
                    else
                    {
                        exprs.Add(expressions[iIn]);
                    }

                    // Warning: Box / rtrig; ftrig in ActionCall
                    if (intrees[iIn] is IBoxTreeBox && (intrees[iIn].Flags.Ftrig || intrees[iIn].Flags.Rtrig) && WarningsOccured)
                    {
                        // The same box-output edge warning as for EN, reported here with the
                        // actual pin index iIn.
                        SetPosition(intrees[iIn], EdgePosition);
                        string strWarn = Strings.NWLWarnEdgeDetectionInvalid;
                        IStatement warn = ((INWLLanguageModelBuilder)Builder).CreateWarningStatement(strWarn);
                        PostProcessNetwork.AddStatement(warn);
                        if (!Adapter.IsFlagsFixed(intrees[iIn].Flags))
                            Adapter.ReportFormatCheckWarning(
                                NWLElementPosition.Combine(intrees[iIn].Id, EdgePosition),
                                strWarn, ibtb.Id, intrees[iIn].Id, iIn, GuessAction.TransferRight, string.Empty);
                    }
                }
                else if (((IFlags2)intrees[iIn].Flags).Negation2)
                {
                    // The older path negates from the input subtree's flags. That subtree is also
                    // the source of the expression.
                    exprs.Add((IExpression)((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(expressions[iIn]));
                }
                else
                {
                    exprs.Add(expressions[iIn]);
                }
            } 
            #endregion

            #region Returns

            // Extract the Important Function data
            OperatorInfo bi = Common.GetOperator(ibtb);
            
            // true if it is a standard NWL operator like not mul add band bor etc.
            if (bMultiplexerOrEql && (bi != null || bCallTypeMultiplexer))
            #region NWL OPERATOR
            {
                //  Call NWL Operator
                string sDTMethod = sBoxType;
                // Operator route, taken for operator-like boxes that have operator info or are
                // multiplexers: the operator name comes from the operator info when present and
                // otherwise from the upper-cased box type.
                if (bi != null)
                    sDTMethod = bi.Name;

                // The operator is looked up from that name, so a conversion name such as an X_TO_Y
                // form maps to Operator.Conversion and is split up further below.
                Operator oDT = Common.GetOperator(sDTMethod);
                // Comparison boxes are the only operator boxes whose EN is folded into the
                // expression.
                bool bIsComparisonOperator = Common.IsComparisonOperator(ibtb);

                // Pair up operator: If one or two input args are missing
                bool bParamProblem = false; // parameter count problem
                string sParamProblem = string.Empty;
                // ENO without EN is reported as a broken element. Code generation still continues
                // afterwards.
                if (!bEn && bEnO)
                {
                    sParamProblem = Strings.HintENMissing;
                    bParamProblem = true;
                }
                // The pin count check leaves EN out. Example: an operator allowing exactly 2
                // inputs, with EN and two inputs, counts 3 - 1 = 2 and passes. Three inputs
                // without EN count 3 and fail.
                if (bi != null)
                {
                    if (((ibtb.InputItemList.Length - iSkipEn) > bi.MaxInputPinCount) ||
                        ((ibtb.InputItemList.Length - iSkipEn) < bi.MinInputPinCount))
                    {
                        sParamProblem = Strings.HintImproperInputsCount;
                        bParamProblem = true;
                    }
                }

                // Both checks write the same hint variable, so when both fail the error shows the
                // input-count hint. The error sits at the box's edge position.
                if (bParamProblem)
                {
                    // improper number of parameters
                    SetPosition(ibtb, EdgePosition);
                    IStatement sWarn = ((INWLLanguageModelBuilder)Builder).CreateErrorStatement(Strings.NWLWarnBrokenElementDetected,sParamProblem);
                    AddStatement(sWarn);
                }

                if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0) &&
                     Common.IsShortCircuitingOperator(ibtb)
                )
                {
                    // Branchless short circuiting is not supported
                    SetPosition(ibtb, EdgePosition);
                    IStatement sWarn = ((INWLLanguageModelBuilder)Builder).CreateErrorStatement(
                                                Strings.NWLShortCircuitingOperatorNotSupported);
                    AddStatement(sWarn);
                }

                // Process null valued args
                for (int i = 0; i < exprs.Count; ++i)
                {
                    // Replaces missing arguments with a variable named "???", so every operator
                    // expression receives its full argument list. The multiplexer-output handling
                    // further down recognises such placeholders by the "?" in their text.
                    if (exprs[i] == null)
                    {
                        string strHelpText = "???";
                        exprs[i] =
                            ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strHelpText);
                    }
                }

                IExpression exprNWLOp = null;
                IStatement exprOut = null;
                IExpression exprImplicitResult = null;
                {
                    SetPosition(ibtb, 0);
                    // Conversions take only the first argument. The scanner reads the first token
                    // of the operator name and splits it into the source and target type
                    // operators.
                    if (oDT == Operator.Conversion)
                    {
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(sDTMethod, false, false, false, false);
                        IToken tokConversion;
                        Operator inOperator;
                        Operator outOperator;
                        scanner.GetNext(out tokConversion);
                        scanner.GetConversion(tokConversion, out inOperator, out outOperator);

                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 10))
                        {
                            String sInputConversionOperator = scanner.GetOperatorText(inOperator);
                            String sOutputConversionOperator = scanner.GetOperatorText(outOperator);
                            exprNWLOp = ((INWLLanguageModelBuilder)Builder).CreateConversionExpression(
                                sInputConversionOperator, 
                                sOutputConversionOperator, 
                                exprs[0]);
                        }
                        else
                        {
                            exprNWLOp = ((INWLLanguageModelBuilder)Builder).CreateConversionExpression(
                                inOperator.ToString(),
                                outOperator.ToString(),
                                exprs[0]);                        
                        }
                    }
                    else if(oDT == Operator.Eql || oDT == Operator.ParallelFork)
                    {
                        // Handled together with the output assignment
                    }
                    else
                    {
                        // Every other operator becomes one operator expression over all arguments,
                        // which is why null arguments were replaced above.
                        exprNWLOp = ((INWLLanguageModelBuilder)Builder).CreateOperatorExpression(oDT, exprs);
                    }
                }
                

                // EN without ENO on an operator box: a comparison keeps EN as a condition, so GT
                // with EN e and inputs a, b becomes e AND GT(a, b). Other operators report an
                // error unless a latch mode already guards them with IF.
                if (exprBoxActiveTemp != null && !bEnO)
                {
                    if (bIsComparisonOperator)
                    {
                        List<IExpression> exprInputsBooleanWithEN = new List<IExpression>(2);
                        exprInputsBooleanWithEN.Add(exprBoxActiveTemp);
                        exprInputsBooleanWithEN.Add(exprNWLOp);
                        exprNWLOp = ((INWLLanguageModelBuilder)Builder).CreateOperatorExpression(
                            Operator.And, exprInputsBooleanWithEN);
                    }
                    else
                    {
                        // EN can only be combined with the comparison operators like GT GE EQ NE LE LT 
                        if (!bEnLatchWithIfThen && !bEnENOLatchWithIfThen)
                        {
                            SetPosition(ibtb, EdgePosition);
                            IStatement sWarn = ((INWLLanguageModelBuilder)Builder).CreateErrorStatement(
                                Strings.NWLErrEnOnlyForComparison);
                            AddStatement(sWarn);
                        }
                    }                    
                }

                IOperand ioResult = null;
                // The result operand is the first output after ENO. Example: with ENO and two
                // outputs it is List[1]. Without ENO and without outputs it stays null.
                if (ibtb.Outputs.List.Length > (bEnO ? 1 : 0))
                    ioResult = ibtb.Outputs.List[(bEnO ? 1: 0)];
                
                if (ioResult != null)
                {
                    string strImpVar;

                    if (IsWrongIdentifier(ioResult.OperandExpr))
                    {                        
                        // Assign to box output implicit variable
                        strImpVar = ImplVarList.GetImplicitVariableName(ActionName,ioResult.Id, 0);
                        
                        // report "Missing assignment statement"
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                        {
                            NWLLanguageModelBuilder builder = null;
                            INWLItem originalItem = null;

                            // Temporarily points the concrete builder's CurrentItem at the result
                            // operand, so the error is attributed to it, and restores the previous
                            // item afterwards. Other builder types skip the redirection.
                            if (Builder is NWLLanguageModelBuilder)
                            {
                                builder = Builder as NWLLanguageModelBuilder;
                                originalItem = builder.CurrentItem;                                                                                                    
                                builder.CurrentItem = ioResult;
                            }
                            
                            IStatement warnSt = ((INWLLanguageModelBuilder)Builder).CreateErrorStatement(
                               Strings.NWLErrNoAssignmentExpression);
                            AddStatement(warnSt);

                            if(builder != null)
                                builder.CurrentItem = originalItem;
                        }                        
                    }
                    else
                    {   // Assign to explicit variable
                        // Uses the operand text unchanged as the target expression.
                        strImpVar = ioResult.OperandExpr;
                    }
                   
                    // Positions the assignment at the output operand.
                    SetPosition(ioResult, 0);
                    IExpression exprRetVar =
                            ((INWLLanguageModelBuilder)Builder).CreateExpression(strImpVar);
                    IFlags2 oFlags = (IFlags2)ioResult.Flags;
                    // An output negation wraps the operator expression, so the result is assigned
                    // as NOT op.
                    if (oFlags.Negation2)
                        exprNWLOp = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(exprNWLOp);
                    
                    if ( oDT == Operator.Eql) 
                    {   // non assignable comparison operator
                        // Value assignment at box output causes compiler error C0096
                        if (oFlags.Negation2)
                            exprs[0] = (IExpression)((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(exprs[0]);

                        // Workaround: Assign to first input of multiplex box ...
                        if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 10) )
                        {
                            // Only for a simple variable on the left side.
                            if (! IsWrongIdentifier(exprs[0].ToString()) &&
                                ! exprs[0].ToString().Contains("?"))
                            {
                                exprOut = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                                    exprRetVar, exprs[0], oFlags, false);
                            }
                        }
                        else if( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 60) && 
                            !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0)  ) 
                        {
                            exprOut = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                                exprRetVar, exprs[0], oFlags, false);                                                        
                        }
                        else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                        {
                            if (! IsWrongIdentifier(exprs[0].ToString()) &&
                                ! exprs[0].ToString().Contains("?"))
                            {
                                exprOut = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                                    exprRetVar, exprs[0], new Flags(), false);
                            }
                        }
                        else
                        {
                            exprOut = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                                exprRetVar, exprs[0], new Flags(), false);
                        }
                    }
                    else
                    {   // usual assignable operators 
                        // The usual case assigns the operator expression to the output with the
                        // output's flags, such as set or reset modifiers.
                        exprOut = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                            exprRetVar, exprNWLOp, oFlags, false);
                    }
                }
                else
                {
                    // No result operand: a parallel fork becomes a SUPER^ call statement. Any
                    // other operator is assigned to an implicit per-box variable, which then
                    // carries the value.
                    SetPosition(ibtb, 0);
                    if (oDT == Operator.ParallelFork)
                    {
                        ICallExpression exprSUPERCall = ((INWLLanguageModelBuilder)Builder).CreateCallExpression(null, false, "SUPER^", null, null);
                        exprOut = ((INWLLanguageModelBuilder)Builder).CreateCallStatement(exprSUPERCall);
                    }
                    else
                    {
                        // Assign to box output implicit variable
                        string strImpVar = ImplVarList.GetImplicitVariableName(ActionName, ibtb.Id, 0);

                        IExpression exprRetVar =
                            ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpVar);

                        // With no output, a multiplexer box's value is its input 0.
                        if (oDT == Operator.Eql)
                        {
                            // Workaround for comparison ops
                            exprNWLOp = exprs[0];
                        }

                        // A box-level negation applies to the whole value before it is stored in
                        // the implicit variable.
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && ((IFlags2)ibtb.Flags).Negation2)
                        {
                            exprNWLOp = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(exprNWLOp);
                        }

                        exprOut = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                            exprRetVar, exprNWLOp, new Flags(), false);

                        // In the top-level-assignment latch mode, the implicit variable becomes
                        // the value handed to the following assignment box.
                        if (bEnLatchWithIfThen)
                        {
                            exprImplicitResult = exprRetVar;
                        }                        
                    }
                }

                // Decides where the assignment goes. EN-ENO puts it inside IF on the EN-ENO
                // variable. The latch modes put it inside IF on the EN variable. Otherwise only a
                // top-level box emits it, while a nested box passes its value upward instead.
                if (exprOut != null)
                {
                    // Setting _bIgnoreEnEno skips the EN-ENO IF, so at top level the assignment is
                    // added unguarded.
                    if (bEnEno && !_bIgnoreEnEno)
                    {
                        if (exprENActiveVarRef != null)
                        {
                            // Wrap assignment with enable contact providing if then statement (IL Editor style)
                            IStatement sIfEN = ((INWLLanguageModelBuilder)Builder).CreateIfStatement(exprENActiveVarRef, exprOut);
                            AddStatement(sIfEN);
                        }
                    }
                    else if (bEnLatchWithIfThen || bEnENOLatchWithIfThen)
                    {
                        if (exprEnoActiveVarRef != null)
                        {
                            // Wrap assignment with enable contact providing if then statement (IL Editor style)                        
                            _seqEn = ((INWLLanguageModelBuilder)Builder).CreateSequenceStatement();
                            // _seqEn is the IF body. Keeping it lets the next
                            // Process(IBoxTreeAssign) append its output assignments inside the
                            // same IF.
                            _seqEn.AddStatement(exprOut);
                            IStatement sIfENENO = ((INWLLanguageModelBuilder)Builder).CreateIfStatement(exprEnoActiveVarRef, _seqEn);
                            AddStatement(sIfENENO);                            
                        }
                        // The sequence is kept only for the top-level-assignment latch. The
                        // standalone latch has no following assignment to join.
                        if (!bEnLatchWithIfThen)
                            _seqEn = null;
                    }
                    else if (bIsTopLevel)
                    {
                        AddStatement(exprOut);
                    }
                }
                               
                // The negation of an EN-ENO comparison box applies to the value passed on, after
                // the IF above has already tested the unnegated EN.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && ((IFlags2)ibtb.Flags).Negation2)
                {
                    // in case of a negated comparison box: Negate EN-ENO expr!
                    if (exprENActiveVarRef != null)
                    {
                        exprENActiveVarRef =
                            ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(exprENActiveVarRef);
                    }
                }

                // A nested box hands its value upward, with this priority: the EN-ENO variable,
                // nothing for the standalone latch, the implicit result for the assignment latch,
                // and otherwise the operator expression.
                if (!bIsTopLevel)
                {
                    if (exprENActiveVarRef != null)
                        _exprLast = exprENActiveVarRef;
                    else if (bEnENOLatchWithIfThen)
                        _exprLast = null;
                    else if (bEnLatchWithIfThen)
                        _exprLast = exprImplicitResult;
                    else
                        _exprLast = exprNWLOp;
                }
            }
            #endregion
            else // NWL Operator
            #region FUNCTIONBLOCK
            {
                // method name
                // Use both variables to align with the definitions in function AssignCallStaments in Adapters.cs.
                string sMethodName = sBoxType;
                // Call route: sMethodName is the name used in the call, and sMethodFB is the
                // instance used to read output pins as sMethodFB.pin.
                string sMethodFB = sBoxType;

                // When set, no type assertion is emitted for the instance at the end of this
                // route.
                bool bConsiderInstance = false;
                // An instance operand with non-empty text switches the call target from the box
                // type to that instance.
                bool bHasInstance =
                    !string.IsNullOrEmpty(ibtb.Instance.OperandExpr);

                // bIsFunction, as FuncOrMethod reports it, selects the handling of return values
                // through the call expression instead of through instance outputs.
                bool bIsFunction = FuncOrMethod((IBoxTreeBox)ibtb);

                // Add the call statement only if top level op
                bool bAddCall = bIsTopLevel;

                // For method calls only: a box type with a dot is cut back to the part before the
                // last dot, for example "FB.M" becomes "FB". A dot-less SuperMethod with an
                // instance suppresses the type assertion instead.
                if (ibtb.CallType == Operator.Method || ibtb.CallType == Operator.SuperMethod)
                {   // two operand method cal: Instance->MethodName(input_1..n)
                    int iMethodMarker = sBoxType.LastIndexOf('.');

                    if (iMethodMarker > 0)
                    {
                        sBoxType = sBoxType.Substring(0, iMethodMarker);
                    }
                    else
                    {
                        if( ibtb.Instance != null && ibtb.CallType == Operator.SuperMethod )
                        {
                            // Workaround for one part method, not for two parted calls!
                            bConsiderInstance = true;
                        }                        
                    }
                }

                // With an instance, methods are called as instance.method, where the method is the
                // last identifier in the box type. Example: instance "fb1" and box type "MyFB.Run"
                // scan as MyFB, dot, Run, which gives "fb1.Run".
                if ( bHasInstance )
                {
                    sMethodName = ibtb.Instance.OperandExpr;
                    sMethodFB = ibtb.Instance.OperandExpr;
                    // Process method name - "instance.method" calls
                    if (ibtb.CallType == Operator.SuperMethod || ibtb.CallType == Operator.Method)
                    {
                        IScanner scanner =
                            APEnvironment.LanguageModelMgr.CreateScanner(ibtb.BoxType, false, false, false, false);

                        string strSTSnippetCorrection = null;

                        IToken token;
                        // Keeps only the last identifier token and ignores dots and other tokens.
                        while (scanner.GetNext(out token) != TokenType.EndOfText)
                        {
                            if (token.Type == TokenType.Identifier)
                                strSTSnippetCorrection = scanner.GetIdentifier(token);
                        }

                        // The empty-instance case takes the bare method name. A non-empty instance
                        // gets ".method" appended only when the box type contained an identifier.
                        if (sMethodName == string.Empty)
                            sMethodName = strSTSnippetCorrection;
                        else
                        {
                            if (strSTSnippetCorrection != null)
                                sMethodName = sMethodName + "." + strSTSnippetCorrection;
                        }
                    }

                    if (bIsFunction && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
                    {
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) &&
                            ibtb.CallType == Operator.SuperMethod)
                            bAddCall = true;
                    }
                    else
                        bAddCall = true;
                }
                else
                {
                    // Without an instance, the call target is the box type exactly as written, not
                    // the upper-cased form.
                    sMethodName = ibtb.BoxType;
                    sMethodFB = ibtb.BoxType;

                    // 3.5.1.41 Encapsulated calls implemented as a method have always one output in fact. (The method has only one output but it is encapsulated so this is the right behaviour.)
                    if (ibtb.CallType == Operator.ClockedCall)
                    {
                        // Clocked calls are always emitted as statements, even when nested.
                        bAddCall = true;
                    }
                    else if (ibtb.CallType == Operator.Method)
                    {                        
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 41))
                        {
                            bAddCall = true;
                        }
                    }
                }

                // EN without ENO on a call box cannot be folded into an expression. Unless a latch
                // mode wraps the call in IF, an error is reported.
                if (exprBoxActiveTemp != null && !bEnO)
                {
                    // EN can only be combined with the comparison operators like GT GE EQ NE LE LT 
                    if (!bEnLatchWithIfThen && !bEnENOLatchWithIfThen)
                    {
                        SetPosition(ibtb, EdgePosition);
                        IStatement sWarn = ((INWLLanguageModelBuilder)Builder).CreateErrorStatement(Strings.NWLErrEnOnlyForComparison);
                        AddStatement(sWarn);
                    }
                }

                // Pair up call return ouput
                int? mainReturnPinIndex = MainReturnPinIndex(ibtb);
                // exprOut is the value handed to the enclosing element. The steps below refine it
                // depending on function, instance and EN handling.
                IExpression exprOut = null;
                
                // resultIndex is not null if the box is a functionblock or function call.
                if ( resultIndex.HasValue && (assignPinNames.Length > resultIndex.Value) )
                {
                    // With a main output pin, the default value is either the EN-ENO variable or
                    // instance.pin. Example: sMethodFB "fb1" and pin "Q" give fb1.Q. The position
                    // goes to the instance operand when there is one.
                    if (bHasInstance)
                    {
                        SetPosition(ibtb.Instance, 0);
                    }
                    else
                    {
                        SetPosition(ibtb, 0);
                    }

                    if (exprENActiveVarRef != null)
                    {
                        // Value from the EN-ENO variable
                        exprOut = exprENActiveVarRef;
                    }
                    else
                    {
                        // No dereferencing is involved here.
                        exprOut = ((INWLLanguageModelBuilder)Builder).CreateCompoAccessExpression(sMethodFB, assignPinNames[resultIndex.Value]);
                    }
                }

                // In stop-on-instance mode a plain instance box only yields instance.pin and emits
                // no call. EN-ENO boxes are excluded because their wired output structure takes
                // priority.
                if (_bStopOnInstance
                   && ibtb.Instance.OperandExpr != null
                   && !bEnEno // wired output statement structure has priority
                   && ibtb.CallType == Operator.Instance
                   && exprOut != null
                   )
                {
                    _exprLast = exprOut;

                    return;
                }

                // aOutAssignments collects the input pin bindings, pin := argument, passed as the
                // call's first assignment list. aInAssignments collects output bindings passed as
                // the second list.
                List<IAssignmentExpression> aInAssignments = new List<IAssignmentExpression>();
                List<IAssignmentExpression> aOutAssignments = new List<IAssignmentExpression>();
                
                SetPosition(ibtb, 0);

                //Named Parameters
                
                if (exprBoxActiveTemp != null)
                    exprs.Insert(0, exprBoxActiveTemp);
                
                // EN was inserted at index 0 just before this loop, so exprs[i] now matches pin i.
                // The loop starts after EN. Example: EN, a and b give exprs [en, a, b] and bind
                // pin 1 := a and pin 2 := b.
                for (int i = iSkipEn; i < intrees.Length; ++i)
                {
                    // Missing arguments and arguments beyond the known pin names are left out of
                    // the call.
                    if (exprs[i] != null && i < boxPinNames.Length)
                    {
                        IExpression exprRetVar = ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(boxPinNames[i]);

                        IAssignmentExpression exprAssign = ((INWLLanguageModelBuilder)Builder).CreateAssignmentExpression(exprRetVar, exprs[i], false);
                        aOutAssignments.Add(exprAssign);
                    }                    
                }

                // Return argument
                for (int iFBOut = bEnO ? 1 : 0; iFBOut < outOperands.Length; ++iFBOut)
                {
                    // Handles each output pin, skipping ENO. It either binds the pin in the call,
                    // or emits an assignment after the call when the value needs its own
                    // statement.
                    string strImpVar = string.Empty;
                    bool bHasReturnValue = false;

                    IFlags2 flags = new Flags();

                    if (bHasInstance && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 30))
                    {
                        bHasReturnValue = true;
                    }

                    if (outOperands[iFBOut] != null)
                    {
                        SetPosition(outOperands[iFBOut], 0);

                        // The output operand's trimmed text becomes the target variable, and its
                        // flags decide negation and set or reset.
                        strImpVar = outOperands[iFBOut].OperandExpr.Trim();
                        flags = (IFlags2)outOperands[iFBOut].Flags;

                        if (IsLegacyBranch(outOperands[iFBOut]) &&
                            APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 00))
                        {
                            strImpVar = ImplVarList.GetImplicitLegacyBranchVariableName(ActionName, strImpVar);
                        }

                        // Negated, set and reset outputs cannot use a plain output binding, so
                        // they take the separate-assignment path.
                        if (flags.Negation2 || flags.Set2 || flags.Reset)
                        {
                            bHasReturnValue = true;
                        }
                    }

                    // Is this the function result output?
                    if (bIsFunction)
                    {
                        if (!(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) &&
                              ibtb.CallType == Operator.SuperMethod) &&
                            mainReturnPinIndex.HasValue && mainReturnPinIndex.Value == iFBOut)
                        {
                            continue;
                        }

                        // A function's result pin is redirected into an implicit per-box variable,
                        // and exprOut refers to it.
                        if (resultIndex.HasValue && resultIndex.Value == iFBOut)
                        {
                            strImpVar = ImplVarList.GetImplicitVariableName(ActionName, ibtb.Id, resultIndex.Value);
                            exprOut = ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpVar);
                        }
                    }

                    // Outputs with no target text are skipped before compiler version 3.5.7.0.
                    // From that version on every output reaches the pin-count check below.
                    bool bAssign = !string.IsNullOrEmpty(strImpVar);
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                        bAssign = true;

                    // Outputs beyond the known output pin names are ignored.
                    if (bAssign && iFBOut < assignPinNames.Length)
                    {
                        IExpression exprRetVar =
                           ((INWLLanguageModelBuilder)Builder).CreateExpression(strImpVar, strImpVar);
                        IExpression exprPin;

                        // Separate-assignment path: a function binds the pin to an implicit
                        // per-pin variable and assigns the target from it. A function block reads
                        // instance.pin after the call. The statement is parked in
                        // _pendingStatement, which AddStatement flushes right after the next
                        // statement it adds.
                        if (bHasReturnValue)
                        {
                            if (bIsFunction)
                            {
                                string strImpPinVar = ImplVarList.GetImplicitVariableName(ActionName, ibtb.Id, iFBOut);
                                exprPin = ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpPinVar);
                                IExpression exprPinName = ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(assignPinNames[iFBOut]);
                                aInAssignments.Add(((INWLLanguageModelBuilder)Builder).CreateAssignmentExpression(exprPinName, exprPin, false));

                                // Re-creates the target with the one-argument form and falls back
                                // to a plain variable when that returns null.
                                exprRetVar = ((INWLLanguageModelBuilder)Builder).CreateExpression(strImpVar);
                                if (exprRetVar == null)
                                    exprRetVar = ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpVar);
                            }
                            else
                            {
                                exprPin = ((INWLLanguageModelBuilder)Builder).CreateCompoAccessExpression(sMethodFB, assignPinNames[iFBOut]);
                            }

                            // A negated output becomes target := NOT pin, and the set or reset
                            // flags travel with the assignment statement.
                            if (flags.Negation2)
                                exprPin = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(exprPin);

                            // Output assignments are added after the call
                            if (!string.IsNullOrEmpty(strImpVar) ||
                                !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                            {
                                IStatement stOutput = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                                    exprRetVar, exprPin, flags, false);
                                if (_pendingStatement == null)
                                    _pendingStatement = ((INWLLanguageModelBuilder)Builder).CreateSequenceStatement();
                                _pendingStatement.AddStatement(stOutput);
                            }
                        }
                        else
                        {
                            // Plain path: the output is bound inside the call as pin => target.
                            if (!string.IsNullOrEmpty(strImpVar) ||
                                !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                            {
                                exprPin = ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(assignPinNames[iFBOut]);
                                IAssignmentExpression exprAssign = ((INWLLanguageModelBuilder)Builder).CreateAssignmentExpression(exprPin, exprRetVar, false);
                                aInAssignments.Add(exprAssign);
                            }
                        }
                    }
                }

                // Positions the call at the instance operand when there is one, otherwise at the
                // box.
                if (bHasInstance)
                {
                    SetPosition(ibtb.Instance, 0);
                }
                else
                {
                    SetPosition(ibtb, 0);
                }

                ICallExpression2 exprCall = null;
                IStatement stCall = null;

                if (
                     bCallTypeMultiplexer &&
                     (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)) &&
                     (stOrgSnippet) && (((IBoxTreeBox8)ibtb).STSnippet != null))
                {
                    var adBoxST = new AdapterBoxST();
                    string sST = adBoxST.GetSnippet(ibtb);

                    ISequenceStatement2 stSoup = ((INWLLanguageModelBuilder)Builder).ParseSTSnippet(sST);
                    stCall = stSoup;                    
                    bAddCall = true;
                    exprOut = exprENActiveVarRef;
                }
                else if (bCallTypeMultiplexer && stOrgSnippet &&
                    !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                {
                    stCall = ((INWLLanguageModelBuilder)Builder).CreateSequenceStatement();
                    exprOut = exprENActiveVarRef;
                }
                else
                {
                    if (AdVanguardBox.ContainsExtensibleInputs(ibtb) &&
                        APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) &&
                        AdVanguardNWLLanguageModelBuilder.IsNWLLanguageModelBuilder3(Builder)
                    )
                    {
                        exprCall = AdVanguardNWLLanguageModelBuilder.CreateNonFormalCallExpression(
                            Builder, null, false, sMethodName, exprs, aInAssignments);
                    }
                    else
                    {
                        // Otherwise it is a formal call with named input bindings and the output
                        // bindings collected above.
                        exprCall =
                            ((INWLLanguageModelBuilder)Builder).CreateCallExpression(null, false, sMethodName, aOutAssignments, aInAssignments);
                    }

                    // stCall starts as a plain call statement and may be replaced below by an
                    // assignment, a sequence or an IF.
                    stCall = ((INWLLanguageModelBuilder)Builder).CreateCallStatement(exprCall);
                }

                // For functions, decides whether the call's value is used as an expression,
                // assigned to the main return operand or stored in an implicit variable. The
                // outcome sets exprOut and may replace stCall.
                if (bIsFunction)
                {
                    // Return value
                    if (mainReturnPinIndex.HasValue)
                    {
                        if (resultIndex.HasValue)
                        {
                            if (mainReturnPinIndex.Value == resultIndex.Value)
                            {
                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) &&
                                    ibtb.CallType == Operator.SuperMethod)
                                {
                                    bAddCall = true;
                                    // Use call statement but assign the result to an implicit output variable
                                    string sImplicitInstanceVar = ImplVarList.GetImplicitVariableName(ActionName, ibtb.Id, resultIndex.Value);
                                    exprOut =
                                        ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(sImplicitInstanceVar);
                                }
                                else
                                    // Return call expression itself
                                    exprOut = exprCall;
                            }
                            else if (!(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) &&
                                ibtb.CallType == Operator.SuperMethod))
                            {
                                // When the main return pin differs from the result pin, the call's
                                // value is assigned to the operand on the main return pin.
                                Debug.Assert(mainReturnPinIndex.Value < outOperands.Length);
                                IOperand opndFBRetVal = outOperands[mainReturnPinIndex.Value];

                                // FB function block result
                                Debug.Assert(opndFBRetVal != null);

                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 40) &&
                                    string.IsNullOrEmpty(opndFBRetVal.OperandExpr))
                                {
                                    // Do not create any assignment nor if then statement.
                                    bAddCall = true;
                                }
                                else
                                {
                                    // Positions the assignment at the return operand.
                                    SetPosition(opndFBRetVal, 0);
                                    IExpression exprRetVar =
                                        ((INWLLanguageModelBuilder)Builder).CreateExpression(opndFBRetVal.OperandExpr);
                                    
                                    IExpression exprSrc = exprCall;
                                    if (((IFlags2)opndFBRetVal.Flags).Negation2)
                                    {
                                        exprSrc =
                                            ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(exprSrc);
                                    }

                                    // When the operand text does not parse to an expression, an
                                    // implicit per-box variable is assigned instead and an error
                                    // statement is added.
                                    if (exprRetVar == null)
                                    {
                                        string strHelpText =
                                            ImplVarList.GetImplicitVariableName(ActionName, ibtb.Id, resultIndex.Value);

                                        exprRetVar =
                                            ((INWLLanguageModelBuilder) Builder).CreateVariableExpression(strHelpText);

                                        IStatement sWarn =
                                            ((INWLLanguageModelBuilder) Builder).CreateErrorStatement(
                                                Strings.NWLErrNoAssignmentExpression);
                                        AddStatement(sWarn);
                                    }

                                    // The assignment replaces the call statement, since its right
                                    // side contains the call.
                                    stCall =
                                        ((INWLLanguageModelBuilder) Builder).CreateAssignmentStatement(exprRetVar, exprSrc,
                                            (IFlags2)opndFBRetVal.Flags, false);
                                    bAddCall = true;

                                    // Without EN-ENO, the value passed upward is the implicit
                                    // result variable.
                                    if (exprENActiveVarRef == null)
                                    {
                                        string strImpVar = ImplVarList.GetImplicitVariableName(ActionName, ibtb.Id, resultIndex.Value);
                                        exprOut =
                                            ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpVar);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A function with a main return pin but no result pin uses the call
                            // expression as its value from compiler version 3.5.5.0. Older
                            // versions keep the instance.pin default.
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                            {
                                exprOut = exprCall;
                            }
                        }
                    }
                    else
                    {                        
                        // No main return pin. A nested box whose internal output is missing
                        // becomes an inline call expression. A box with a result pin is called as
                        // a statement and read back through an implicit variable, which is the
                        // EN-ENO variable from compiler version 3.5.3.0. An output-less EN-ENO box
                        // yields the EN-ENO variable, and an output-less nested box yields the
                        // call expression.
                        if (InternalOutputMissing(ibtb) && !bIsTopLevel)
                        {
                            // Output missing, not top level: use the call as expression
                            bAddCall = false;
                            exprOut = exprCall;
                        }
                        else if( resultIndex.HasValue ) // Box output not connected
                        {                            
                            // Assign Call Return Value to Box output variable                            
                            bAddCall = true;
                            string strImpVar;
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0) && bEnEno)
                                strImpVar = ImplVarList.GetImpliciteEnEnoVariableName(ActionName, ibtb.Id);
                            else
                                strImpVar = ImplVarList.GetImplicitVariableName(ActionName, ibtb.Id, resultIndex.Value);
                            exprOut =
                                ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpVar);
                        }
                        else if (
                            !resultIndex.HasValue && !mainReturnPinIndex.HasValue &&
                            (ibtb.Outputs.List.Length == 0) && bEnEno &&
                            APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0)
                            )
                        {
                            exprOut = exprENActiveVarRef;
                            bAddCall = true;
                        }
                        else if ((ibtb.Outputs.List.Length == 0) && (!bIsTopLevel))
                        {
                            // no return, not top level: try it as call expression
                            exprOut = exprCall;
                        }
                    }

                    // In a latch mode the value is stored in an implicit variable, which then
                    // replaces exprOut. Index 0 is used when there is no result pin, from compiler
                    // version 3.5.5.50.
                    if (exprEnoActiveVarRef != null)
                    {
                        bAddCall = true;
                        string strImpVar = ImplVarList.GetImplicitVariableName(ActionName, ibtb.Id,
                            (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 50) && !resultIndex.HasValue) ? 0 : resultIndex.Value);
                        IExpression exprRetVar =
                                ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpVar);
                        stCall = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                            exprRetVar, exprOut, new Flags(), false);
                        exprOut = exprRetVar;
                    }
                }

                if ((bHasInstance && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 30)) ||
                    (exprENActiveVarRef != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)))
                {
                    // Append the pending output assignments to the call
                    if (_pendingStatement != null)
                    {
                        // An existing sequence, such as the parsed snippet, takes the assignments
                        // directly. A single statement is wrapped together with them in a new
                        // sequence.
                        ISequenceStatement seq = stCall as ISequenceStatement;
                        if (seq != null)
                        {
                            seq.AddStatement(_pendingStatement);
                        }
                        else
                        {
                            seq = ((INWLLanguageModelBuilder)Builder).CreateSequenceStatement();
                            seq.AddStatement(stCall);
                            seq.AddStatement(_pendingStatement);
                            stCall = seq;
                        }
                        // Clears the parked statements so that AddStatement does not emit them a
                        // second time.
                        _pendingStatement = null;
                    }
                }

                // EN-ENO guards the whole call, including the attached output assignments, with IF
                // on the EN-ENO variable.
                if (exprENActiveVarRef != null)
                {
                    // Wrap call with enable contact providing if then statement (IL Editor style)
                    stCall = ((INWLLanguageModelBuilder)Builder).CreateIfStatement(exprENActiveVarRef, stCall);
                }
                else if (exprEnoActiveVarRef != null)
                {
                    // Wrap call with enable contact providing if then statement (IL Editor style)                        
                    _seqEn = ((INWLLanguageModelBuilder)Builder).CreateSequenceStatement();
                    // The latch modes use a sequence as the IF body, which is kept in _seqEn only
                    // for the top-level-assignment latch, so the next assignment box can append to
                    // it.
                    _seqEn.AddStatement(stCall);
                    stCall = ((INWLLanguageModelBuilder)Builder).CreateIfStatement(exprEnoActiveVarRef, _seqEn);
                    if (!bEnLatchWithIfThen)
                        _seqEn = null;
                }

                // Only calls flagged above are emitted. Otherwise the call lives on only inside
                // exprOut.
                if (bAddCall)
                {
                    AddStatement(stCall);
                }

                // Plain instance boxes are asserted as having no side effects, while method and
                // other calls are asserted as possibly having side effects.
                bool bHasCanSideEffects = true;                    
                if ( ibtb.CallType == Operator.Instance )
                    bHasCanSideEffects = false;
                else if ( ibtb.CallType == Operator.Method || 
                    ibtb.CallType == Operator.SuperMethod ) 
                    bHasCanSideEffects = true;

                // With an instance, and unless the one-part SuperMethod case applies, a type
                // assertion statement checks the instance against the box type.
                if (!bConsiderInstance && bHasInstance)
                {
                    AddStatement(
                        ((INWLLanguageModelBuilder)Builder).CreateTypeAssertionStatement(ibtb.Instance.OperandExpr, ibtb.BoxType, bHasCanSideEffects));
                }

                // Apply negated method box flag 
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && ((IFlags2)ibtb.Flags).Negation2)
                {
                    // A box-level negation applies to the value passed upward. At top level the
                    // EN-ENO variable is negated too, so the implicit output assigned below
                    // carries the negation.
                    exprOut = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(exprOut);
                    if (bIsTopLevel)
                    {   // in case of a negated box: Negate top level expr! 
                        exprENActiveVarRef = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(exprENActiveVarRef);
                    }
                }
                // The call route always overwrites _exprLast, except for the early return in
                // stop-on-instance mode.
                _exprLast = exprOut;
            }
            #endregion

            // A top-level EN-ENO box assigns its EN-ENO value, negated if the box is, to the box's
            // implicit output variable with index 0.
            if (bIsTopLevel)
            {
                if (exprENActiveVarRef != null)
                {
                    // Implicit assignment Box: EN More negation support
                    string strImpVar2 = ImplVarList.GetImplicitVariableName(ActionName, ibtb.Id, 0);
                    SetPosition(ibtb, 0);
                    IExpression exprRetVar2 =
                            ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpVar2);
                    IStatement sEn = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                        exprRetVar2, exprENActiveVarRef, new Flags(), false);
                    AddStatement(sEn);
                }
            }   
            #endregion
            #endregion
        }

        /// <summary>
        /// Translates an assignment box. It applies the box's negation or edge modifiers, with
        /// warnings, to the incoming value, optionally stores the value once in an implicit
        /// variable, then emits one return, jump or assignment per output operand.
        /// </summary>
        protected override void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
        {
            IOperand[] outoperands = ibta.Outputs.List;            

            // The implicit variable is needed when there are several outputs or when the box is
            // nested, so the value is computed once and reused. Example: three outputs all read
            // the implicit variable.
            bool bMultiResult = (outoperands.Length > 1) || (!bIsTopLevel);
            IExpression exprValue = null;            
            string sImp = string.Empty;
            
            // A missing source yields an error statement and no assignments, and _exprLast is left
            // as it was.
            if (expression == null)
            {
                SetPosition(ibta, 0);
                IStatement errStatement = ((INWLLanguageModelBuilder)Builder).CreateErrorStatement(Strings.NWLErrNoAssignmentSource);
                AddStatement(errStatement);
            }
            else
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    if (((IFlags2)((IBoxTree)ibta).Flags).Negation2)
                    {
                        exprValue = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(expression);

                        // The warning is given only when warnings are enabled and the flags are
                        // not fixed. At top level the suggested correction clears the modifier,
                        // while a nested box is left as is with a manual-correction prefix.
                        // SetCriticalWarning marks the result so that errors are created after
                        // format conversion.
                        if ( WarningsOccured && !((Flags)ibta.Flags).Fixed )
                        {
                            SetPosition(ibta, 0);
                            string strPre = string.Empty;
                            string strWarn;
                            GuessAction corr;

                            if (bIsTopLevel)
                            {
                                strWarn = Strings.NWLWarnProbableUnintentionalNegation;
                                corr = GuessAction.ClearModifier;                                
                            }
                            else
                            {
                                strWarn = Strings.NWLWarnProbableWrongNegation;
                                strPre = Strings.NWLManualCorrection;
                                corr = GuessAction.LeaveAsIs;
                            }

                            IStatement sWarn = ((INWLLanguageModelBuilder)Builder).CreateWarningStatement(strWarn);
                            Adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibta.Id, 0), strWarn, ibta.Id, -1, -1, corr, strPre);
                            PostProcessNetwork.AddStatement(sWarn);
                            
                            // Create errors after format conversion
                            Adapter.SetCriticalWarning(true);
                        }
                    }
                    else
                    {
                        // Edge modifiers on an assignment box do not change the value. They only
                        // trigger a warning, with the same top-level and nested split as for
                        // negation.
                        if (((IBoxTree)ibta).Flags.Ftrig || ((IBoxTree)ibta).Flags.Rtrig)
                        {
                            exprValue = expression;

                            if (WarningsOccured)
                            {
                                SetPosition(ibta, 0);
                                string strPre ="";
                                string strWarn;
                                GuessAction corr;
                                if (bIsTopLevel)
                                {
                                    strWarn = Strings.NWLWarnProbableUnintentionalEdgeDetection;
                                    corr = GuessAction.ClearModifier;
                                }
                                else
                                {
                                    strWarn = Strings.NWLWarnProbableWrongEdgeDetection;
                                    strPre = Strings.NWLManualCorrection;
                                    corr = GuessAction.LeaveAsIs;
                                }

                                IStatement sWarn = ((INWLLanguageModelBuilder)Builder).CreateWarningStatement(strWarn);
                                PostProcessNetwork.AddStatement(sWarn);

                                // The format-check report and the critical flag are skipped when
                                // the flags are fixed, while the warning statement itself is still
                                // added.
                                if (!Adapter.IsFlagsFixed(ibta.Flags))
                                {
                                    Adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibta.Id, 0), strWarn, ibta.Id, -1, -1, corr, strPre);
                                    Adapter.SetCriticalWarning(true);
                                }
                            }                            
                        }
                        else
                        {
                            exprValue = expression;
                        }                            
                    }                    
                }
                else if (((IFlags2)ibta.RValue.Flags).Negation2)
                {
                    exprValue = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(expression);
                }
                else
                {
                    exprValue = expression;
                }                

                // Use implicite assignment just in case of multi assignments             
                // It basically does not harm to use it with a single assignment but IL Box code would 
                // no longer look like the NWL Box.
                if (bMultiResult)              
                {
                    // The implicit variable is named from the action name and the box Id with
                    // index 0. It is assigned with the box's flags, positioned at the box.
                    sImp = ImplVarList.GetImplicitVariableName(ActionName, ibta.Id, 0);

                    SetPosition(ibta, 0);
                    IExpression exprImplicitAssign =
                        ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(sImp);

                    IStatement stImplicitAssignment = 
                        ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(
                            exprImplicitAssign, exprValue, 
                            (IFlags2)((IBoxTree)ibta).Flags, 
                            false);
                    // Inside a parallel structure this assignment is also recorded as
                    // ImplicitInitialization for the parallel handling.
                    if (ActiveBoxTreeParallel != null)
                    {
                        ImplicitInitialization = stImplicitAssignment;
                    }

                    // When an EN latch sequence from the preceding box is open, the assignment
                    // goes inside its IF body.
                    if (_seqEn != null)
                    {
                        _seqEn.AddStatement(stImplicitAssignment);
                    }
                    else
                    {
                        AddStatement(stImplicitAssignment);
                    }

                    // From here on the outputs read the implicit variable instead of re-evaluating
                    // the expression.
                    exprValue = exprImplicitAssign;
                }

                // Process On the Branch assignments

                
                for (int i = 0; i < outoperands.Length; ++i)
                {
                    // Leave nwl explicit id assignments in multi action calls untouched, only improper assignments are substituted.
                    IExpression exprLoc;
                    IOperand opd = outoperands[i];
                    // Each output may negate the shared value on its own.
                    bool bNegation = ((IFlags2)opd.Flags).Negation2;

                    IExprementPosition curPos = SetPosition(opd, 0);
                    if (bNegation)
                    {
                        exprLoc =
                            ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(exprValue);                                                       
                    }
                    else
                    {
                        exprLoc = exprValue;
                    }

                    string strImpVar = opd.OperandExpr.Trim();
                                        
                    SetPosition(opd, 0);
                    IStatement ifS = null;
                    // A return-flagged output becomes a return statement, and a jump-flagged
                    // output becomes a jump to the label in the operand text. Only the remaining
                    // outputs are assignments.
                    if (opd.Flags.Return)
                    {
                        // Function block return mechanism                                                                  
                        ifS = ((INWLLanguageModelBuilder)Builder).CreateReturnStatement(exprLoc);                        
                    }
                    else if ( opd.Flags.Jump )
                    {
                        ifS = ((INWLLanguageModelBuilder)Builder).CreateJumpStatement(exprLoc, strImpVar);
                    }
                    else
                    {                        
                        // Invalid identifiers, including empty text, are replaced by an implicit
                        // variable indexed by output position, and an error statement is added.
                        // Legacy-branch outputs write to their branch variable.
                        bool bWarn = IsWrongIdentifier(strImpVar);
                        if (bWarn)
                        {                            
                            // Variables like: out_1.0.1 or  in_1.0.1 are not allowed (seen in action body)
                            // Also an empty identifier is a problem
                            strImpVar = ImplVarList.GetImplicitVariableName(ActionName, opd.Id, i);                            
                        }
                        else if(IsLegacyBranch(opd))
                        {                            
                            strImpVar = ImplVarList.GetImplicitLegacyBranchVariableName(ActionName, strImpVar);
                        }
                        
                        IExpression exprRetVarLoc = ((INWLLanguageModelBuilder)Builder).CreateExpression(strImpVar);
                        
                        // Carries the operand's flags, so set and reset modifiers on an output
                        // reach the assignment statement.
                        ifS = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(exprRetVarLoc, exprLoc, (IFlags2)opd.Flags, false);
                        
                        if(bWarn)
                        {
                            SetPosition(opd, 0);
                            IStatement sWarn = ((INWLLanguageModelBuilder)Builder).CreateErrorStatement(Strings.NWLErrNoAssignmentExpression);
                            AddStatement(sWarn);
                        }
                    }
                    // Outputs join the open EN latch IF when there is one, otherwise they go out
                    // directly.
                    if (_seqEn != null)
                    {
                        _seqEn.AddStatement(ifS);
                    }
                    else
                    {
                        // Process Box delayed (Implicit Assignment, for example needed in a parallel structure, 
                        // see bug 3988.Boxed action parallel structure writing to external variables)
                        if (ActiveBoxTreeParallel != null)
                        {
                            // Inside a parallel structure the output statement is handed over as
                            // IntermediateAssignment instead of being added here.
                            IntermediateAssignment = ifS;
                        }
                        else
                        {
                            AddStatement(ifS);
                        }
                    }
                }
                // Closes the latch sequence, so later statements are no longer placed inside that
                // IF.
                _seqEn = null;
                
                // IL does not statements with more than one output.
                if (!bIsTopLevel)
                {
                    // Only a nested assignment box passes a value upward, which is the implicit
                    // variable when bMultiResult holds.
                    _exprLast = exprValue;
                }
            }            
        }

        /// <summary>
        /// Translates a demultiplexer point into a per-VarId implicit branch variable. With an
        /// input it assigns the incoming value to that variable, and without one it reads the
        /// variable.
        /// </summary>
        protected override void Process(IBoxTreeDemux ibtdm, IExpression expression)
        {
            SetPosition(ibtdm, 0);

            // The variable name comes from the action name and VarId, so demultiplexer points with
            // the same VarId share one variable.
            string sDemuxVar = ImplVarList.GetImplicitBranchVariableName(ActionName, ibtdm.VarId);
            IExpression myVariableReference = ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(sDemuxVar);

            // A point without an input reads the branch variable as its value and emits nothing.
            if (ibtdm.Input == null)
            {
                // Bridging End in a Parallel Structure                
                _exprLast = myVariableReference;
            }
            else
            {                
                // With an input but no expression, nothing is emitted and _exprLast is left
                // unchanged.
                if (expression != null)
                {
                    if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) )
                    {
                       if (((IFlags2)((IBoxTree)ibtdm).Flags).Negation2)
                            expression = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(expression);
                    }
                    else
                    {
                        if (((IFlags2)ibtdm.Input.Flags).Negation2)
                            expression = ((INWLLanguageModelBuilder)Builder).CreateNegatedExpression(expression);
                    }              
                    
                    // The assignment carries the demultiplexer's flags, so set or reset modifiers
                    // apply to the branch variable.
                    IStatement sAssign = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(myVariableReference, expression,
                        (IFlags2)((IBoxTree)ibtdm).Flags, false);
                    AddStatement(sAssign);
                }
            }
        }

        /// <summary>
        /// Produces the value at the end of a branch. A top-level end has none. Inside a parallel
        /// branch the value is the branch's actual-state variable, and in a serial structure it is
        /// the constant TRUE.
        /// </summary>
        protected override void Process(IBoxTreeTerminator ibtt, IExpression expression, bool bIsTopLevel)
        {            
            SetPosition(ibtt, 0);                        
            if (bIsTopLevel)
            {
                _exprLast = null;
            }
            else
            {
                // This is the same actual-state variable that PostProcess(IBoxTreeOperand) ANDs
                // into operands.
                if (ActiveBoxTreeParallel != null && !IsPureWiredBranch)
                {   // Implicit Branch variable
                    string strImpBranchVarIst = ImplVarList.GetImplicitParallelBranchVariableName(
                        ActionName, ActiveBoxTreeParallel.Id, true);
                    _exprLast =
                        ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpBranchVarIst);
                }
                else
                {
                    // Inclusive box in serial structure
                    _exprLast = ((INWLLanguageModelBuilder)Builder).CreateExpression("TRUE");
                }
            }
        }

        /// <summary>
        /// Combines the branches of a parallel element. The input statements and the branch
        /// statements are gathered into one sequence, which becomes SwitchStatements, so later
        /// AddStatement calls go into it too. The combined branch value goes to _exprLast.
        /// </summary>
        protected override void Process(IBoxTreeParallel ibtp, ISequenceStatement seqInput, IExpression exprInput,
            IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees, IList<int> boxed,
            IList<int> wired, bool bIsTopLevel,
            IList<IStatement> seqInitializations, IList<IStatement> seqAssignments)
        {
            SetPosition(ibtp, 0);
            
            ISequenceStatement seqAll = ((INWLLanguageModelBuilder)Builder).CreateSequenceStatement();                                   
            
            // A missing input counts as TRUE.
            if (exprInput == null)
            {
                exprInput = ((INWLLanguageModelBuilder)Builder).CreateExpression("TRUE");
            }

            //  Add implicit link ...           
            seqAll.AddStatement(seqInput);            

            // All branches wired: the value is input AND (OR of the wired branch expressions).
            // Example: input a with wired x and y gives a AND (x OR y).
            if (boxed.Count == 0) // all wired
            {                
                List<IExpression> exprs = new List<IExpression>();

                for (int i = 0; i < wired.Count; ++i)
                {
                    int iWired = wired[i];
                    IExpression exprI = exprTrees[iWired];
                    exprs.Add(exprI);
                }

                // Latched OR Expression
                IExpression exprORI = ((INWLLanguageModelBuilder)Builder).CreateOperatorExpression(Operator.Or, exprs);

                List<IExpression> exprORorInput = new List<IExpression>();
                exprORorInput.Add(exprInput);
                exprORorInput.Add(exprORI);

                _exprLast =
                    ((INWLLanguageModelBuilder)Builder).CreateOperatorExpression(Operator.And, exprORorInput);

                // Only the input statements are collected in this case, and no demultiplexer
                // variables are involved.
                SwitchStatements = seqAll;
            }
            else
            {
                IExpression exprDemux = null;
                // Boxed branches are given variables and an IF only in Demux mode. In other modes
                // SwitchStatements receives just the input statements and _exprLast becomes null.
                if (ibtp.Mode == OperationMode.Demux)
                {                    
                    // Two per-element variables are used: the actual state, with the true
                    // argument, holds the input value, and the target state, with the false
                    // argument, receives the branch result and is passed upward.
                    string strImpBranchVarIst = ImplVarList.GetImplicitParallelBranchVariableName(
                        ActionName, ibtp.Id, true);
                    
                    
                    IExpression exprBranchIst = ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpBranchVarIst);
                    string strImpBranchVarSoll = ImplVarList.GetImplicitParallelBranchVariableName(
                        ActionName, ibtp.Id, false);
                                                                   
                    exprDemux = ((INWLLanguageModelBuilder)Builder).CreateVariableExpression(strImpBranchVarSoll);
                        
                    // The actual-state variable is set first, so every branch evaluated afterwards
                    // reads the current input.
                    IStatement stmIFEEBVIsBVSoll = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(exprBranchIst, exprInput, new Flags(), false);
                    seqAll.AddStatement(stmIFEEBVIsBVSoll);

                    if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 00)) 
                    {
                        // Add initialization of boxes and transfer with assignment statements
                        foreach (var stm in seqInitializations)
                        {
                            seqAll.AddStatement(stm);
                        }
                    }

                    ISequenceStatement2 seqFalse;
                    IStatement stmThisEEBVIsBVSoll;
                    
                    seqFalse = ((INWLLanguageModelBuilder)Builder).CreateSequenceStatement() as ISequenceStatement2;
                    // This assignment copies the actual state into the target state, and it makes
                    // up the body of the wired case.
                    stmThisEEBVIsBVSoll = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(exprDemux, exprBranchIst, new Flags(), false);

                    // IF <wired branch> THEN
                    //     <switch state> := <branch state>
                    // ELSE
                    //     <boxed branches>
                    // END_IF;
                    ISequenceStatement seqTrue = ((INWLLanguageModelBuilder)Builder).CreateSequenceStatement();
                    seqTrue.AddStatement(stmThisEEBVIsBVSoll);
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 00))
                    {
                        // Add box table assignments
                        foreach (var stm in seqAssignments)
                        {
                            seqTrue.AddStatement(stm);
                        }
                    }

                    List<IExpression> eboxes = new List<IExpression>();
                    List<ISequenceStatement2> seqBoxes = new List<ISequenceStatement2>();

                    for (int i = 0; i < wired.Count; ++i)
                    {
                        eboxes.Add(exprTrees[wired[i]]);
                        seqBoxes.Add(seqTrue as ISequenceStatement2);
                        int ibox = wired[i];
                        var seqBox = seqTrees[ibox];
                        if (seqBox != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 10))
                        {
                            seqAll.AddStatement(seqBox);
                        }
                    }

                    // The boxed branches run in the ELSE part. With several of them, all their
                    // statements run and the target becomes the OR of their values. With one, the
                    // target becomes its value. There is at least one boxed branch here, because
                    // the case with none was handled above.
                    if (boxed.Count > 1)
                    {
                        List<IExpression> ebox_2 = new List<IExpression>();
                        for (int i = 0; i < boxed.Count; ++i)
                        {
                            int ibox = boxed[i];
                            seqFalse.AddStatement(seqTrees[ibox]);
                            IExpression epress = exprTrees[ibox];
                            ebox_2.Add(epress);
                        }

                        IExpression exprBranchSollThis = ((INWLLanguageModelBuilder)Builder).CreateOperatorExpression(Operator.Or, ebox_2);
                        IStatement stmBranchSollThis = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(exprDemux, exprBranchSollThis, new Flags(), false);
                        seqFalse.AddStatement(stmBranchSollThis);
                    }
                    else
                    {
                        int ibox = boxed[0];

                        seqFalse.AddStatement(seqTrees[ibox]);
                        IExpression epress = exprTrees[ibox];
                        IStatement stmBranchSollThis = ((INWLLanguageModelBuilder)Builder).CreateAssignmentStatement(exprDemux, epress, new Flags(), false);
                        seqFalse.AddStatement(stmBranchSollThis);
                    }

                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 10) && (wired.Count == 0))
                    {   // Two problems solved:
                        // - incorrect box fb generation if more than one box is connected to a parallel element
                        // - Also box table assignments are generated, Box table is output though.
                        seqAll.AddStatement(seqFalse);
                    }
                    else
                    {
                        // Go for evaluated paths
                        IIfStatement stmBranchSollThis = Builder.CreateIfStatement(eboxes, seqBoxes, seqFalse);
                        seqAll.AddStatement(stmBranchSollThis);                        
                    }

                } // # ibtp.Mode == OperationMode.Demux
    
                // Later statements of this parallel structure go into seqAll, and the target-state
                // variable carries the value.
                SwitchStatements = seqAll;                
                _exprLast = exprDemux;
            }
        }
        #endregion

        /// <summary>
        /// Returns the accumulated statement sequence of the base class, which holds everything
        /// added outside SwitchStatements plus the appended network diagnostics.
        /// </summary>
        internal ISequenceStatement Result
        {
            get
            {
                ISequenceStatement s = ResultBase;
                return s;
            }
        }

        /// <summary>
        /// Applies an edge modifier on an element to the current value. It calls an implicit
        /// trigger instance with CLK := _exprLast and replaces _exprLast by that instance's Q.
        /// Example: x on a rising-edge element gives the call trigVar(CLK := x) and the value
        /// trigVar.Q.
        /// </summary>
        protected override void Trigger(IBoxTree ibt)
        {
            string strVarName = null;

            if (ibt.Flags.Rtrig || ibt.Flags.Ftrig)
            {
                if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) && IsFunction )
                {
                    // Error("Invalid rtrig or ftrig modifier in function.")
                    IStatement st = ((INWLLanguageModelBuilder)Builder).CreateErrorStatement(Strings.NWLErrorTriggerInFunction);
                    AddStatement(st);
                }
                else
                {
                    // The trigger instance is named from the action name, the element Id and the
                    // edge kind, so rising and falling triggers on the same element stay apart.
                    strVarName = ImplVarList.GetImplicitTriggerVariableName(ActionName, ibt.Id, ibt.Flags.Rtrig);

                    SetPosition(ibt, 0);

                    // Assign to box output implicit variable
                    List<IAssignmentExpression> exprInAssigns = new List<IAssignmentExpression>();

                    IExpression exprBoolean = _exprLast;

                    IExpression exprCLKVar =
                    ((INWLLanguageModelBuilder)Builder).CreateVariableExpression("CLK");

                    // A missing value becomes an empty expression, so the CLK binding always has a
                    // right side.
                    if (exprBoolean == null)
                    {
                        exprBoolean = ((INWLLanguageModelBuilder)Builder).CreateExpression(
                            string.Empty, string.Empty);
                    }

                    IAssignmentExpression assign = ((INWLLanguageModelBuilder)Builder).CreateAssignmentExpression(exprCLKVar,
                        exprBoolean, false);
                    exprInAssigns.Add(assign);

                    ICallExpression2 call =
                        ((INWLLanguageModelBuilder)Builder).CreateCallExpression(
                        null, false, strVarName, exprInAssigns, null);

                    // The call is added before the enclosing element's code, so the trigger
                    // updates before Q is read.
                    IStatement stcall = ((INWLLanguageModelBuilder)Builder).CreateCallStatement(call);

                    AddStatement(stcall);

                    _exprLast = ((INWLLanguageModelBuilder)Builder).CreateCompoAccessExpression(strVarName, "Q");
                }


            }
        }

        /// <summary>
        /// Pin-level edge detection for box inputs. It works like the element trigger but takes the
        /// value as a parameter and names the instance per box, pin and edge kind.
        /// </summary>
        protected override void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression  expression)
        {
            // The callers pass ibtb cast with as, so a box that is not IBoxTreeBox6 arrives here
            // as null and raises ArgumentNullException.
            if (ibtb == null)
                throw new ArgumentNullException("ibtb");

            string strVarName = null;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) && IsFunction)
            {
                // Error("Invalid rtrig or ftrig modifier in function.")
                IStatement st = ((INWLLanguageModelBuilder)Builder).CreateErrorStatement(Strings.NWLErrorTriggerInFunction);
                AddStatement(st);
            }
            else
            {
                // Assume input of the nInputPinIndex has a rtrig or ftrig modifier    
                if (expression == null)
                    // irregular return of input trigger, but boolean check is successful
                    expression = ((INWLLanguageModelBuilder)Builder).CreateExpression(string.Empty, string.Empty);
                // A pin index beyond the box's input flags emits nothing and leaves _exprLast
                // unchanged.
                if (nInputPinIndex < ibtb.InputFlags.Length)
                {
                    IFlags2 flags2 = ibtb.InputFlags[nInputPinIndex];

                    // Includes the pin index in the name, so each triggered input of a box gets
                    // its own trigger instance.
                    strVarName = ImplVarList.GetImplicitTriggerVariableName(ActionName, ibtb.Id,
                        nInputPinIndex, flags2.Rtrig);
                    
                    SetPosition(ibtb, 0);

                    // Assign to box output implicit variable
                    List<IAssignmentExpression> exprInAssigns = new List<IAssignmentExpression>();

                    IExpression exprCLKVar =
                        ((INWLLanguageModelBuilder)Builder).CreateVariableExpression("CLK");

                    IAssignmentExpression assign = ((INWLLanguageModelBuilder)Builder).CreateAssignmentExpression(exprCLKVar,
                        expression, false);
                    exprInAssigns.Add(assign);

                    ICallExpression2 call =
                        ((INWLLanguageModelBuilder)Builder).CreateCallExpression(
                        null, false, strVarName, exprInAssigns, null);

                    IStatement stcall = ((INWLLanguageModelBuilder)Builder).CreateCallStatement(call);

                    AddStatement(stcall);
                    // The Q output of the trigger instance is the edge-detected value that the
                    // callers store as the argument or as EN.
                    _exprLast = ((INWLLanguageModelBuilder)Builder).CreateCompoAccessExpression(strVarName, "Q");
                }
            }
        }
       
        /// <summary>
        /// Exposes the current value, which is _exprLast.
        /// </summary>
        public override IExpression CurrentExpression
        {
            get { 
                IExpression eL = _exprLast;
                return eL;
            }
        }

        #region Helper

        /// <summary>
        /// Every statement of this class goes through here. It targets SwitchStatements while a
        /// parallel structure is open and ResultBase otherwise, and then flushes _pendingStatement,
        /// so parked output assignments land right after the next statement.
        /// </summary>
        private void AddStatement(IStatement statement)
        {
            if (SwitchStatements != null)
            {
                SwitchStatements.AddStatement(statement);
                // Clearing the pending sequence after one flush keeps it from being added twice.
                if (_pendingStatement != null)
                {
                    SwitchStatements.AddStatement(_pendingStatement);
                    _pendingStatement = null;
                }
            }
            else
            {
                ResultBase.AddStatement(statement);
                if (_pendingStatement != null)
                {
                    ResultBase.AddStatement(_pendingStatement);
                    _pendingStatement = null;
                }
            }
        }

        /// <summary>Element position of the network text.</summary>
        private const long TextOpenPosition = 35184372088832L;

        /// <summary>Element position of an edge.</summary>
        private const long EdgePosition = 105553116266496L;

        /// <summary>
        /// Output assignments waiting to follow a call. It is either attached to the call directly
        /// or flushed by AddStatement.
        /// </summary>
        private ISequenceStatement _pendingStatement;        

        /// <summary>
        /// Value of the most recently processed subtree. Each Process override sets or clears it,
        /// and parents and CurrentExpression read it.
        /// </summary>
        private IExpression _exprLast;
        
        /// <summary>
        /// Body of an open EN latch IF. While it is set, the following assignment box appends its
        /// statements to it.
        /// </summary>
        private ISequenceStatement _seqEn;

        /// <summary>Stop the process on function block, call, and instance boxes</summary>
        private bool _bStopOnInstance = false;
        
        /// <summary>
        /// When set, an EN-ENO operator box's assignment is not wrapped in IF on the EN-ENO
        /// variable. At top level it is added unguarded.
        /// </summary>
        private bool _bIgnoreEnEno = false;

        #endregion
    }
}

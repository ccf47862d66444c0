using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Safety.NWLObject;
    using PELTELOR.ElreVia.SafetyEditor;
    using PELTELOR.ElreVia.Utilities;
    using static _3S.ElreVia.SafetyEditor.APEnvironment;

    // Creates implicite variable declarations for expression
    internal class NWLStructuredDeclarationSnippetProvider : AbstractNWLStructuredSnippetProvider
    {
        ImplVarList _implVars;
        bool _bInstanceVarAttributeDeclared;

        internal NWLStructuredDeclarationSnippetProvider(ILanguageModelBuilder5 builder5, IObject owner, SnippetParams snippetParams)
            : base(builder5, owner, snippetParams)
        {
            _implVars = new ImplVarList(ActionName);
        }

        // override process methods for demux
        protected override void Process(IBoxTreeDemux ibtdm, IExpression expression)
        {
            if (ibtdm.Input!=null)
                _implVars.AddBranch(ibtdm.VarId);
        }

        // override Process methods for boxes
        protected override void Process(IBoxTreeBox ibtb, IList<IExpression> expressions, IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel)
        {
            IBoxTree[] inputs = ibtb.InputItemList;
            IOperand[] outputs = ibtb.Outputs.List;
            bool bOpcall = Common.OperatorLikeCall(ibtb);
            bool bIsOpcall = (ibtb.CallType== Operator.OPCALL);
            bool bEN = Common.GetEnByPropertyOrParam(ibtb);
            bool bEno = Common.GetEnoByPropertyOrParam(ibtb);
            bool bEnAndEno = bEN && bEno;
            int? nRetIndex = Common.GetBoxMainOutputIndex(ibtb);
            // With both EN and ENO, every unconnected secondary output shares one dummy at index 0
            // of this box.
            if (bEnAndEno)
            {
                _implVars.AddEnEno(ibtb.Id);
                for (int i=1; i<outputs.Length; i++)
                {
                    if (outputs[i]==null)
                        _implVars.Add(ibtb.Id,0);
                }
            }

            // addtrigbyPath is removed and is handle by triggerbehind
            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                var ibtbBehind  = ibtb as IBoxTreeBox6;
                for (int i=0; i<ibtbBehind.InputFlags.Length; i++)
                {
                    IFlags2 flag = ibtbBehind.InputFlags[i];
                    if (flag.Rtrig || flag.Ftrig)
                        Trigger(ibtb as IBoxTreeBox6, i, null);
                }
            }

            // out para EN/ENO variables did not have an output flow -> direct ENO assignment
            // and is handle by inputassignments during declaration phase
            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) &&  bEN && !bEno && !Common.IsComparisonOperator(ibtb))
            {
                // Either in an assignment or in top level situation (independent inputassignment like foo( A := ENO)
                if (ibtaTopLevel != null || bIsTopLevel)
                {
                    _implVars.AddEn(ibtb.Id);
                }
            }           

            if (bOpcall && (Common.GetOperator(ibtb) != null || bIsOpcall))
            {
                // If *no* outputs are specified -> dummy output BOOL is necessary!
                if (bIsTopLevel && ((outputs.Length == 0) || ((outputs.Length == 1) && (outputs[0] == null))))
                {
                    if (!(ibtb.CallType == Operator.INITBLOCK)) // Identifier is not necessary for !INITBLOCk; destroys VarDecList Order for compilerversion "<3.5.2.0"
                    {
                        _implVars.Add(ibtb.Id, 0); // first output is not existing -> dummy output (connection of this box is an assignment)
                    }
                }

                // store possible return for operator calls with multiple outputs (identifier is always necessary if secoundary outputs are connected; see issues 12023, 36171)
                if (bEno && ibtb.Outputs.List.Length > 1)
                {
                    bool FbInitBugZero = false;
                    // special handling for issue #82838: empty identifier for fb_init parameter causes internal compiler error
                    // remove wrong variable id if input of adr operator is wrong on invalid input; 
                    if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0) 
                        && (int)ibtb.CallType == (int)Operator.ADR)
                    {
                        // With EN attached, pin 0 holds the enable input, so the ADR operand sits
                        // at pin 1; otherwise it is pin 0.
                        var ibtOperand = inputs[bEN ? 1 : 0] as IBoxTreeOperand;
                        if (ibtOperand != null && IsEmptyIdentifier(ibtOperand.Operand.OperandExpr))
                            FbInitBugZero = true;
                    }
                    IOperand iop = ibtb.Outputs.List[1];
                    // FbInitBugZero suppresses the dummy for ADR with an empty operand identifier,
                    // which is known to cause an internal compiler error.
                    if (iop != null && IsWrongIdentifier(iop.OperandExpr) && !FbInitBugZero)
                        _implVars.Add(iop.Id, 0); // first output is not existing -> dummy output (connection of this box is an assignment)
                }

                if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && bEN && !bEno && !Common.IsComparisonOperator(ibtb))
                {
                    // The implicit EN variable is only added when the box sits inside an
                    // assignment; the top-level case is covered by AddEn above.
                    if (ibtaTopLevel != null)
                    {
                        // save implicit var EN only in a assignment to use the assignment of the input-var er eno
                        // example (foo(A,en):=y) => _EN := A := b; _en := ENO = _en;
                        _implVars.Add(ibtb.Id, 0);
                    }
                }
            }
            else
            {
                // we need a jump label if EN / ENO are connected 
                bool bJumpLabel = !string.IsNullOrEmpty(ibtb.Instance.OperandExpr);

                if (bEnAndEno && outputs.Length > 1)
                {
                    // example 3.5.2.0: assing with en and eno but *no* argument (file OnEANObject.plc)
                    // issue 17661 P1: avoid wrong output assigment, use implicit variable 
                    if (ibtb.CallType == Operator.FUNCTION || ibtb.CallType== Operator.UNDEF)
                    {
                        IOperand iop = ibtb.Outputs.List[1];
                        if (!CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 20))
                        {
                            if (iop != null && IsWrongIdentifier(iop.OperandExpr))
                                _implVars.Add(iop.Id, 0); // first output is not existing -> dummy output (connection of this box is an assignment)
                        }
                    }
                }
                if (FuncOrMethod(ibtb))
                {
                    // Store return index to support main version change
                    int? nmainIndx = MainReturnPinIndex(ibtb);
                    if (nRetIndex.HasValue && !InternalOutputMissing(ibtb))
                    {
                        // store internal output 
                        // issues: 25460, 26146 some FB have an output at index 0
                        // a index mix for user defined functions; either allocate a hidden 0 or provide a 0 index
                        if (!nmainIndx.HasValue || (nmainIndx.HasValue && nmainIndx.Value != nRetIndex.Value && !bEnAndEno)) // output without identifier -> internal variable is necessary
                        {
                            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
                            {
                                // Issue 57409: no implicit vars for return values of property accessors with identifier of type EXTERNAL_REF.
                                // 3.4.5.40 - 3.5.2.0 property accessors return values without identifier bad 
                                if (!nmainIndx.HasValue && bEnAndEno)
                                {
                                    // box 'Read' out 0 is used in network message, don't add implicit var
                                }
                                else
                                    _implVars.Add(ibtb.Id, nRetIndex.Value);
                            }
                            else
                                _implVars.Add(ibtb.Id, nRetIndex.Value);
                        }
                    }
                    // store other outputs without identifier
                    int nIndex = bEno ? 1 : 0;
                    
                    for (; nIndex < outputs.Length; ++nIndex)
                    {
                        IOperand op = outputs[nIndex];
                        if (op != null)
                        {
                            IFlags2 flags = op.Flags as IFlags2;
                            // with flags skip other outputs with identifier except set flags are used ( re-set)
                            // example setout + set on return a jump label is necessary
                            bool bSetSet = false;
                            // Compiler Bug 3.5.8.0; 'Functions' do not skip the main output
                            if (!(CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && ibtb.CallType == Operator.FUNCTION))
                            {
                                if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0) && nmainIndx.HasValue && (nmainIndx.Value == nIndex))
                                    continue; // with identifier
                            }

                            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40) && bJumpLabel)
                            {
                                bSetSet = true;
                            }

                            // The flags cast has no null check, so every non-null output on this
                            // path must carry IFlags2 flags.
                            if ((flags.Negation2 || flags.Set2 || flags.Reset) || bSetSet)
                            {
                                _implVars.Add(ibtb.Id, nIndex); // output with flags : negated, set, resetimplicite variable
                            }
                        }
                        else 
                            if(CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && ibtb.CallType == Operator.FUNCTION && (!InternalOutputMissing(ibtb)||bIsTopLevel))// Add extra out hack
                            {
                                _implVars.Add(ibtb.Id, nIndex);
                                continue;
                            }
                    }
                    // Compiler Bug 3.5.2.0; attached EN flag not allowed on NEG
                    if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && bEN && !bEno)
                    {
                        _implVars.Add(ibtb.Id, 0);
                    }
                }
            }

            // For CompilerVersion "NEW" Bugfix #29273 ENO-Unterstützung auch bei allen Bausteinen ohne Multiple-function co nten to move up in structure
            // #65216
            if (bEno && bIsTopLevel)
            {
                _implVars.Add(ibtb.Id, 0, "BOOL"); // add implicit var for eno gets wrong output name see #100298
            }
        }

        protected override void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
        {
            IOperand[] outputs = ibta.Outputs.List;
            // An assignment needs a carrier variable when it fans out to several outputs or is
            // nested inside another expression.
            if (outputs.Length > 1 || !bIsTopLevel)
            {
                _implVars.Add(ibta.Id, 0);
            }
            for (int i=0; i<outputs.Length; i++)
            {
                IOperand op = outputs[i];
                // Return and jump outputs are targets, not variables, so they never need an
                // implicit declaration.
                if(!op.Flags.Return  && !op.Flags.Jump)
                {
                    if (IsWrongIdentifier(op.OperandExpr))
                        _implVars.Add(op.Id, i);// output with wrong identifier (empty, wrong number)
                }
            }
        }

        // Implicit variables for IL network
        protected override void Process(INetwork inw)
        {
            INetworkWithIL innwil = inw as INetworkWithIL;
            if (innwil != null && innwil.ILActive)
            {
                AdapterILCode adapter = new AdapterILCode();
                // IL networks report their own implicit variables; their names are taken as they
                // are, without renaming.
                IList<ImplicitVariable> implVars = adapter.GetImplicitVariables(innwil);
                foreach (ImplicitVariable iv in implVars)
                {
                    _implVars.AddVerbatim(iv.Name);
                }
            }
        }

        // Implicit Variables for parallel activation and feedbackloop
        protected override void Process(IBoxTreeParallel ibtp, ISequenceStatement seqInput, IExpression exprInput, IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees,
                                        IList<int> boxed, IList<int> wired, bool bIsTopLevel, IList<IStatement> seqInitializations, IList<IStatement> seqAssignments)
        {
            // A parallel path needs a pair of variables, one per branch flag value, only if at
            // least one path is boxed.
            if (boxed.Count>0)
            {
                _implVars.AddParallelBranch(ibtp.Id, true);
                _implVars.AddParallelBranch(ibtp.Id, false);
            }
        }

        // Returns produced ISequenceStatement
        internal ISequenceStatement Result
        {
            // Each read appends the declaration statement to ResultBase again, so this property
            // should be read once per build.
            get
            {
        	    if (_implVars.List.Count > 0)
                {
                    var result =((INWLLanguageModelBuilder)Builder).CreateImplicitVariableDeclarations(_implVars.List, ActionName);
                    ResultBase.AddStatement(result);
                }

                return ResultBase;
            }
        }

        public bool AttributeInstanceVarDeclared
        {
            get
            {
                return _bInstanceVarAttributeDeclared;
            }
        }

        protected override void Trigger(IBoxTree ibt)
        {
            if (ibt.Flags.Rtrig || ibt.Flags.Ftrig)
            {
                if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30))
                {
                    // issue 112693 function with internal flags not allowed
                    // context of call with flags can only be a FB or  Parent (default)
                    if (IsFunction)
                        return; // structured programming
                    ImplicitVariable ivar = _implVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                    if (IsPouMethod || IsPropertyAccessor || IsTransition)
                    {
                        if (ivar != null)
                        {
                            ivar.AddAttribute(new AttributeForImplicitVar("instancevar", null));
                            // Set so callers can tell that at least one instancevar attribute was
                            // emitted.
                            _bInstanceVarAttributeDeclared = true;
                        }
                    }
                }
                else
                {
                    ImplicitVariable ivar = _implVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                    if (IsPouMethod)
                    {
                        if (ivar != null)
                        {
                            ivar.AddAttribute(new AttributeForImplicitVar("instancevar", null));
                            _bInstanceVarAttributeDeclared = true;
                        }
                    }
                }
            }
        }

        protected override void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression)
        {
            if (ibtb == null)
            {
                throw new ArgumentNullException("ibtb");
            }

            // An index beyond the flag array is ignored rather than treated as an error.
            if (nInputPinIndex < ibtb.InputFlags.Length)
            {
                var flags = ibtb.InputFlags[nInputPinIndex];
                if (flags.Rtrig || flags.Ftrig)
                {
                    if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30))
                    {
                        // issue 112693 function with internal flags not allowed
                        // context of call with flags can only be a FB or  Parent (default)

                        if (IsFunction)
                            return; // structured programming
                        ImplicitVariable ivar = _implVars.AddTrigger(ibtb.Id, nInputPinIndex, flags.Rtrig);
                        if (IsPouMethod || IsPropertyAccessor || IsTransition)
                        {
                            if (ivar != null)
                            {
                                ivar.AddAttribute(new AttributeForImplicitVar("instancevar", null));
                                _bInstanceVarAttributeDeclared = true;
                            }
                        }
                    }
                    else
                    {
                        var ivar = _implVars.AddTrigger(ibtb.Id, nInputPinIndex, flags.Rtrig);
                        if (IsPouMethod)
                        {
                            if (ivar != null)
                            {
                                ivar.AddAttribute(new AttributeForImplicitVar("instancevar", null));
                                _bInstanceVarAttributeDeclared = true;
                            }
                        }
                    }
                }
            }
        }

        protected override void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
        {
            // Non-short-circuit & evaluates both operands, but the null check still guards the
            // dereference because it runs only when both are true.
            if (iop != null & bSplitPoint)
            {
                _implVars.AddLegacyBranch(iop.OperandExpr);
            }
        }

        public override IExpression CurrentExpression
        {
            get { return null; }
        }
    }
}

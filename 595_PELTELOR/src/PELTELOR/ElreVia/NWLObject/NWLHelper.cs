/*
 * Supplies chainable Operand extensions that set jump, return, negation and edge flags, and an
 * abstract visitor base that walks an NWL implementation object network by network and box tree by
 * box tree to build a structured-language snippet. For each node the visitor first visits its
 * children and reads each child's result from the abstract CurrentExpression right after that
 * child. It then calls a virtual Process overload, which does nothing unless a derived class
 * overrides it, and for most node kinds the abstract Trigger. The top-level flag, the top-level
 * assign, the current parallel branch and the branch-input stack are reset for every network item.
 * State is saved and restored around parallel branches, and statements gathered by an outermost
 * parallel branch are copied into Res afterwards.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    #region OperandExtensions

    /// <summary>
    /// Each extension changes the operand in place and returns the same instance, so calls can be
    /// chained, e.g. new Operand().Jump().Negation().
    /// </summary>
    public static class OperandExtensions
    {
        /// <summary>
        /// Jump and Return exclude each other: each sets its own flag, clears the other one and
        /// forces the operand type to BOOL.
        /// </summary>
        public static Operand Jump(this Operand operand)
        {
            operand.Flags.Jump   = true;
            operand.Flags.Return = false;
            operand.Type         = "BOOL";
            return operand;
        }

        public static Operand Return(this Operand operand)
        {
            operand.Flags.Jump   = false;
            operand.Flags.Return = true;
            operand.Type         = "BOOL";
            return operand;
        }

        /// <summary>
        /// Only Negation2 is set; jump, return and edge flags are left as they were.
        /// </summary>
        public static Operand Negation(this Operand operand)
        {
            (operand.Flags as IFlags2).Negation2 = true;

            return operand;
        }

        /// <summary>
        /// Rising and Falling each clear the opposite edge flag, so these two calls never leave
        /// both Rtrig and Ftrig set.
        /// </summary>
        public static Operand Rising(this Operand operand)
        {
            (operand.Flags as IFlags2).Rtrig = true;
            (operand.Flags as IFlags2).Ftrig = false;

            return operand;
        }

        public static Operand Falling(this Operand operand)
        {
            (operand.Flags as IFlags2).Rtrig = false;
            (operand.Flags as IFlags2).Ftrig = true;

            return operand;
        }
    }

    #endregion

    #region AbstractVisit

    internal abstract class AbstractNWLStructuredSnippetProvider : INWLItemVisitor2
    {
        #region fields
        protected string ObjectName             { get; private set; }

        /// <summary>
        /// True until the first node of a network item is visited; each visit reads it and then
        /// clears it, so only the root node of a tree sees true.
        /// </summary>
        private bool _bTopLevelElement;
        /// <summary>
        /// Holds the assign that is the root of the current tree, so the box directly below it can
        /// receive it as ibtaTopLevel; it is cleared before any deeper node could see it.
        /// </summary>
        private IBoxTreeAssign _ibtaTopLevel;
        /// <summary>
        /// The network being visited; IsLegacyBranch searches its split points to recognise
        /// connector references.
        /// </summary>
        private INetwork _inwCurrent;
        private SnippetParams _snippetParams;

        protected bool IsTransition             { get; private set; }
        protected bool IsPouMethod              { get; private set; }
        protected bool IsPropertyAccessor       { get; private set; }
        protected bool IsFunction               { get; private set; }
        protected bool IsParentAFunctionBlock   { get; private set; }
        protected bool IsAction                 { get; private set; }
        protected Guid GuidObject               { get; private set; }
        protected int ProjectHandle             { get; private set; }
        protected INWLLanguageModelBuilder2 Builder                     { get; private set; }
        protected ISequenceStatement Res        { get; private set; }
        /// <summary>
        /// Collects statements for a parallel branch: each branch tree gets a fresh sequence, and
        /// an outermost parallel's sequence is copied into Res by FlushSwitch.
        /// </summary>
        protected ISequenceStatement SwitchStatements   { get; set; }
        /// <summary>
        /// Set by derived processing while one branch tree is visited; the parallel visitor moves
        /// it into its list and resets it to null, so it is not counted for the next branch.
        /// </summary>
        protected IStatement ImplicitInitialization     { get; set; }
        protected IStatement IntermediateAssignment     { get; set; }

        protected IBoxTreeParallel CurrentBoxTreeParallel   { get; set; }
        protected bool MayBeConnectedToParallelBranch       { get; set; }
        protected bool IsPureWiredBranch        { get; set; }

        protected ISequenceStatement PostProcessNetwork { get; set; }
        protected bool FlagWarnings             { get; private set; }
        protected IAdapterFormatCheck Adapter   { get; private set; }
        /// <summary>
        /// A fresh stack is created for every network item; the parallel visitor peeks only when it
        /// is non-empty.
        /// </summary>
        protected LStack<IExpression> BranchInput       { get; set; }

        /// <summary>
        /// The result of the node visited most recently; callers must read it directly after
        /// visiting a child, because the next visit replaces it.
        /// </summary>
        public abstract IExpression CurrentExpression   { get; }

        #endregion

        /// <summary>
        /// Called after Process for terminators, demuxes, muxes, operands and boxes; for assigns
        /// the order depends on Common.InFixedVersionRange.
        /// </summary>
        protected abstract void Trigger(IBoxTree ibt);
        protected abstract void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression);

        #region protected 

        /// <summary>
        /// Builder wraps builder5, but Res is created directly from builder5 with no position. When
        /// owner is null, the object identity properties keep their defaults: false flags, an empty
        /// Guid, handle 0 and a null name.
        /// </summary>
        protected AbstractNWLStructuredSnippetProvider(ILanguageModelBuilder5 builder5, IObject owner, SnippetParams snippetParams)
        {
            if (builder5 == null)
            {
                throw new ArgumentNullException("builder5");
            }

            Builder = new NWLLanguageModelBuilder(builder5);
            _bTopLevelElement = true;
            _snippetParams = snippetParams;
            Adapter = new AdapterFormatCheck();


            if (owner != null)
            {
                GuidObject = owner.MetaObject.ObjectGuid;
                ProjectHandle = owner.MetaObject.ProjectHandle;
                Adapter.Initialize(ProjectHandle, GuidObject);
                // Uses |= so a warning flag that is already set is kept.
                FlagWarnings |= Adapter.ProcessCompilerVersion();

                string stName;
                bool bTransition, bPouMethod, bPropertyAccessor, bAction;
                AdIdentifyObject.GetObjectType(owner, out stName, out bTransition, out bPouMethod, out bPropertyAccessor, out bAction);
                ObjectName = stName;

                IsTransition = bTransition;
                IsPouMethod = bPouMethod;
                IsPropertyAccessor = bPropertyAccessor;
                IsAction = bAction;

                IsFunction = AdIdentifyObject.IsPOUFunction(owner);
                // The parent is only checked for transitions, methods and property accessors; for
                // other objects IsParentAFunctionBlock stays false.
                if (bTransition || bPouMethod || bPropertyAccessor)
                {
                    IsParentAFunctionBlock = AdIdentifyObject.IsMyParentAFunctionBlock(owner);
                }
            }            

            this.Res = builder5.CreateSequenceStatement((IExprementPosition)null);
        }

        #endregion

        #region INetworOBjecttVisitor

        /// <summary>
        /// Process(impl) runs before any network is visited, and networks are then visited in list
        /// order through Accept.
        /// </summary>
        public void Visit(INWLImplementationObject impl)
        {
            if (impl == null)
            {
                throw new ArgumentNullException("impl");
            }

            this.Process(impl);
            for (int i = 0; i < impl.NetworkList.Length; i++)
            {
                (impl.GetNetwork(i) as INetwork4).Accept((INWLItemVisitor)this);
            }
        }
        
        public void Visit(INetwork inw)
        {
            // A new post-processing sequence is created for every network, before the null check
            // and even for networks that are commented out.
            PostProcessNetwork = Builder.CreateSequenceStatement();
            
            if (inw == null)
            {
                throw new ArgumentNullException("inw");
            }

            _inwCurrent = inw;
            // A commented-out network gets neither Process nor PostProcess. An IL-active network
            // skips the tree walk but still gets both.
            if (!inw.OutCommented)
            {
                this.Process(inw);
                INetworkWithIL niwl = inw as INetworkWithIL;
                if (niwl == null || !niwl.ILActive)
                {
                    /// normal processing of boxtrees, wires and legacy connectors

                    for (int i = 0; i < inw.NetworkItemCount; i++)
                    {
                        // Per-item reset so that flags and branch state from the previous tree
                        // cannot leak into this one.
                        _bTopLevelElement = true;
                        _ibtaTopLevel = null;
                        CurrentBoxTreeParallel = null;

                        BranchInput = new LStack<IExpression>();
                        IBoxTree tree = inw.GetTree(i);
                        if (tree != null)
                        {
                            tree.Visit(this);
                        }
                        else
                        {
                            /// it is a split point
                            IOperand ioSplitPoint = inw.GetSplitPoint(i);
                            // A network item without a tree is a split point and is passed with
                            // bSplitPoint true.
                            this.ProcessLegacyBranch(ioSplitPoint, true);
                        }
                    }
                }

                this.PostProcess(inw);
            }
        }

        public void Visit(IILStatement iILStatement)
        {
            if (iILStatement == null)
            {
                throw new ArgumentNullException("iILStatement");
            }
            this.Process(iILStatement);
        }
        
        public void Visit(IOperand iop)
        {
            if (iop == null)
            {
                throw new ArgumentNullException("iop");
            }

            bool bIsTopLevel = _bTopLevelElement;
            _bTopLevelElement = false;

            // An operand that names a split point of the current network is a connector reference
            // and goes to ProcessLegacyBranch with bSplitPoint false instead of Process.
            if (this.IsLegacyBranch(iop))
            {
                this.ProcessLegacyBranch(iop, false);
            }
            else
            {
                this.Process(iop, bIsTopLevel);
            }
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
            if (ibtt == null)
            {
                throw new ArgumentNullException("ibtt");
            }

            // A terminator has no input, so Process always receives a null expression.
            IExpression expression = null;

            bool bIsTopLevel = _bTopLevelElement;
            _bTopLevelElement = false;

            this.Process(ibtt, expression, bIsTopLevel);

            this.Trigger(ibtt);
        }

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm == null)
            {
                throw new ArgumentNullException("ibtdm");
            }

            // A demux is never treated as top level; the flag is cleared without being read.
            _bTopLevelElement = false;

            IExpression expression = null;
            _ibtaTopLevel = null;

            if (ibtdm.Input != null)
            {
                ibtdm.Input.Visit(this);

                expression = this.CurrentExpression;
            }

            // The expression stays null when the demux has no input.
            this.Process(ibtdm, expression);

            this.Trigger(ibtdm);
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
            if (ibtm == null)
            {
                throw new ArgumentNullException("ibtm");
            }

            IExpression[] expressions = null;
            // When Merger is null, neither Process nor Trigger runs for this mux.
            if (ibtm.Merger != null)
            {
                IBoxTree[] trees = ibtm.Merger.InputItemList;

                expressions = new IExpression[trees.Length];
                for (int i = 0; i < trees.Length; i++)
                {
                    trees[i].Visit(this);
                    expressions[i] = this.CurrentExpression;
                }

                this.Process(ibtm);

                this.Trigger(ibtm);
            }                        
        }

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (ibto == null)
            {
                throw new ArgumentNullException("ibto");
            }

            // The flag is only read here; the nested Visit(IOperand) clears it. The operand is
            // visited before Process, Trigger and PostProcess run.
            bool bIsTopLevel = _bTopLevelElement;

            Visit(ibto.Operand);

            this.Process(ibto, bIsTopLevel);

            this.Trigger(ibto);

            this.PostProcess(ibto);
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            if (ibtb == null)
            {
                throw new ArgumentNullException("ibtb");
            }

            bool bIsTopLevel = _bTopLevelElement;
            _bTopLevelElement = false;

            // Takes the top-level assign and clears it, so only this box receives it and none of
            // its nested inputs do.
            IBoxTreeAssign ibtaTopLevel = _ibtaTopLevel;
            _ibtaTopLevel = null;

            bool mayBeConnectedToParallelBranch = false;

            // Example: inputs [parallel, operand] while a parallel is current gives true;
            // otherwise the value from the enclosing context is inherited.
            if (ibtb.InputItemList.Any(p => p is IBoxTreeParallel) && this.CurrentBoxTreeParallel != null)
            {
                mayBeConnectedToParallelBranch = true;
            }
            else
            {
                mayBeConnectedToParallelBranch = this.MayBeConnectedToParallelBranch;
            }

            LList<IExpression> expressions = new LList<IExpression>();
            for (int i = 0; i < ibtb.InputItemList.Length; i++)
            {
                // The flag holds only for input 0, or for every input when the call type is
                // OutputWiring. With FBCall and the example above, input 0 gets true and input 1
                // gets false.
                this.MayBeConnectedToParallelBranch = mayBeConnectedToParallelBranch && (i == 0 || ibtb.CallType==Operator.OutputWiring);
                ibtb.InputItemList[i].Visit(this);
                expressions.Add(this.CurrentExpression);
            }

            /// ibtaTopLevel can be the value 'null'
            this.Process(ibtb, expressions, ibtaTopLevel, bIsTopLevel);

            this.Trigger(ibtb);
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (ibta == null)
            {
                throw new ArgumentNullException("ibta");
            }

            bool bIsTopLevel = _bTopLevelElement;
            _bTopLevelElement = false;

            // The assign is recorded as the top-level assign only when it is the root of the
            // network item.
            if (bIsTopLevel)
            {
                _ibtaTopLevel = ibta;
            }
            else
            {
                _ibtaTopLevel = null;
            }
            bool b = Common.InFixedVersionRange;

            // When Outputs.List is null, nothing of the assign is visited, processed or triggered.
            if (ibta.Outputs.List != null)
            {
                ibta.RValue.Visit(this);

                // When Common.InFixedVersionRange is true, Trigger runs before Process; otherwise
                // it runs after Process.
                if(b)
                    this.Trigger(ibta);

                this.Process(ibta, this.CurrentExpression, bIsTopLevel);

                if (!b)
                    this.Trigger(ibta);
            }
        }

        public void Visit(IBoxTreeParallel ibtp)
        {
            if (ibtp == null)
            {
                throw new ArgumentNullException("ibtp");
            }

            bool bIsTopLevel = _bTopLevelElement;
            bool bIsGroup = false;
            _bTopLevelElement = false;

            _ibtaTopLevel = null;

            bool isNestedParallel = false;
            // The branch counts as nested when another parallel is already current.
            if (CurrentBoxTreeParallel != null && CurrentBoxTreeParallel != ibtp)
            {
                isNestedParallel = true;
            }

            LList<int> boxed = new LList<int>();
            LList<int> wired = new LList<int>();
            
            /// I need to know, if we are dealing with a purely wired branch now.
            /// That means, that all branches are purely wired.            
            IBoxTree[] bta = ibtp.Trees;

            // Each branch is classified by NWLItemBoxedAnalyzer. Example: three branches where
            // only the second has a callable box give boxed [1] and wired [0, 2], so
            // IsPureWiredBranch becomes false below.
            for (int i = 0; i < bta.Length; i++)
            {
                IBoxTree btMon = bta[i];
                NWLItemBoxedAnalyzer bt = new NWLItemBoxedAnalyzer();

                btMon.Visit(new NWLItemVisitor(bt));

                if (bt.HasCallableBox)
                {
                    boxed.Add(i);
                }
                else
                {
                    wired.Add(i);
                }
            }

            bool isPureWiredBranch = this.IsPureWiredBranch;
            if (BranchInput.Count > 0)
            {
                PeekBranchInput();
            }

            /// This is the go from top to bottom
            IExpression expressionInput = null;
            ISequenceStatement seqInputInitializations = null;
            if (ibtp.Input != null)
            {
                // Only an outermost parallel starts a new switch sequence for its input; a nested
                // one adds to the enclosing sequence.
                if (!isNestedParallel)
                {
                    this.SwitchStatements = this.Builder.CreateSequenceStatement();
                }
                ibtp.Input.Visit(this);
            }
            else if(CurrentBoxTreeParallel !=null && CurrentBoxTreeParallel.Input != null)
            {
                // Without its own input, a branch inside a parallel that has an input counts as a
                // group and takes CurrentExpression as its input expression.
                bIsGroup = true;
            }

            // Pushed after the input visit and popped after all branches, so the branch trees can
            // reach it.
            PushBranchInput(ibtp, boxed, wired);

            // Captures the statements gathered by the input before each branch replaces
            // SwitchStatements with its own sequence.
            seqInputInitializations = SwitchStatements;

            if (ibtp.Input != null || bIsGroup)
            {
                expressionInput = this.CurrentExpression;
            }

            IBoxTreeParallel ibtpBoxInput = this.CurrentBoxTreeParallel;
            /// For each item in input branch, use this expression as entry gate
            /// i.e. check with this expression

            /// Now build a parallel branch, split off one output branch at a time
            /// This is the go from bottom to top.
            /// One limitation: at this time we have only one entry point.

            /// IsPureWiredBranch should not be conserved, when we move upwards to interpret parallel branches
            IsPureWiredBranch = boxed.Count == 0;

            LList<ISequenceStatement> seqTrees = new LList<ISequenceStatement>();
            LList<IExpression> expressionTrees = new LList<IExpression>();
            LList<IStatement> seqIinit = new LList<IStatement>();
            LList<IStatement> seqIassign = new LList<IStatement>();

            // Branch trees see this parallel as current; the previous value is restored after the
            // loop.
            this.CurrentBoxTreeParallel = ibtp;

            foreach (IBoxTree ib in ibtp.Trees)
            {
                MayBeConnectedToParallelBranch = true;
                this.SwitchStatements = this.Builder.CreateSequenceStatement();
                ib.Visit(this);

                expressionTrees.Add(this.CurrentExpression);
                seqTrees.Add(this.SwitchStatements);

                if (ImplicitInitialization != null)
                {
                    seqIinit.Add(ImplicitInitialization);
                    ImplicitInitialization = null;
                }

                if (IntermediateAssignment != null)
                {
                    seqIassign.Add(IntermediateAssignment);
                    IntermediateAssignment = null;
                }
            }

            PopBranchInput();

            /// This concludes the iteration of the branches
            MayBeConnectedToParallelBranch = false;

            /// Reassemble state conditions to extent before entering into the parallel branch            
            IsPureWiredBranch = isPureWiredBranch;
            CurrentBoxTreeParallel = ibtpBoxInput;

            // Cleared so that Process receives the input statements only through seqInput.
            this.SwitchStatements = null;

            this.Process(ibtp, seqInputInitializations, expressionInput, seqTrees, expressionTrees, boxed, wired, bIsTopLevel, seqIinit, seqIassign);

            // Only the outermost parallel copies the sequence into Res; a nested one leaves it to
            // the enclosing parallel.
            if (!isNestedParallel)
            {
                this.FlushSwitch();
            }
        }

        /// <summary>
        /// Appends the statements to Res in their order and clears the sequence; does nothing when
        /// it is null.
        /// </summary>
        void FlushSwitch()
        {
            if (this.SwitchStatements != null)
            {
                foreach (var st in this.SwitchStatements.Statements)
                {
                    Res.AddStatement(st);
                }
                SwitchStatements = null;
            }
        }

        #endregion

        #region 'virtual' functions that can be overwritten in derived classes

        /// <summary>
        /// Default hooks do nothing, so derived classes override only the node kinds they need.
        /// </summary>
        protected virtual void Process(INWLImplementationObject impl) { }

        protected virtual void Process(INetwork inw) { }

        protected virtual void Process(IBoxTreeTerminator ibtt, IExpression expression, bool bIsTopLevel) { }

        protected virtual void Process(IBoxTreeDemux ibtdm, IExpression expression) { }

        protected virtual void Process(IBoxTreeMux ibtm) { }

        protected virtual void Process(IBoxTreeOperand ibto, bool bIsTopLevel) { }

        protected virtual void Process(IBoxTreeBox ibtb, IList<IExpression> expressions, IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel) { }

        protected virtual void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel) { }

        protected virtual void Process(IILStatement iILStatement) { }

        protected virtual void Process(IOperand iop, bool bIsTopLevel) { }

        protected virtual void Process(IBoxTreeParallel ibtp, ISequenceStatement seqInput, IExpression exprInput, IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees, IList<int> boxed, IList<int> wired, bool bIsTopLevel, IList<IStatement> seqInitializations, IList<IStatement> seqAssignments) { }

        protected virtual void ProcessLegacyBranch(IOperand iop, bool bSplitPoint) { }

        protected virtual void PostProcess(IBoxTreeOperand ibto) { }
       
        protected virtual void PostProcess(INetwork inw) { }
       
        protected virtual void PushBranchInput(IBoxTreeParallel ibtb, IList<int> boxed, IList<int> wired) { }

        protected virtual void PopBranchInput() { }

        protected virtual void PeekBranchInput() { }


        #endregion

        #region protected and private parameter state: identifier, box type and parameter name and associated functions
        

        /// <summary>
        /// True for blank text or for text starting with "?" after trimming, e.g. "???" or "  ?x";
        /// stText must not be null.
        /// </summary>
        protected bool IsWrongIdentifier(string stText)
        {
            return stText.Trim().StartsWith("?") || stText.Trim() == "";
        }

        protected bool IsEmptyIdentifier(string stText)
        {
            return stText.Trim() == "";
        }

        /// <summary>
        /// The "_B" prefix is checked case-sensitively on the untrimmed text, so " _B1" fails, but
        /// the match against split points is trimmed and case-insensitive, so "_B1" matches a split
        /// point "_b1 ". IL-active networks never match.
        /// </summary>
        protected bool IsLegacyBranch(IOperand iop)
        {
            string formula = iop.OperandExpr?.Trim();

            /// It is necessary to look up the network list of _this_ INetwork for identifier _B* to decide if it is a connector.
            if (iop.OperandExpr?.Length > 2 && iop.OperandExpr.Substring(0, 2) == "_B" && _inwCurrent != null)
            {
                INetworkWithIL niwl = _inwCurrent as INetworkWithIL;
                if (niwl == null || !niwl.ILActive)
                {
                    for (int i = 0; i < _inwCurrent.NetworkItemCount; i++)
                    {
                        IBoxTree ibtMon = _inwCurrent.GetTree(i);
                        IOperand ioMon = _inwCurrent.GetSplitPoint(i);
                        if (ibtMon == null && ioMon != null && ioMon.OperandExpr.Trim().ToUpperInvariant() == formula.ToUpperInvariant())
                        {
                            /// This is a connector
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        protected bool FuncOrMethod(IBoxTreeBox ibtb)
        {
            return (ibtb.CallType == Operator.FBCall || ibtb.CallType == Operator.MemberRef);
        }

        /// <summary>
        /// Only for FBCall or MemberRef calls: takes the box type after its last dot, upper-cased,
        /// and returns the first output whose trimmed name is empty or equal to it. Example:
        /// "fbA.GetValue" with outputs ["xDone", "GetValue"] gives 1; no match gives null.
        /// </summary>
        protected int? MainReturnPinIndex(IBoxTreeBox ibtb)
        {
            int? nRetVal = null;

            string[] stOutputNames = ibtb.OutputParams.Names;

            /// Return variable:
            /// Which output parameter (sometimes countless output parameters) to convert into the method call result 
            string stNameBox = ibtb.BoxType.ToUpperInvariant().Trim();
            int nLastDot = stNameBox.LastIndexOf('.');
            string stMethod = stNameBox;
            if (nLastDot >= 0)
            {
                stMethod = stNameBox.Substring(nLastDot + 1);
            }

            if (FuncOrMethod(ibtb))
            {
                for (int i = 0; i < stOutputNames.Length; i++)
                {
                    string stMon = stOutputNames[i].Trim().ToUpperInvariant();
                    if (stMon == string.Empty || stMon == stMethod)
                    {
                        nRetVal = i;
                        break;
                    }
                }
            }

            return nRetVal;
        }

        /// <summary>
        /// True only when the box declares no output names and either there is no main output index
        /// or the first connected output is null.
        /// </summary>
        protected bool InternalOutputMissing(IBoxTreeBox ibtb)
        {
            int? nRetInIndex = Common.GetBoxMainOutputIndex(ibtb);

            return 
                ibtb.OutputParams.Names.Length == 0 &&
                (nRetInIndex.HasValue == false || (ibtb.Outputs.List.Length!=0 && ibtb.Outputs.List[0] == null));
        }


        #endregion
    }

    #endregion
    
}

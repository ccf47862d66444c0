using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
	/// <summary>
	/// Base class for snippet providers that operate on the structured NWL format. 
	/// </summary>
	internal abstract class AbstractNWLStructuredSnippetProvider : INWLItemVisitor2
	{
		#region Constructor

		protected AbstractNWLStructuredSnippetProvider(ILanguageModelBuilder5 builder5, Core.Objects.IObject owner, SnippetParams snippetParams) 
		{
			if (builder5 == null)
				throw new ArgumentNullException("builder5");

			Builder = new NWLLanguageModelBuilder(builder5);
			_bTopLevelElement	=	true;

			_snippetParams = snippetParams;

			_adapter = new AdapterFormatCheck();
			// Without an owner the adapter is not initialized and the object-type flags keep their
			// false or null defaults.
			if (owner != null)
			{
				_guidObject			=	owner.MetaObject.ObjectGuid;
				_nProjectHandle		=	owner.MetaObject.ProjectHandle;
				_adapter.Initialize(_nProjectHandle, _guidObject);
				// The compiler-version check may set the warning flag that WarningsOccured reports
				// later.
				_adapter.ProcessCompilerVersion(ref _bFlagWarnings);
				string stActionName;
				bool	bIsTransition;
				bool bIsPouMethod;
				bool bIsPropertyAccessor;

				AdIdentifyObject.GetObjectType(owner, out stActionName, out bIsTransition, out bIsPouMethod, out bIsPropertyAccessor);
				_stActionName		= stActionName;
				_bTransition		= bIsTransition;
				_bPouMethod			= bIsPouMethod;
				_bPropertyAccessor	= bIsPropertyAccessor;
				_bFunction			= AdIdentifyObject.IsPOUFunction(owner);
			}

			// The result sequence is created with the raw builder, while everything else uses the
			// wrapping NWL builder.
			_result = builder5.CreateSequenceStatement(null);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The language model builder.
		/// </summary>
		protected INWLLanguageModelBuilder2 Builder { get; set; }

		/// <summary>
		/// An implicit initialization of a parallel fork/join.
		/// </summary>
		protected IStatement ImplicitInitialization { get; set; }

		/// <summary>
		/// Currently the intermediate result used when inputs are evaluated in a reversed order.
		/// </summary>
		protected IStatement IntermediateAssignment { get; set; }

		/// <summary>
		/// Action name. 
		/// </summary>
		protected string ActionName 
		{ 
			get	
			{ 
				string sActionName = _stActionName;
				return sActionName;	
			} 
		}

		/// <summary>
		/// True if current NWL code is relevant to a transition.
		/// </summary>
		protected bool IsTransition
		{
			get
			{
				bool bIsTransition = _bTransition;
				return bIsTransition;
			}
		}

		/// <summary>
		/// True if current NWL code is relevant to a method.
		/// </summary>
		protected bool IsPouMethod
		{
			get
			{
				bool bIsPouMethod = _bPouMethod;
				return bIsPouMethod;
			}
		}

		/// <summary>
		/// True if current NWL code is relevant to a property accessor.
		/// </summary>
		protected bool IsPropertyAccessor
		{
			get
			{
				bool bIsPropertyAccessor = _bPropertyAccessor;
				return bIsPropertyAccessor;
			}
		}

		/// <summary>
		/// True if the calling pou is a function.
		/// </summary>
		protected bool IsFunction
		{
			get
			{
				bool bIsFunction = _bFunction;
				return bIsFunction;
			}
		}

		/// <summary>
		/// Use this property to access the resulting sequence statement from derived classes. 
		/// </summary>
		protected ISequenceStatement ResultBase
		{
			get
			{ 
				ISequenceStatement result = _result;
				return result;	
			}
		}

		/// <summary>
		/// If no result base is used or a valid sequence to contain the switch statement.
		/// </summary>
		protected ISequenceStatement SwitchStatements
		{
			get
			{
				ISequenceStatement sequenceStatement = _switchStatements;
				return sequenceStatement;
			}
			set
			{
				_switchStatements = value;
			}
		}

		/// <summary>
		/// Provides access to any active parallel branch structure if any exists.
		/// </summary>
		protected IBoxTreeParallel ActiveBoxTreeParallel
		{
			get
			{
				IBoxTreeParallel ibtp = _ibtpActive;
				return ibtp;
			}
		}

		/// <summary>
		/// May be connected to a parallel branch of NWL objects.
		/// </summary>
		protected bool CanMaybeConnectedToParallelBranch
		{
			get
			{
				bool bMayBeConnected = _bMayBeConnectedToParallelBranch;
				return bMayBeConnected;
			}
		}

		/// <summary>
		/// Indicates that the parent NWL object is a pure wired parallel branch.
		/// </summary>
		protected bool IsPureWiredBranch
		{
			get
			{
				bool ret = _bPureWiredBranch;
				return ret;
			}
		}

		/// <summary>
		/// Access to the post process seq statement.
		/// </summary>
		protected ISequenceStatement PostProcessNetwork
		{
			get
			{
				ISequenceStatement seq = _seqPostProcessNetwork;
				return seq;
			}
		}

		protected bool WarningsOccured
		{
			get
			{
				bool	bFlag = _bFlagWarnings;
				return bFlag;
			}
		}

		protected IAdapterFormatCheck Adapter
		{
			get
			{
				IAdapterFormatCheck adapter = _adapter;
				return adapter;
			}
		}

		#endregion

		#region INWLItemVisitor2 Members

		/// <summary>
		/// Visit an implementation object.
		/// </summary>
		public void Visit(INWLImplementationObject impl)
		{
			if (impl == null)
				throw new ArgumentNullException("impl");

			Process(impl);

			// The loop bound comes from NetworkList, while the items are fetched through
			// GetNetwork; both have to describe the same list.
			for (int n = 0; n < impl.NetworkList.Length; n++)
			{
				INetwork inw = impl.GetNetwork(n);
				((INetwork4)inw).Accept(this);
			}
		}

		/// <summary>
		/// Visit a network.
		/// </summary>
		public void Visit(INetwork inw)
		{
			// A new post-process sequence is made for every network before the null check, so each
			// network starts with an empty one.
			_seqPostProcessNetwork = Builder.CreateSequenceStatement();

			if (inw == null)
				throw new ArgumentNullException("inw");

			_inwCurrent = inw;

			if (!inw.OutCommented)
			{
				// Raise some hook.
				Process(inw);

				// An IL network does not support multiple or graphically connected fields.
				INetworkWithIL netWithIL = inw as INetworkWithIL;
				// IL networks skip the graphical walk; PostProcess still runs for them.
				// Out-commented networks run no hook at all.
				if (netWithIL == null || !netWithIL.ILActive)
				{
					for (int n = 0; n < inw.NetworkItemCount; n++)
					{
						// Top-level state and the active parallel are reset for every network
						// item, so nothing carries over from one tree to the next.
						_bTopLevelElement = true;
						_ibtaTopLevel = null;
						_ibtpActive = null;

						IBoxTree ib = inw.GetTree(n);
						if (ib != null)
						{
							ib.Visit(this);
						}
						else
						{
							IOperand iop = inw.GetSplitPoint(n);
							ProcessLegacyBranch(iop, true);
						}
					}
				}

				PostProcess(inw);
			}
		}

		/// <summary>
		/// Visit a IL statement.
		/// </summary>
		public void Visit(IILStatement iILStatement)
		{
			if (iILStatement == null)
				throw new ArgumentNullException("iILStatement");

			Process(iILStatement);
		}

		/// <summary>
		/// Visit a IL operand. 
		/// </summary>
		public void Visit(IOperand iop)
		{
			if (iop == null)
				throw new ArgumentNullException("iop");

			// the left most element always forms a vertical line
			bool bWasTopLevelElement = _bTopLevelElement;
			_bTopLevelElement = false;

			// Operands that only name a split point of the current network go to the legacy-branch
			// hook and not to the operand hook.
			if (IsLegacyBranch(iop))
			{
				ProcessLegacyBranch(iop, false);
			}
			else
			{
				Process(iop, bWasTopLevelElement);
			}
		}

		/// <summary>
		/// Visit a box tree terminator.
		/// </summary>
		public void Visit(IBoxTreeTerminator ibtt)
		{
			if (ibtt == null)
				throw new ArgumentNullException("ibtt");

			IExpression expression = null;

			bool bWasTopLevelElement = _bTopLevelElement;
			_bTopLevelElement = false;

			Process(ibtt, expression, bWasTopLevelElement);

			Trigger(ibtt);
		}

		/// <summary>
		/// Visit a de-muxed input.
		/// </summary>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (ibtdm == null)
				throw new ArgumentNullException("ibtdm");

			// the left most element definitively belongs to a vertical line
			_bTopLevelElement = false;

			IExpression inptExpr = null;
			_ibtaTopLevel = null;

			if (ibtdm.Input != null)
			{
				ibtdm.Input.Visit(this);
				// The input is visited first, so CurrentExpression holds its expression when the
				// demux hook runs; with no input the hook gets null.
				inptExpr = CurrentExpression;
			}

			Process(ibtdm, inptExpr);

			Trigger(ibtdm);
		}

		/// <summary>
		/// Visit a muxed tree.
		/// </summary>
		public void VisitMux(IBoxTreeMux ibtm)
		{
			if (ibtm == null)
				throw new ArgumentNullException("ibtm");

			IExpression[] outExpressions = null;

			// A mux without a merger runs no hook and no trigger.
			if (ibtm.Merger != null)
			{
				IBoxTree[] itemList = ibtm.Merger.InputItemList;
				outExpressions = new IExpression[itemList.Length];

				for (int i = 0; i < itemList.Length; i++)
				{
					itemList[i].Visit(this);
					outExpressions[i] = CurrentExpression;
				}

				Process(ibtm);

				Trigger(ibtm);
			}
		}
	
		/// <summary>
		/// Visit an IBoxTreeOperand.
		/// </summary>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (ibto == null)
				throw new ArgumentNullException("ibto");

			bool bWasTopLevelElement = _bTopLevelElement;

			// Visit the operand
			Visit(ibto.Operand);

			// Handle
			Process(ibto, bWasTopLevelElement);

			Trigger(ibto);

			PostProcess(ibto);
		}

		/// <summary>
		/// Visit an IBoxTreeBox.
		/// </summary>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (ibtb == null)
				throw new ArgumentNullException("ibtb");

			// Cache some state.
			bool bWasTopLevelElement = _bTopLevelElement;
			_bTopLevelElement = false;

			// The top-level assign is handed to this box's hook and cleared before the inputs are
			// visited, so boxes nested in the inputs never take it for their own.
			IBoxTreeAssign ibtaTopLevel = _ibtaTopLevel;
			_ibtaTopLevel = null;

			bool bMayBeConnectedToParallelBranch = _bMayBeConnectedToParallelBranch;

			LList<IExpression> inputs = new LList<IExpression>();
			for (int i = 0; i < ibtb.InputItemList.Length; i++)
			{
				// probably connected to parallel branches
				_bMayBeConnectedToParallelBranch = bMayBeConnectedToParallelBranch && (i == 0);

				// cascade input expressions
				ibtb.InputItemList[i].Visit(this);
				inputs.Add(CurrentExpression);
			}

			Process(ibtb, inputs, ibtaTopLevel, bWasTopLevelElement);

			Trigger(ibtb);
		}

		/// <summary>
		/// Visit an IBoxTreeAssign.
		/// </summary>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (ibta == null)
				throw new ArgumentNullException("ibta");

			// Cache some state.
			bool bWasTopLevelElement = _bTopLevelElement;
			_bTopLevelElement = false;

			// Only an assign that is the first element of a tree is kept as top-level, so a
			// following box can find out it is wired straight to that assign.
			if (bWasTopLevelElement)
				_ibtaTopLevel = ibta;
			else
				_ibtaTopLevel = null;

			bool fInFixedVersionRange	=	Common.InFixedVersionRange;

			// Handle only real assigns.
			if (ibta.Outputs.List != null)
			{
				ibta.RValue.Visit(this);

				// The order of Trigger and Process for an assign depends on
				// Common.InFixedVersionRange: inside the range Trigger runs first, otherwise it
				// runs after Process. Exactly one Trigger call happens for each real assign.
				if (fInFixedVersionRange)
					Trigger(ibta);

				Process(ibta, CurrentExpression, bWasTopLevelElement);

				if (!fInFixedVersionRange)
					Trigger(ibta);
			}
		}

		/// <summary>
		/// Visit a box tree parallel.
		/// </summary>
		public void Visit(IBoxTreeParallel ibtp)
		{
			if (ibtp == null)
				throw new ArgumentNullException("ibtp");

			// Cache some state.
			bool bWasTopLevelElement = _bTopLevelElement;
			_bTopLevelElement = false;

			_ibtaTopLevel = null;

			IExpression exprInput = null;
			ISequenceStatement seqInput = null;

			if (ibtp.Input != null)
			{
				_switchStatements = Builder.CreateSequenceStatement();
				ibtp.Input.Visit(this);
			}

			seqInput = _switchStatements;

			if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
			{
				if (ibtp.Input != null)
				{
					exprInput = CurrentExpression;
				}
			}
			else
			{
				exprInput = CurrentExpression;
			}

			// branch classification
			LList<int> boxed = new LList<int>();
			LList<int> wired = new LList<int>();

			IBoxTree[] trees = ibtp.Trees;
			// Branches go by index into the boxed or wired list; a branch with at least one
			// callable box is boxed. When no branch is boxed, the parallel counts as pure wired.
			for (int i = 0; i < trees.Length; i++)
			{
				IBoxTree tree = trees[i];
				NWLItemBoxedAnalyzer analyzer = new NWLItemBoxedAnalyzer();
				tree.Visit(new NWLItemVisitor(analyzer));
				if (analyzer.HasCallableBox)
					boxed.Add(i);
				else
					wired.Add(i);
			}

			// Evaluate branches
			bool bWasPureWiredBranch = _bPureWiredBranch;

			// The active parallel and the pure-wired flag are saved here and restored after the
			// branches, so a nested parallel does not leave its own state behind for the enclosing
			// one.
			IBoxTreeParallel ibtpSaveActive = _ibtpActive;
			_bPureWiredBranch = boxed.Count == 0;

			LList<ISequenceStatement> seqs   = new LList<ISequenceStatement>();
			LList<IExpression>   expr = new LList<IExpression>();
			LList<IStatement> seqInitializations = new LList<IStatement>();
			LList<IStatement> seqAssignments = new LList<IStatement>();

			bool	bSubordinateParallel	=	false;

			// A parallel reached while another one is active is nested; it then leaves its switch
			// statements for the outer parallel, which flushes them into the result once it is
			// done.
			if (_ibtpActive != null && (_ibtpActive != ibtp))
			{
				bSubordinateParallel	=	true;		// translate must supress some output for sub-ordinate parallel
			}

			_ibtpActive = ibtp;

			// Each branch gets a fresh switch sequence and the parallel-branch flag is set again,
			// because visiting the previous branch may have cleared or changed both.
			foreach (IBoxTree tree in ibtp.Trees)
			{
				_bMayBeConnectedToParallelBranch = true;
				_switchStatements = Builder.CreateSequenceStatement();
				tree.Visit(this);

				expr.Add(CurrentExpression);
				seqs.Add(_switchStatements);

				// Implicit initializations and intermediate assignments left by a branch are
				// collected and reset to null, so the next branch starts without them and none is
				// added twice.
				if (ImplicitInitialization != null)
				{
					seqInitializations.Add(ImplicitInitialization);
					ImplicitInitialization = null;
				}

				if (IntermediateAssignment != null)
				{
					seqAssignments.Add(IntermediateAssignment);
					IntermediateAssignment = null;
				}
			}

			// Evaluate Branch Merger
			_bMayBeConnectedToParallelBranch = false;
			_bPureWiredBranch = bWasPureWiredBranch;
			_ibtpActive = ibtpSaveActive;

			// The last branch's sequence is dropped before the hook runs, so FlushSwitch adds only
			// what the hook stores in SwitchStatements.
			_switchStatements = null;

			Process(ibtp, seqInput, exprInput, seqs, expr, boxed, wired, bWasTopLevelElement,
				seqInitializations, seqAssignments);

			if (!bSubordinateParallel)
			{
				FlushSwitch();
			}
		}

		/// <summary>
		/// Moves the pending switch statements into the result in order, then clears them so they
		/// cannot be added a second time.
		/// </summary>
		private void FlushSwitch()
		{
			if (_switchStatements != null)
			{
				foreach (IStatement stm in _switchStatements.Statements)
				{
					_result.AddStatement(stm);
				}

				_switchStatements = null;
			}
		}

		#endregion

		#region Protected Abstract Methods & Properties

		/// <summary>
		/// Returns the current expression should be the last one visited using the IBoxTree visitor mechanism.
		/// </summary>
		public abstract IExpression CurrentExpression { get; }

		/// <summary>
		/// Trigger a post call for a given NWL item.
		/// </summary>
		protected abstract void Trigger(IBoxTree ibt);

		/// <summary>
		/// Trigger a post call for a given NWL item with input expression.
		/// </summary>
		protected abstract void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression);

		#endregion

		#region Protected Methods (Hooks - Further Processing)

		/// <summary>
		/// Hook to process the implementation object.
		/// </summary>
		protected virtual void Process(INWLImplementationObject impl)
		{}

		/// <summary>
		/// Hook to process the network.
		/// </summary>
		protected virtual void Process(INetwork inw)
		{}

		/// <summary>
		/// Hook to process a box tree terminator.
		/// </summary>
		protected virtual void Process(IBoxTreeTerminator ibtt, IExpression expression, bool bIsTopLevel)
		{}

		/// <summary>
		/// Hook to process a de-muxed box tree.
		/// </summary>
		protected virtual void Process(IBoxTreeDemux ibtdm, IExpression expression)
		{}

		/// <summary>
		/// Hook to process a muxed box tree.
		/// </summary>
		protected virtual void Process(IBoxTreeMux ibtm)
		{}

		/// <summary>
		/// Hook to process a box tree operand.
		/// </summary>
		protected virtual void Process(IBoxTreeOperand ibto, bool bIsTopLevel)
		{}

		/// <summary>
		/// Hook to process a box tree box.
		/// </summary>
		/// <param name="ibtb"></param>
		/// <param name="expressions">Null entries denote missing inputs.</param>
		/// <param name="ibtaTopLevel">Functions, methods and operators are directly wired to an assign object.</param>
		/// <param name="bIsTopLevel"></param>
		protected virtual void Process(IBoxTreeBox ibtb, IList<IExpression> expressions, IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel)
		{}

		/// <summary>
		/// Hook to process a box tree assign.
		/// </summary>
		protected virtual void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
		{}

		/// <summary>
		/// Hook to process a IL statement.
		/// </summary>
		protected virtual void Process(IILStatement iILStatement)
		{}

		/// <summary>
		/// Hook to process a IL operand.
		/// </summary>
		protected virtual void Process(IOperand iop, bool bIsTopLevel)
		{}

		/// <summary>
		/// Hook to process a box tree parallel (fork/join) branch.
		/// </summary>
		protected virtual void Process(IBoxTreeParallel ibtp, ISequenceStatement seqInput, IExpression exprInput, 
			IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees, 
			IList<int> boxed, IList<int> wired, bool bIsTopLevel, 
			IList<IStatement> seqInitializations, IList<IStatement> seqAssignments)
		{}

		/// <summary>
		/// Hook to process a legacy branch (split point).
		/// </summary>
		protected virtual void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
		{}

		/// <summary>
		/// Hook to process a box tree operand right before leaving.
		/// </summary>
		protected virtual void PostProcess(IBoxTreeOperand ibto)
		{}

		/// <summary>
		/// Hook to process a network right before leaving.
		/// </summary>
		protected virtual void PostProcess(INetwork inw)
		{}

		#endregion

		#region Protected Methods (Utilities)

		/// <summary>
		/// Whether a given string is a wrong identifier.
		/// </summary>
		protected bool IsWrongIdentifier(string stText)
		{
			// Blank text and text starting with "?" after trimming both count as wrong
			// identifiers. Null text throws.
			bool bWrongId = stText.Trim().StartsWith("?") || stText.Trim() == "";
			return bWrongId;
		}

		/// <summary>
		/// Whether a given string is an empty identifier.
		/// </summary>
		protected bool IsEmptyIdentifier(string stText)
		{
			bool bEmptyId = stText.Trim() == "";
			return bEmptyId;
		}

		/// <summary>
		/// Whether a given operand merely depicts a branch marker.
		/// </summary>
		protected bool IsLegacyBranch(IOperand iop)
		{
			string stuOpExpr = iop.OperandExpr.Trim();
			// Only operands starting with "_B" and longer than two characters are checked. They
			// count as branch markers only when they equal, ignoring case and surrounding blanks,
			// the split point of a network item that has no tree, and only when the network is not
			// in IL mode.
			if (iop.OperandExpr.Length > 2 && iop.OperandExpr.Substring(0, 2) == "_B")
			{
				// This is some branch detail. Compare to split points for confirmation.
				if (_inwCurrent != null)
				{
					INetworkWithIL netWithIL = _inwCurrent as INetworkWithIL;
					if (netWithIL == null || !netWithIL.ILActive)
					{
						// Compare to split points.
						for (int i = 0; i < _inwCurrent.NetworkItemCount; i++)
						{
							IBoxTree ibt = _inwCurrent.GetTree(i);
							IOperand iops = _inwCurrent.GetSplitPoint(i);
							if (ibt == null && iops != null)
							{
								if (iops.OperandExpr.Trim().ToUpperInvariant() == stuOpExpr.ToUpperInvariant())
									return true;
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Indicates whether a given box tree box is either a function or a method.
		/// </summary>
		protected bool FuncOrMethod(IBoxTreeBox ibtb)
		{
			bool		bRet	=	ibtb.CallType == Operator.FUNCTION_CALL || ibtb.CallType == Operator.METHOD_OR_FB_CALL;
			return	bRet;
		}

		/// <summary>
		/// Query the main output parameter.
		/// </summary>
		protected int? MainReturnPinIndex(IBoxTreeBox ibtb)
		{
			int? ipi = null;
			string[] names = ibtb.OutputParams.Names;

			string stBoxType	=	ibtb.BoxType.ToUpperInvariant().Trim();
			int dotPos = stBoxType.LastIndexOf('.');

			string boxType	=	stBoxType;

			if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 10))
			{
				if (dotPos >= 0)
				{
					boxType = stBoxType.Substring(dotPos + 1);
				}
			}
			else
			{
				dotPos	=	Math.Max(dotPos, 0);		// always mask detail
				boxType = stBoxType.Substring(dotPos);
			}

			// Functions and methods identify the main return value slightly different.
			if (FuncOrMethod(ibtb))
			{
				// Compare with box types.
				for (int n = 0; n < names.Length; n++)
				{
					string	stParamName	=	names[n].Trim();

					if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 10))
					{
						stParamName	=	stParamName.ToUpperInvariant();
					}

					if (stParamName == string.Empty || stParamName == boxType)
					{
						ipi = n;
						break;
					}
				}
			}

			return ipi;
		}

		/// <summary>
		/// Whether a given box tree box is lacking an internal box wire.
		/// </summary>
		protected bool InternalOutputMissing(IBoxTreeBox ibtb)
		{
			int? nMainOutputIndex = Common.GetBoxMainOutputIndex(ibtb);
			// A box counts as missing its internal output only when it has no output names and
			// either has no main output index or has an unconnected first output.
			bool bMissing = ibtb.OutputParams.Names.Length == 0 &&
					(nMainOutputIndex == null ||
					(ibtb.Outputs.List.Length != 0 && ibtb.Outputs.List[0] == null));

			return bMissing;
		}

		#endregion

		#region Fields

		private string _stActionName = null;

		private bool _bTransition	=	false;
		private bool _bPouMethod	=	false;
		private bool _bPropertyAccessor = false;
		private bool _bFunction		=	false;
		private Guid _guidObject	=	Guid.Empty;

		private ISequenceStatement _result;

		private bool _bTopLevelElement;

		private INetwork _inwCurrent;

		private ISequenceStatement _switchStatements = null;
		private IBoxTreeParallel _ibtpActive = null;
		private bool _bMayBeConnectedToParallelBranch = false;

		private bool _bPureWiredBranch = false;

		private IBoxTreeAssign _ibtaTopLevel = null;

		private ISequenceStatement _seqPostProcessNetwork	=	null;

		// simple warning check (counter would be more intuitive)
		private bool	_bFlagWarnings	=	false;
		private int		_nProjectHandle	=	-1;

		private IAdapterFormatCheck	_adapter = null;

		private SnippetParams			_snippetParams;

		#endregion
	}
}

/*
 * Adds timing calls to a parsed ST statement tree of one compiled POU. It walks the tree as a
 * visitor and puts a parsed and typified call to __stoptiming on the POU's __PRF_ object just
 * before each RETURN it reaches. Sequence statements push themselves onto a stack while their
 * statements are visited. This lets the insertion step find the sequence that directly holds the
 * RETURN. Statements reports how many RETURNs were found in their sequence.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TaskEditor {
	/// <summary>
	/// timing visitor, instruments an st parsetree
	/// </summary>
	public class TimingVisitor : IExprVisitor {
		#region private fields
		private int _count;
		private ICompiledPOU _compiledPOU;
		private Guid _appGuid;
		/// <summary>
		/// Holds the sequences that enclose the current node; the top is the innermost one.
		/// InstrumentStatement peeks it, so a RETURN is only handled while a sequence visit is in
		/// progress.
		/// </summary>
		private Stack _stack = new Stack();
		#endregion

		#region construction
		public TimingVisitor(Guid ApplicationGuid, ICompiledPOU compiledPOU) {
			_count = 0;
			_compiledPOU = compiledPOU;
			_appGuid = ApplicationGuid;
		}
		#endregion

		public int Statements {
			get {return _count;}
		}

		#region IExprVisitor Members
		
		/// <summary>
		/// WHILE and REPEAT bodies are not entered, so RETURNs inside them get no timing call. The
		/// same holds for CASE at visit(ICaseStatement).
		/// </summary>
		public void visit(IWhileStatement whilst) {
			//ignore
		}

		public void visit(IRepeatStatement repeat) {
			//ignore
		}
		
		/// <summary>
		/// Only the loop body is walked; the bounds are expressions and hold no statements.
		/// </summary>
		public void visit(IForStatement forloop) {
			if (forloop.Controlled != null)
				forloop.Controlled.AcceptVisitor(this);
		}

		public void visit(IExitStatement exit) {
			//ignore
		}

		public void visit(IContinueStatement cont) {
			//ignore
		}

		/// <summary>
		/// The push and pop bracket the child visits, so nested sequences stack up and unwind in
		/// order.
		/// </summary>
		public void visit(ISequenceStatement seq) {
			_stack.Push(seq);
			foreach(IStatement stmt in seq.Statements)
				stmt.AcceptVisitor(this);
			_stack.Pop();
		}

		public void visit(IAssignmentExpression assign) {
			//ignore
		}
		
		/// <summary>
		/// Visits the THEN branch, each ELSIF body and the ELSE branch, so a RETURN in any branch
		/// is reached.
		/// </summary>
		public void visit(IIfStatement ifst) {
			if (ifst.IfThen != null)
				ifst.IfThen.AcceptVisitor(this);
			if (ifst.ElseIf != null)
				foreach (IElseIf elseif in ifst.ElseIf)
					elseif.Controlled.AcceptVisitor(this);
			if (ifst.IfElse != null)
				ifst.IfElse.AcceptVisitor(this);
		}

		/// <summary>
		/// RETURN is the only statement that gets instrumented.
		/// </summary>
		public void visit(IReturnStatement returnst) {
			InstrumentStatement(returnst);
		}

		public void visit(IJumpStatement gotost) {
			//ignore
		}

		public void visit(ILabelStatement label) {
			//ignore
		}

		public void visit(ICommentStatement comment) {
			//ignore
		}

		public void visit(IPragmaStatement pragma) {
			//ignore
		}

		public void visit(IExpressionStatement expstat) {
			//ignore
		}

		public void visit(ICallExpression call) {
			//ignore
		}

		public void visit(IOperatorExpression op) {
			//ignore
		}

		public void visit(IConversionExpression conv) {
			//ignore
		}

		public void visit(IThisExpression thisexp) {
			//ignore
		}

		public void visit(IBaseExpression baseexp) {
			//ignore
		}

		public void visit(ILiteralExpression literal) {
			//ignore
		}

		public void visit(IAddressExpression address) {
			//ignore
		}

		public void visit(IVariableExpression variable) {
			//ignore
		}

		public void visit(IIndexAccessExpression indexaccess) {
			//ignore
		}

		public void visit(ICompoAccessExpression compo) {
			//ignore
		}

		public void visit(IDeRefAccessExpression deref) {
			//ignore
		}

		public void visit(IGlobalScopeExpression globexp) {
			//ignore
		}

		public void visit(IEmptyStatement empty) {
			//ignore
		}

		public void visit(ICaseRangeExpression caserange) {
			//ignore
		}

		public void visit(ICaseLabelStatement caselabel) {
			//ignore
		}

		public void visit(ICaseStatement casest) {
			//ignore
		}

		public void visit(IBreakPointStatement bpstate) {
			//ignore
		}

		public void visit(IDefineReference defref) {
			//ignore
		}

		public void visit(IVariableReference varref) {
			//ignore
		}

		public void visit(ITypeReference typeref) {
			//ignore
		}

		public void visit(IPouReference pouref) {
			//ignore
		}

		public void visit(IDefinedExpression defexp) {
			//ignore
		}

		public void visit(IPragmaOperatorExpression popexp) {
			//ignore
		}

		public void visit(IPragmaIfStatement pifst) {
			//ignore
		}

		public void visit(IDefineStatement defstate) {
			//ignore
		}

		public void visit(IHasTypeExpression hastype) {
			//ignore
		}

		public void visit(IHasAttributeExpression hasattribute) {
			//ignore
		}

		public void visit(IHasValueExpression hasvalue) {
			//ignore
		}

		public void visit(IPragmaAssertion assertion) {
			//ignore
		}
		#endregion
		#region privat methods
		/// <summary>
		/// Finds where stmt sits in the innermost sequence, builds the stop-timing call from text,
		/// then inserts it at that position.
		/// </summary>
		private void InstrumentStatement(IExprement stmt) {
			// instrument the sequence with __stopTiming() before the statement
			ISequenceStatement seq = (ISequenceStatement) _stack.Peek();
			// nIndex trails the loop by one. If stmt is first, nInsertIndex is -1+1 = 0. If it is
			// third, nIndex has reached 1, so nInsertIndex is 2. In both cases that is stmt's own
			// position.
			int nIndex = -1;
			int nInsertIndex = -1;
			foreach(IStatement s in seq.Statements) {
				if ((object)s == (object)stmt) {
					nInsertIndex = nIndex + 1;
					break;
				}
				nIndex++;
			}
			// If stmt is not a direct member of the innermost sequence, nothing is inserted and
			// nothing is counted.
			if (seq == null || nInsertIndex < 0)
				return;
			string text = "{implicit on}" + "__PRF_" + _compiledPOU.Name + ".__stoptiming();" + "{implicit off}";
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(text, false, false, true, false);
			IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
			ISequenceStatement callSeq = parser.ParseStatement() as ISequenceStatement;
			// The call is typified against the application and the POU's signature, so the
			// inserted node is resolved like the parsed code around it.
			IExpressionTypifier typifier = APEnvironment.LanguageModelMgr.CreateTypifier(_appGuid, _compiledPOU.SignatureId);
			typifier.TypifyStatement(callSeq);

		    // Inserting at stmt's own index moves the RETURN one place on, so the call runs just
		    // before it.
		    if (callSeq != null)
				seq.InsertStatement(nInsertIndex, callSeq);
			_count++;
		}
		#endregion
	}
}

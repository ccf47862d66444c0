/*
 * Walks a compiled POU's parse tree and gathers the source positions and lengths where breakpoints
 * may be placed; Run returns them as two parallel arrays. Most visit methods only recurse.
 * Statements call CollectBreakpoint after their children, so an inner statement's entry comes
 * before that of the statement enclosing it. Some compound statements also record sub-expressions,
 * gated by the enclosing statement's flag. When the POU has a BreakpointList, only positions found
 * in it are kept. An explicit breakpoint statement suppresses the next statement-level entry
 * through _skipNext.
 */
namespace PELTELOR.ElreVia.Breakpoints {
	using System;
	using System.Diagnostics;
	using System.Collections;

	using PELTELOR.ElreVia.Core.Forms;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Target;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.Core.Imaging;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Breakpoints;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.OnlineCommands;

	internal class BreakpointCollector: IExprVisitor {
		/// <summary>
		/// Every add to _positionList is paired with an add to _lengthList, so index i in one
		/// belongs to index i in the other.
		/// </summary>
		ArrayList _positionList = new ArrayList();
		ArrayList _lengthList = new ArrayList();
		/// <summary>
		/// Set by an explicit breakpoint statement and cleared by the next CollectBreakpoint call,
		/// whichever statement makes it; CollectNonStatementBreakpoint neither reads nor clears it.
		/// </summary>
		bool _skipNext = false;
		ICompiledPOU _cpou = null;

		/// <summary>
		/// Private, so instances come only from Run, which sets _cpou before traversal.
		/// </summary>
		private BreakpointCollector() {
		}

		/// <summary>
		/// A null POU or a null ParseTree yields two empty arrays, not null; both arrays always
		/// have equal length and keep collection order.
		/// </summary>
		public static void Run(ICompiledPOU compiledPOU, out long[] positions, out int[] lengths)
		{
			BreakpointCollector collector = new BreakpointCollector();
			collector._cpou = compiledPOU;
			if (compiledPOU != null && compiledPOU.ParseTree != null)
			{
				compiledPOU.ParseTree.AcceptVisitor(collector);
			}
			positions = new long[collector._positionList.Count];
			collector._positionList.CopyTo(positions);
			lengths = new int[collector._lengthList.Count];
			collector._lengthList.CopyTo(lengths);
		}

		#region IExprVisitor Members

		/// <summary>
		/// Leaf expressions and references contain no statements, so they add nothing.
		/// </summary>
		public void visit(IVariableExpression variable) {
		}

		public void visit(IAddressExpression address) {
		}

		public void visit(ILiteralExpression literal) {
		}

		public void visit(IBaseExpression baseexp) {
		}

		public void visit(IThisExpression thisexp) {
		}

		public void visit(ICommentStatement comment) {
		}

		/// <summary>
		/// Records BPPosition directly, bypassing the flag and BreakpointList checks that
		/// CollectBreakpoint applies; the length comes from the statement's Position.
		/// </summary>
		public void visit(IBreakPointStatement bpstate) {
			_positionList.Add(bpstate.BPPosition);
			_lengthList.Add((int)bpstate.Position.Length);

			// skip the next statement
			// (in return br1;, the br statement is also marked as breakpoint)

			_skipNext = true;
		}

		public void visit(IEmptyStatement empty) {
			CollectBreakpoint(empty);
		}

		public void visit(IPragmaStatement pragma) {
		}

		public void visit(ILabelStatement label) {
			CollectBreakpoint(label);
		}

		public void visit(IContinueStatement cont) {
			CollectBreakpoint(cont);
		}

		public void visit(IExitStatement exit) {
			CollectBreakpoint(exit);
		}

		/// <summary>
		/// Branch entries depend on the CASE statement's flag, not the branch's own. Each branch's
		/// inner entries are added before the branch itself, and the CASE statement is recorded
		/// last.
		/// </summary>
		public void visit(ICaseStatement casest) {
			casest.Switch.AcceptVisitor(this);
			foreach (ICase c in casest.Cases) {
				c.Label.AcceptVisitor(this);
				c.Controlled.AcceptVisitor(this);
				CollectNonStatementBreakpoint(c.Controlled, casest);
			}
			if (casest.Else != null) {
				casest.Else.AcceptVisitor(this);
				CollectNonStatementBreakpoint(casest.Else, casest);
			}
			CollectBreakpoint(casest);
		}

		public void visit(ICaseLabelStatement caselabel) {
			foreach (IExpression casexp in caselabel.cases) {
				casexp.AcceptVisitor(this);
			}
			CollectBreakpoint(caselabel);
		}

		public void visit(ICaseRangeExpression caserange) {
			caserange.Low.AcceptVisitor(this);
			caserange.High.AcceptVisitor(this);
		}

		public void visit(IGlobalScopeExpression globexp) {
			globexp.Base.AcceptVisitor(this);
		}

		public void visit(IDeRefAccessExpression deref) {
			deref.Base.AcceptVisitor(this);
		}

		public void visit(ICompoAccessExpression compo) {
			compo.Left.AcceptVisitor(this);
			compo.Right.AcceptVisitor(this);
		}

		public void visit(IIndexAccessExpression indexaccess) {
			indexaccess.Var.AcceptVisitor(this);
			foreach (IExpression access in indexaccess.Accesses) {
				access.AcceptVisitor(this);
			}
		}

		public void visit(IConversionExpression conv) {
			conv.Exp.AcceptVisitor(this);
		}

		public void visit(IOperatorExpression op) {
			foreach (IExpression operand in op.Operands) {
				operand.AcceptVisitor(this);
			}
		}

		public void visit(ICallExpression call) {
			if (call.Condition != null) {
				call.Condition.AcceptVisitor(this);
			}
			call.Callee.AcceptVisitor(this);
			IAssignmentExpression[] input = call.InputAssigns;
			IAssignmentExpression[] output = call.OutputAssigns;
			foreach (IAssignmentExpression assign in input) {
				assign.AcceptVisitor(this);
			}
			foreach (IAssignmentExpression assign in output) {
				assign.AcceptVisitor(this);
			}
		}

		public void visit(IExpressionStatement expstat) {
			expstat.Expr.AcceptVisitor(this);
			CollectBreakpoint(expstat);
		}

		public void visit(IJumpStatement gotost) {
			if (gotost.Condition != null) {
				gotost.Condition.AcceptVisitor(this);
			}
			CollectBreakpoint(gotost);
		}

		public void visit(IReturnStatement returnst) {
			if (returnst.Condition != null) {
				returnst.Condition.AcceptVisitor(this);
			}
			CollectBreakpoint(returnst);
		}

		/// <summary>
		/// Only ELSIF conditions get their own entry, added after the condition is visited and
		/// before its branch; the IF condition and ELSE branch get none.
		/// </summary>
		public void visit(IIfStatement ifst) {
			ifst.Condition.AcceptVisitor(this);
			ifst.IfThen.AcceptVisitor(this);
			IElseIf[] elseifs = ifst.ElseIf;
			if (elseifs != null) {
				foreach (IElseIf elseif in elseifs) {
					elseif.Condition.AcceptVisitor(this);
					CollectNonStatementBreakpoint(elseif.Condition, ifst);
					elseif.Controlled.AcceptVisitor(this);
				}
			}
			if (ifst.IfElse != null) {
				ifst.IfElse.AcceptVisitor(this);
			}
			CollectBreakpoint(ifst);
		}

		public void visit(IAssignmentExpression assign) {
			assign.LValue.AcceptVisitor(this);
			assign.RValue.AcceptVisitor(this);
		}

		public void visit(ISequenceStatement seq) {
			foreach (IStatement stat in seq.Statements) {
				stat.AcceptVisitor(this);
			}
			CollectBreakpoint(seq);
		}

		/// <summary>
		/// For a flagged FOR with BY, the order is: entries from CounterStart and UpperBound, then
		/// UpperBound itself, then BY, then the body's entries, then the FOR statement.
		/// </summary>
		public void visit(IForStatement forloop) {
			forloop.CounterStart.AcceptVisitor(this);
			forloop.UpperBound.AcceptVisitor(this);
			CollectNonStatementBreakpoint(forloop.UpperBound, forloop);
			if (forloop.By != null) {
				forloop.By.AcceptVisitor(this);
				CollectNonStatementBreakpoint(forloop.By, forloop);
			}
			forloop.Controlled.AcceptVisitor(this);
			CollectBreakpoint(forloop);
		}

		public void visit(IRepeatStatement repeat) {
			repeat.Controlled.AcceptVisitor(this);
			repeat.Condition.AcceptVisitor(this);
			CollectNonStatementBreakpoint(repeat.Condition, repeat);
			CollectBreakpoint(repeat);
		}

		public void visit(IWhileStatement whilst) {
			whilst.Controlled.AcceptVisitor(this);
			whilst.Condition.AcceptVisitor(this);
			CollectBreakpoint(whilst);
		}

		public void visit(IDefineReference defref) {
		}

		public void visit(IVariableReference varref) {
		}

		public void visit(ITypeReference typeref) {
		}

		public void visit(IPouReference pouref) {
		}

		public void visit(IDefinedExpression defexp) {
		}

		public void visit(IPragmaOperatorExpression popexp) {
		}

		public void visit(IPragmaIfStatement pifst) {
			pifst.ConditionExpression.AcceptVisitor(this);
			pifst.IfThenStatement.AcceptVisitor(this);
			IElseIf[] elseifs = pifst.ElseIfs;
			if (elseifs != null) {
				foreach (IElseIf elseif in elseifs) {
					elseif.Condition.AcceptVisitor(this);
					elseif.Controlled.AcceptVisitor(this);
				}
			}
			if (pifst.IfElseStatement != null) {
				pifst.IfElseStatement.AcceptVisitor(this);
			}
		}

		public void visit(IDefineStatement defstate) {
		}

		public void visit(IHasTypeExpression hastype) {
		}

		public void visit(IHasAttributeExpression hasattribute) {
		}

		public void visit(IHasValueExpression hasvalue) {
		}

		public void visit(IPragmaAssertion assertion) {
		}

		#endregion

		/// <summary>
		/// A pending _skipNext consumes this call, and nothing is recorded even if the statement
		/// qualifies. Otherwise an entry needs the BreakpointPosition flag, a non-null Position and
		/// a table match; Position and PositionOffset are packed by PositionHelper.CombinePosition.
		/// </summary>
		void CollectBreakpoint(IStatement statement) {
			Debug.Assert(statement != null);
			if (_skipNext) {
				_skipNext = false;
				return;
			}
			if (statement.GetFlag(StatementFlag.BreakpointPosition) && statement.Position != null && TestBreakpointTable(statement.Position)) {
				_positionList.Add(PositionHelper.CombinePosition(statement.Position.Position, statement.Position.PositionOffset));
				_lengthList.Add((int)statement.Position.Length);
			}
		}

		/// <summary>
		/// Compares Position only, ignoring PositionOffset. With no compiled POU or no
		/// BreakpointList every position passes; with an empty list, none does.
		/// </summary>
		bool TestBreakpointTable(ISourcePosition sopo)
		{
			if (_cpou != null && _cpou.BreakpointList != null)
			{
				foreach (IBreakpoint bp in _cpou.BreakpointList)
				{
					if (bp.Position.Position == sopo.Position)
						return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// The flag and table checks use the enclosing statement, but the recorded position and
		/// length are the expression's. For a flagged REPEAT, the entry spans the condition while
		/// the table lookup uses the REPEAT statement's Position.
		/// </summary>
		void CollectNonStatementBreakpoint(IExprement exprement, IStatement statement) {
			Debug.Assert(exprement != null && statement != null);
			if (statement.GetFlag(StatementFlag.BreakpointPosition) && statement.Position != null && TestBreakpointTable(statement.Position)) {
				_positionList.Add(PositionHelper.CombinePosition(exprement.Position.Position, exprement.Position.PositionOffset));
				_lengthList.Add((int)exprement.Position.Length);
			}
		}
	}
}

/*
 * Walks a statement and expression tree depth first, handing each node to an IStdVisitor before
 * its children. It keeps a stack of SAFlag values that records whether the expression now being
 * visited is read or written. Reset must bind the visitor before any walk, and it links a
 * StdVisitor back to this traverser so the visitor's callbacks can query GetFlag. Each expression
 * child goes through Walk, which pushes a flag only for the length of that child's visit, so the
 * top entry belongs to the node whose callback is running. Once Abort is set, every later visit
 * and Walk returns at once while the pushes already made unwind.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	/// <summary>
	/// How the node being walked is accessed (declared by no part; written from the visitors that push and
	/// test it).
	/// </summary>
	internal enum SAFlag
	{
		/// <summary>
		/// The values are separate bits, so one stack entry can combine them, and GetFlag asks for
		/// all bits of its argument: an entry of Read|RValue (5) answers true for Read and false
		/// for Write.
		/// </summary>
		None = 0,
		Read = 1,
		Write = 2,
		RValue = 4
	}

	/// <summary>
	/// The callbacks the traverser hands each node to (declared by no part; written from StdVisitor, which
	/// implements it). The index and component access callbacks answer true when they walked the children
	/// themselves.
	/// </summary>
	internal interface IStdVisitor
	{
		void visit(IWhileStatement whilst);
		void visit(IRepeatStatement repeat);
		void visit(IForStatement forloop);
		void visit(IExitStatement exit);
		void visit(IContinueStatement cont);
		void visit(ISequenceStatement seq);
		void visit(IIfStatement ifst);
		void visit(IReturnStatement returnst);
		void visit(IJumpStatement gotost);
		void visit(ILabelStatement label);
		void visit(ICommentStatement comment);
		void visit(IPragmaStatement pragma);
		void visit(IEmptyStatement empty);
		void visit(ICaseLabelStatement caselabel);
		void visit(ICaseStatement casest);
		void visit(IBreakPointStatement bpstate);
		void visit(IAssignmentExpression assign);
		void visit(IExpressionStatement expstat);
		void visit(ICallExpression call);
		void visit(IOperatorExpression op);
		void visit(IConversionExpression conv);
		void visit(IThisExpression thisexp);
		void visit(IBaseExpression baseexp);
		void visit(ILiteralExpression literal);
		void visit(IAddressExpression address);
		void visit(IVariableExpression variable);
		/// <summary>
		/// Returning true means the visitor handled the access itself, and the traverser then skips
		/// its base and indexes; the component access callback below works the same way.
		/// </summary>
		bool visit(IIndexAccessExpression indexaccess);
		bool visit(ICompoAccessExpression compo);
		void visit(IDeRefAccessExpression deref);
		void visit(IGlobalScopeExpression globexp);
		void visit(ICaseRangeExpression caserange);
		void visit(IDefineReference defref);
		void visit(IVariableReference varref);
		void visit(ITypeReference typeref);
		void visit(IPouReference pouref);
		void visit(IDefinedExpression defexp);
		void visit(IPragmaOperatorExpression popexp);
		void visit(IPragmaIfStatement pifst);
		void visit(IDefineStatement defstate);
		void visit(IHasTypeExpression hastype);
		void visit(IHasAttributeExpression hasattribute);
		void visit(IHasValueExpression hasvalue);
		void visit(IPragmaAssertion assertion);
		/// <summary>
		/// Both are read right after the visitor has seen the IF or CASE node, so the visitor can
		/// decide per node; true leaves the condition or switch and every branch unwalked.
		/// </summary>
		bool DoIfStatement { get; }
		bool DoCaseStatement { get; }
		/// <summary>
		/// Called with an assignment's target before the target is walked; true means the visitor
		/// dealt with the target, which is then not walked under Write.
		/// </summary>
		bool visitLValue(IExpression exprLValue);
	}

	/// <summary>
	/// Walks a statement or expression tree (written from its callers, declared by no part): hands every node
	/// to the visitor, then goes into its children, keeping a stack of access flags (an assignment's target is
	/// written, operands, conditions and indexes are read). An IF or CASE whose visitor asks for it
	/// (DoIfStatement, DoCaseStatement) is left to the visitor whole. Abort stops the walk.
	/// </summary>
	internal class StdTraverser : IExprVisitor
	{
		private IStdVisitor _visitor;
		/// <summary>
		/// Holds one entry per expression being walked. Statement walks push nothing, so the stack
		/// is empty at the top level and inside statements that are reached only through
		/// statements.
		/// </summary>
		private readonly Stack<SAFlag> _flags = new Stack<SAFlag>();

		public bool Abort { get; set; }

		/// <summary>The rule ids that pragmas met on the walk switch off; null while none did.</summary>
		public ICollection<uint> DisabledRuleIds { get; private set; }

		public void Reset(IStdVisitor visitor)
		{
			_visitor = visitor;
			_flags.Clear();
			Abort = false;
			DisabledRuleIds = null;
			// The back link lets a StdVisitor call GetFlag on this traverser from inside its
			// callbacks.
			StdVisitor stdVisitor = visitor as StdVisitor;
			if (stdVisitor != null)
				stdVisitor.Traverser = this;
		}

		public void Push(SAFlag flag)
		{
			_flags.Push(flag);
		}

		public SAFlag Pop()
		{
			return _flags.Pop();
		}

		/// <summary>Whether the innermost pushed access has the flag.</summary>
		public bool GetFlag(SAFlag flag)
		{
			// Returns false on an empty stack and for None; without that check None would match
			// every entry, since x & 0 == 0.
			return _flags.Count > 0 && flag != SAFlag.None && (_flags.Peek() & flag) == flag;
		}

		private void Walk(IExprement node, SAFlag flag)
		{
			if (node == null || Abort)
				return;
			// The push lasts only as long as the node's own callback and its children, so
			// visit(IVariableExpression) sees the flag its parent chose for it on top.
			Push(flag);
			node.AcceptVisitor(this);
			Pop();
		}

		private void Walk(IStatement node)
		{
			// No flag is pushed here; the statement's expressions get theirs when they are walked.
			if (node != null && !Abort)
				node.AcceptVisitor(this);
		}

		public void visit(ISequenceStatement seq)
		{
			if (Abort) return;
			_visitor.visit(seq);
			if (seq.Statements != null)
				foreach (IStatement statement in seq.Statements)
					Walk(statement);
		}

		public void visit(IExpressionStatement expstat)
		{
			if (Abort) return;
			_visitor.visit(expstat);
			Walk(expstat.Expr, SAFlag.Read);
		}

		public void visit(IAssignmentExpression assign)
		{
			if (Abort) return;
			_visitor.visit(assign);
			// The visitor sees the assignment node first, then the target, then the value: a := b
			// is reported as a write of a followed by a read of b.
			if (!_visitor.visitLValue(assign.LValue))
				Walk(assign.LValue, SAFlag.Write);
			Walk(assign.RValue, SAFlag.Read);
		}

		public void visit(ICallExpression call)
		{
			if (Abort) return;
			_visitor.visit(call);
			Walk(call.Callee, SAFlag.Read);
			if (call.InputAssigns != null)
				foreach (IAssignmentExpression input in call.InputAssigns)
					Walk(input.RValue, SAFlag.Read);
			if (call.OutputAssigns != null)
				foreach (IAssignmentExpression output in call.OutputAssigns)
					Walk(output.RValue, SAFlag.Write);
		}

		public void visit(IOperatorExpression op)
		{
			if (Abort) return;
			_visitor.visit(op);
			if (op.Operands != null)
				foreach (IExpression operand in op.Operands)
					Walk(operand, SAFlag.Read);
		}

		public void visit(IConversionExpression conv)
		{
			if (Abort) return;
			_visitor.visit(conv);
			Walk(conv.Exp, SAFlag.Read);
		}

		public void visit(IIndexAccessExpression indexaccess)
		{
			if (Abort) return;
			if (_visitor.visit(indexaccess))
				return;
			// The base inherits the access of the whole expression, while indexes are always read.
			// In a[i] := x the target is walked under Write, so a is marked written and i is read.
			// With an empty stack the base gets None.
			SAFlag flag = _flags.Count > 0 ? _flags.Peek() : SAFlag.None;
			Walk(indexaccess.Var, flag);
			if (indexaccess.Accesses != null)
				foreach (IExpression access in indexaccess.Accesses)
					Walk(access, SAFlag.Read);
		}

		public void visit(ICompoAccessExpression compo)
		{
			if (Abort) return;
			if (_visitor.visit(compo))
				return;
			SAFlag flag = _flags.Count > 0 ? _flags.Peek() : SAFlag.None;
			// Like the index base: for s.c under Write, s is walked under Write.
			Walk(compo.Left, flag);
		}

		public void visit(IDeRefAccessExpression deref)
		{
			if (Abort) return;
			_visitor.visit(deref);
			// The pointer itself is only read, even when the place it points to is written.
			Walk(deref.Base, SAFlag.Read);
		}

		public void visit(IGlobalScopeExpression globexp)
		{
			if (Abort) return;
			_visitor.visit(globexp);
			SAFlag flag = _flags.Count > 0 ? _flags.Peek() : SAFlag.None;
			Walk(globexp.Base, flag);
		}

		public void visit(ICaseRangeExpression caserange)
		{
			if (Abort) return;
			_visitor.visit(caserange);
			Walk(caserange.Low, SAFlag.Read);
			Walk(caserange.High, SAFlag.Read);
		}

		public void visit(IIfStatement ifst)
		{
			if (Abort) return;
			_visitor.visit(ifst);
			if (_visitor.DoIfStatement)
				return;
			// The order is the condition, the THEN branch, each ELSIF condition with its branch,
			// then ELSE; null branches are skipped by Walk.
			Walk(ifst.Condition, SAFlag.Read);
			Walk(ifst.IfThen);
			if (ifst.ElseIf != null)
				foreach (IElseIf elseIf in ifst.ElseIf)
				{
					Walk(elseIf.Condition, SAFlag.Read);
					Walk(elseIf.Controlled);
				}
			Walk(ifst.IfElse);
		}

		public void visit(ICaseStatement casest)
		{
			if (Abort) return;
			_visitor.visit(casest);
			if (_visitor.DoCaseStatement)
				return;
			// Each case label is a statement and is walked without a flag; its label expressions
			// are pushed as Read in visit(ICaseLabelStatement).
			Walk(casest.Switch, SAFlag.Read);
			if (casest.Cases != null)
				foreach (ICase caseStatement in casest.Cases)
				{
					Walk(caseStatement.Label);
					Walk(caseStatement.Controlled);
				}
		}

		public void visit(IReturnStatement returnst)
		{
			if (Abort) return;
			_visitor.visit(returnst);
			// A null condition is skipped by Walk, so an unconditional return or jump reaches only
			// the visitor.
			Walk(returnst.Condition, SAFlag.Read);
		}

		public void visit(IJumpStatement gotost)
		{
			if (Abort) return;
			_visitor.visit(gotost);
			Walk(gotost.Condition, SAFlag.Read);
		}

		public void visit(ICaseLabelStatement caselabel)
		{
			if (Abort) return;
			_visitor.visit(caselabel);
			if (caselabel.cases != null)
				foreach (IExpression label in caselabel.cases)
					Walk(label, SAFlag.Read);
		}

		/// <summary>
		/// Loop statements go to the visitor only; the traverser walks neither their conditions nor
		/// their bodies.
		/// </summary>
		public void visit(IWhileStatement whilst) { if (!Abort) _visitor.visit(whilst); }
		public void visit(IRepeatStatement repeat) { if (!Abort) _visitor.visit(repeat); }
		public void visit(IForStatement forloop) { if (!Abort) _visitor.visit(forloop); }
		public void visit(IExitStatement exit) { if (!Abort) _visitor.visit(exit); }
		public void visit(IContinueStatement cont) { if (!Abort) _visitor.visit(cont); }
		public void visit(ILabelStatement label) { if (!Abort) _visitor.visit(label); }
		public void visit(ICommentStatement comment) { if (!Abort) _visitor.visit(comment); }
		public void visit(IPragmaStatement pragma) { if (!Abort) _visitor.visit(pragma); }
		public void visit(IEmptyStatement empty) { if (!Abort) _visitor.visit(empty); }
		public void visit(IBreakPointStatement bpstate) { if (!Abort) _visitor.visit(bpstate); }
		/// <summary>
		/// These nodes have no children here: only the visitor callback runs, under the flag that
		/// was pushed when the node was walked.
		/// </summary>
		public void visit(IThisExpression thisexp) { if (!Abort) _visitor.visit(thisexp); }
		public void visit(IBaseExpression baseexp) { if (!Abort) _visitor.visit(baseexp); }
		public void visit(ILiteralExpression literal) { if (!Abort) _visitor.visit(literal); }
		public void visit(IAddressExpression address) { if (!Abort) _visitor.visit(address); }
		public void visit(IVariableExpression variable) { if (!Abort) _visitor.visit(variable); }
		public void visit(IDefineReference defref) { if (!Abort) _visitor.visit(defref); }
		public void visit(IVariableReference varref) { if (!Abort) _visitor.visit(varref); }
		public void visit(ITypeReference typeref) { if (!Abort) _visitor.visit(typeref); }
		public void visit(IPouReference pouref) { if (!Abort) _visitor.visit(pouref); }
		public void visit(IDefinedExpression defexp) { if (!Abort) _visitor.visit(defexp); }
		public void visit(IPragmaOperatorExpression popexp) { if (!Abort) _visitor.visit(popexp); }
		public void visit(IPragmaIfStatement pifst) { if (!Abort) _visitor.visit(pifst); }
		public void visit(IDefineStatement defstate) { if (!Abort) _visitor.visit(defstate); }
		public void visit(IHasTypeExpression hastype) { if (!Abort) _visitor.visit(hastype); }
		public void visit(IHasAttributeExpression hasattribute) { if (!Abort) _visitor.visit(hasattribute); }
		public void visit(IHasValueExpression hasvalue) { if (!Abort) _visitor.visit(hasvalue); }
		public void visit(IPragmaAssertion assertion) { if (!Abort) _visitor.visit(assertion); }
	}
}

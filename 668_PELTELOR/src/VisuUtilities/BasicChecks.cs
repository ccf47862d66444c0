namespace VisuUtilities
{
	using PELTELOR.ElreVia.Core.LanguageModel;

	/// <summary>
	/// Visitor base in which every visit overload throws NotSupportedException. A subclass
	/// overrides only the node kinds it handles, so any other node kind reaching it throws instead
	/// of being skipped silently.
	/// </summary>
	public class DummyBaseClaseWithNotImplementMethods : DummyBasClassWithNotImplementedStatementVisitMethods
	{
		#region IStatementVisitor Members

		/// <summary>
		/// Overloads are chosen by the argument's static type at compile time, so a node held as a
		/// less specific interface reaches a different overload than its runtime type suggests.
		/// </summary>
		public virtual void visit(IAssignmentExpression assign) { throw new System.NotSupportedException(); }

		public virtual void visit(ICallExpression call) { throw new System.NotSupportedException(); }

		public virtual void visit(IEmptyStatement empty) { throw new System.NotSupportedException(); }

		public virtual void visit(ICaseRangeExpression caserange) { throw new System.NotSupportedException(); }

		public virtual void visit(ICaseLabelStatement caselabel) { throw new System.NotSupportedException(); }

		public virtual void visit(ICaseStatement casest) { throw new System.NotSupportedException(); }

		public virtual void visit(IBreakPointStatement bpstate) { throw new System.NotSupportedException(); }

		public virtual void visit(IDefineReference defref) { throw new System.NotSupportedException(); }

		public virtual void visit(IVariableReference varref) { throw new System.NotSupportedException(); }

		public virtual void visit(ITypeReference typeref) { throw new System.NotSupportedException(); }

		public virtual void visit(IPouReference pouref) { throw new System.NotSupportedException(); }

		public virtual void visit(IDefinedExpression defexp) { throw new System.NotSupportedException(); }

		public virtual void visit(IPragmaOperatorExpression popexp) { throw new System.NotSupportedException(); }

		public virtual void visit(IPragmaIfStatement pifst) { throw new System.NotSupportedException(); }

		public virtual void visit(IDefineStatement defstate) { throw new System.NotSupportedException(); }

		public virtual void visit(IHasTypeExpression hastype) { throw new System.NotSupportedException(); }

		public virtual void visit(IHasAttributeExpression hasattribute) { throw new System.NotSupportedException(); }

		public virtual void visit(IHasValueExpression hasvalue) { throw new System.NotSupportedException(); }

		public virtual void visit(IPragmaAssertion assertion) { throw new System.NotSupportedException(); }

		#endregion
	}

	/// <summary>
	/// Statement half of the throwing visitor base. The methods are virtual rather than abstract,
	/// so subclasses compile without overriding them all.
	/// </summary>
	public class DummyBasClassWithNotImplementedStatementVisitMethods
	{
		#region IStatementVisitor Members

		/// <summary>
		/// Each unhandled statement kind throws, which makes a walk over an unsupported construct
		/// stop at the first such node.
		/// </summary>
		public virtual void visit(IWhileStatement whilst) { throw new System.NotSupportedException(); }
		public virtual void visit(IRepeatStatement repeat) { throw new System.NotSupportedException(); }
		public virtual void visit(IForStatement forloop) { throw new System.NotSupportedException(); }
		public virtual void visit(IExitStatement exit) { throw new System.NotSupportedException(); }
		public virtual void visit(IContinueStatement cont) { throw new System.NotSupportedException(); }
		public virtual void visit(ISequenceStatement seq) { throw new System.NotSupportedException(); }
		public virtual void visit(IIfStatement ifst) { throw new System.NotSupportedException(); }
		public virtual void visit(IReturnStatement returnst) { throw new System.NotSupportedException(); }
		public virtual void visit(IJumpStatement gotost) { throw new System.NotSupportedException(); }
		public virtual void visit(ILabelStatement label) { throw new System.NotSupportedException(); }
		public virtual void visit(ICommentStatement comment) { throw new System.NotSupportedException(); }
		public virtual void visit(IPragmaStatement pragma) { throw new System.NotSupportedException(); }
		public virtual void visit(IExpressionStatement expstat) { throw new System.NotSupportedException(); }

		#endregion
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
	/// <summary>
	/// Walks an expression and records each array access that has the placeholder variable as one
	/// of its indices, together with that index's position.
	/// </summary>
	internal sealed class ArrayVarChecker : IExprVisitor
	{
		private string _stPlaceholderToSearch;
		/// <summary>
		/// Duplicate accesses are recorded only once, according to ArrayAccessInfo's equality.
		/// </summary>
		private List<ArrayAccessInfo> _lstArrayAccessInfos;

		internal ArrayVarChecker(string stPlaceholderToSearch)
		{
			_stPlaceholderToSearch = stPlaceholderToSearch;
			_lstArrayAccessInfos = new List<ArrayAccessInfo>();
		}

		internal List<ArrayAccessInfo> ArrayAccessInfos
		{
			get { return _lstArrayAccessInfos; }
		}

		public void visit(IWhileStatement whilst)
		{
			// Nothing to do here, since an assignment expression can never contain a while statement!
		}

		public void visit(IRepeatStatement repeat)
		{
			// Nothing to do here, since an assignment expression can never contain a repeat statement!
		}

		public void visit(IForStatement forloop)
		{
			// Nothing to do here, since an assignment expression can never contain a for statement!
		}

		public void visit(IExitStatement exit)
		{
			// Nothing to do here, since an assignment expression can never contain a exit statement!
		}

		public void visit(IContinueStatement cont)
		{
			// Nothing to do here, since an assignment expression can never contain a continue statement!
		}

		public void visit(ISequenceStatement seq)
		{
			// Nothing to do here, since an assignment expression can never contain a sequence statement!
		}

		public void visit(IAssignmentExpression assign)
		{
			// Both sides are searched, because the placeholder may sit in the target or in the
			// source.
			assign.LValue.AcceptVisitor(this);
			assign.RValue.AcceptVisitor(this);
		}

		public void visit(IIfStatement ifst)
		{
			// Nothing to do here, since an assignment expression can never contain an if statement!
		}

		public void visit(IReturnStatement returnst)
		{
			// Nothing to do here, since an assignment expression can never contain a return statement!
		}

		public void visit(IJumpStatement gotost)
		{
			// Nothing to do here, since an assignment expression can never contain a jump statement!
		}

		public void visit(ILabelStatement label)
		{
			// Nothing to do here, since an assignment expression can never contain a label statement!
		}

		public void visit(ICommentStatement comment)
		{
			// Nothing to do here, since an assignment expression can never contain a comment statement!
		}

		public void visit(IPragmaStatement pragma)
		{
			// Nothing to do here, since an assignment expression can never contain a pragma statement!
		}

		public void visit(IExpressionStatement expstat)
		{
			// Nothing to do here, since an assignment expression can never contain an expression statement!
		}

		public void visit(ICallExpression call)
		{
			// Only the parameter assignments of a call are searched, and either list may be null.
			IAssignmentExpression[] inputAssigns = call.InputAssigns;
			if (inputAssigns != null)
			{
				foreach (IAssignmentExpression assign in inputAssigns)
					assign.AcceptVisitor(this);
			}
			IAssignmentExpression[] outputAssigns = call.OutputAssigns;
			if (outputAssigns != null)
			{
				foreach (IAssignmentExpression assign in outputAssigns)
					assign.AcceptVisitor(this);
			}
		}

		public void visit(IOperatorExpression op)
		{
			foreach (IExpression exp in op.Operands)
				exp.AcceptVisitor(this);
		}

		public void visit(IConversionExpression conv)
		{
			// Unlike ArrayTypeEvaluator, the conversion is always walked, so an access inside a
			// conversion is found.
			conv.Exp.AcceptVisitor(this);
		}

		public void visit(IThisExpression thisexp)
		{
			// Nothing to do here, since an assignment expression can never contain this pointers!
		}

		public void visit(IBaseExpression baseexp)
		{
			// Nothing to do here, since an assignment expression can never have base pointers!
		}
		
		public void visit(ILiteralExpression literal)
		{
			// Nothing to do here, since a possibly given literal is not the "place holder" we are searching for!
		}

		public void visit(IAddressExpression address)
		{
			// Nothing to do here, since an assignment expression can never contain any address!
		}

		public void visit(IVariableExpression variable)
		{
			// Nothing to do here, since an array variable must have at least one set of brackets.
			// Means, we can never end up at the final LValue or RValue containing a single variable!
		}

		public void visit(IIndexAccessExpression indexaccess)
		{
			IExpression[] indices = indexaccess.Accesses;
			bool bFound = false;

			int i = 0;
			// Stops at the first matching index; a placeholder used twice in one access records
			// only the first position.
			while (!bFound && i < indices.Length)
			{
				// Only a bare variable index counts; an index such as "i+1" is not searched and
				// never matches.
				IVariableExpression varExpr = indices[i] as IVariableExpression;

				if (varExpr != null)
					bFound = this._stPlaceholderToSearch.Equals(varExpr.Name);

				if (!bFound)
					i++;
			}

			if (bFound)
			{
				// The position is zero-based: in "arr[0,i]" with placeholder i it is 1.
				ArrayAccessInfo info = new ArrayAccessInfo(indexaccess.Var.ToString(), i);
				// The index expressions themselves are not visited, so accesses nested inside an
				// index are not recorded.
				if (!_lstArrayAccessInfos.Contains(info))
					_lstArrayAccessInfos.Add(info);
			}
		}

		public void visit(ICompoAccessExpression compo)
		{
			// E.g. myStruct.myBits=myArray[i]
			compo.Left.AcceptVisitor(this);
			compo.Right.AcceptVisitor(this);
		}

		public void visit(IDeRefAccessExpression deref)
		{
			// Nothing to do here, since a deref access expression can never contain our array element!
		}

		public void visit(IGlobalScopeExpression globexp)
		{
			// Nothing to do here, since a global scope expression can never contain our array element!
		}

		public void visit(IEmptyStatement empty)
		{
		}

		public void visit(ICaseRangeExpression caserange)
		{
		}

		public void visit(ICaseLabelStatement caselabel)
		{
		}

		public void visit(ICaseStatement casest)
		{
		}

		public void visit(IBreakPointStatement bpstate)
		{
		}

		public void visit(IDefineReference defref)
		{
		}

		public void visit(IVariableReference varref)
		{
		}

		public void visit(ITypeReference typeref)
		{
		}

		public void visit(IPouReference pouref)
		{
		}

		public void visit(IDefinedExpression defexp)
		{
		}

		public void visit(IPragmaOperatorExpression popexp)
		{
		}

		public void visit(IPragmaIfStatement pifst)
		{
		}

		public void visit(IDefineStatement defstate)
		{
		}

		public void visit(IHasTypeExpression hastype)
		{
		}

		public void visit(IHasAttributeExpression hasattribute)
		{
		}

		public void visit(IHasValueExpression hasvalue)
		{
		}

		public void visit(IPragmaAssertion assertion)
		{

		}		
	}
}

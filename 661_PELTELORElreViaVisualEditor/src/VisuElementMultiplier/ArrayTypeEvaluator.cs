using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
	/// <summary>
	/// The ArrayTypeEvaluator evaluator class.
	/// </summary>
	internal sealed class ArrayTypeEvaluator : IExprVisitor
	{
		#region Array Evaluation Members

		/// <summary>
		/// Indicates whether we are within an collectable path or not.
		/// </summary>
		private int _iWithinCollectablePath;

		/// <summary>
		/// The collected path.
		/// </summary>
		private StringBuilder _sbCollectedPath;

		/// <summary>
		/// Contains evaluated array data for each column - typically only one, if none, we had no array, if more, something is really awkward.
		/// </summary>
		private Dictionary<string, IArrayType> _htArrayTypes;

		/// <summary>
		/// The Precompiled context to determine the variable.
		/// </summary>
		private IPreCompileContext _comcon;

		/// <summary>
		/// The global Context of the information.
		/// </summary>
		private Guid _gdContext;

		#endregion

		#region Array Evaluation functions

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="comcon">IPreCompileContext.</param>
		/// <param name="gdContext">Guid context.</param>
		internal ArrayTypeEvaluator(IPreCompileContext comcon, Guid gdContext)
		{
			_comcon = comcon;
			_gdContext = gdContext;
			// Keyed by the type's text form without regard to case, so an array type seen again in
			// another spelling is counted only once.
			_htArrayTypes = new Dictionary<string, IArrayType>(StringComparer.OrdinalIgnoreCase);
		}
		
		/// <summary>
		/// Sets the array type if possible.
		/// </summary>
		/// <returns>IArrayType.</returns>
		internal IArrayType GetArrayType()
		{
			// Zero types found means no array, so the result is null. Exactly one type found is
			// returned.
			if (1 == _htArrayTypes.Count)
			{
				foreach(IArrayType array in _htArrayTypes.Values)
					return array;
			}
			else if (1 < _htArrayTypes.Count)
				throw new IncompatibleArrayException();
			return null;
		}
		
		/// <summary>
		/// Determines whether the string can be collected. Check if the found variable is a indexAccess.
		/// </summary>
		/// <param name="stArrayVariable">The string containing all collected strings and a possible variable.</param>
		private void CheckPossibleArrayVariable(string stArrayVariable)
		{
			// Only the full outermost path is resolved, so a type is found only for what the whole
			// access expression denotes.
			IExpressionInfo expInfo = _comcon.GetExpressionInfo(_gdContext, stArrayVariable);
			if (expInfo != null)
			{
				IArrayType arrayType = expInfo.Type as IArrayType;
				if (arrayType != null)
				{
					string type = arrayType.ToString();
					// A duplicate type is skipped so that repeated uses of the same array do not
					// trip the more-than-one check.
					if (!_htArrayTypes.ContainsKey(type))
						_htArrayTypes.Add(type, arrayType);
				}
			}
		}

		/// <summary>
		/// Determines whether is start a collectablePath and creats the StringBuilder.
		/// </summary>
		private void BeginCollectablePath()
		{
			// A nesting counter rather than a flag: only the outermost access starts a new buffer,
			// and inner accesses append to it.
			if (_iWithinCollectablePath == 0)
				_sbCollectedPath = new StringBuilder();
			// Every increment must be matched by EndCollectablePath; the callers ensure this with
			// finally blocks.
			_iWithinCollectablePath++;
		}

		/// <summary>
		/// Determines whether is end a collectablePath and start the check.
		/// Check if the string can be evaluated.
		/// </summary>
		private void EndCollectablePath()
		{
			_iWithinCollectablePath--;
			// Reaching depth zero means the outermost access is finished, so the whole collected
			// text is checked once.
			if (_iWithinCollectablePath == 0)
				CheckPossibleArrayVariable(_sbCollectedPath.ToString());
		}

		#endregion

		#region IExprVisitor Members

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="whilst">IWhileStatement.</param>
		public void visit(IWhileStatement whilst)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="repeat">IRepeatStatement.</param>
		public void visit(IRepeatStatement repeat)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="forloop">IForStatement.</param>
		public void visit(IForStatement forloop)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="exit">IExitStatement.</param>
		public void visit(IExitStatement exit)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="cont">IContinueStatement.</param>
		public void visit(IContinueStatement cont)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="seq">ISequenceStatement.</param>
		public void visit(ISequenceStatement seq)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="assign">IAssignmentExpression.</param>
		public void visit(IAssignmentExpression assign)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="ifst">IIfStatement.</param>
		public void visit(IIfStatement ifst)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="returnst">IReturnStatement.</param>
		public void visit(IReturnStatement returnst)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="gotost">IJumpStatement.</param>
		public void visit(IJumpStatement gotost)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="label">ILableStatement.</param>
		public void visit(ILabelStatement label)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="comment">ICommentStatement.</param>
		public void visit(ICommentStatement comment)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="pragma">IPragmaStatement.</param>
		public void visit(IPragmaStatement pragma)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="expstat">IExpressionStatement.</param>
		public void visit(IExpressionStatement expstat)
		{
			
		}

		/// <summary>
		/// Possibly called.
		/// </summary>
		/// <param name="call">ICallExpression.</param>
		public void visit(ICallExpression call)
		{
		}

		/// <summary>
		/// Can be called.
		/// Just accept the visitor for evluate inside the operator.
		/// </summary>
		/// <param name="op">IOperatorExpression.</param>
		public void visit(IOperatorExpression op)
		{
			// Each operand is visited at depth zero, so each one becomes its own path and is
			// checked separately.
			foreach (IExpression exp in op.Operands)
				exp.AcceptVisitor(this);
		}

		/// <summary>
		/// Can be called.
		/// Collects the part for array evaluation and accepts the visitor for evaluate the conversion.
		/// </summary>
		/// <param name="conv">IConversionExpression.</param>
		public void visit(IConversionExpression conv)
		{
			// Outside a path a conversion is ignored, and its inner expression is not visited
			// either.
			if (0 < _iWithinCollectablePath)
			{
				// Example: converting INT to REAL around x is written as "INT_TO_REAL(x)", giving
				// text the precompile context can resolve.
				_sbCollectedPath.Append(string.Format("{0}_TO_{1}(", conv.From, conv.To));
				conv.Exp.AcceptVisitor(this);
				_sbCollectedPath.Append(")");
			}
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="thisexp">IThisExpression.</param>
		public void visit(IThisExpression thisexp)
		{
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="baseexp">IBaseExpression.</param>
		public void visit(IBaseExpression baseexp)
		{
		}

		/// <summary>
		/// Can be called.
		/// Collects the literal string from the expression.
		/// </summary>
		/// <param name="literal">ILiteralExpression.</param>
		public void visit(ILiteralExpression literal)
		{
			// Literals only matter as part of a path, such as the index in "arr[3]"; alone they
			// are skipped.
			if (0 < _iWithinCollectablePath)
				_sbCollectedPath.Append(literal.ToString());
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="address">IAddressExpression.</param>
		public void visit(IAddressExpression address)
		{
			
		}

		/// <summary>
		/// Possibly called.
		/// Collects the identifier from the expression.
		/// </summary>
		/// <param name="variable">IVariableExpression.</param>
		public void visit(IVariableExpression variable)
		{
			try
			{
				// A bare variable opens its own path, so a plain array variable is checked on its
				// own as well.
				BeginCollectablePath();
				_sbCollectedPath.Append(variable.ToString());
			}
			finally
			{
				EndCollectablePath();
			}
		}

		/// <summary>
		/// Likely to be called, gets called for each row, column.
		/// Collects the indexAccess string.
		/// </summary>
		/// <param name="indexaccess">IIndexAccessExpression.</param>
		public void visit(IIndexAccessExpression indexaccess)
		{
			// The finally block keeps the depth counter balanced even when a child visit throws.
			try
			{
				BeginCollectablePath();
				// Variables inside the brackets append to the same buffer, so "a[i]" is collected
				// as one whole path.
				indexaccess.Var.AcceptVisitor(this);
				_sbCollectedPath.Append("[");
				IExpression[] accesses = indexaccess.Accesses;
				for (int i = 0; i < accesses.Length; i++)
				{
					// Example: two index expressions i and 2 become "[i,2]".
					if (0 < i)
						_sbCollectedPath.Append(",");
					accesses[i].AcceptVisitor(this);
				}
				_sbCollectedPath.Append("]");
			}
			finally
			{
				EndCollectablePath();
			}
		}

		/// <summary>
		/// Can be called.
		/// Collects compo access information.
		/// </summary>
		/// <param name="compo">ICompoAccessExpression.</param>
		public void visit(ICompoAccessExpression compo)
		{
			try
			{
				BeginCollectablePath();
				compo.Left.AcceptVisitor(this);
				_sbCollectedPath.Append(".");
				// Example: "s.arr[1]" is built as the left part, then ".", then the right part,
				// all inside one path.
				compo.Right.AcceptVisitor(this);
			}
			finally
			{
				EndCollectablePath();
			}
		}

		/// <summary>
		/// Can be called.
		/// Collects the reference and append the sign at the end.
		/// </summary>
		/// <param name="deref">IDerRefAccessExpression.</param>
		public void visit(IDeRefAccessExpression deref)
		{
			try
			{
				BeginCollectablePath();
				deref.Base.AcceptVisitor(this);
				// The dereference mark comes after its base, as in "p^".
				_sbCollectedPath.Append("^");
			}
			finally
			{
				EndCollectablePath();
			}
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="globexp">IGlobalScopeExpression.</param>
		public void visit(IGlobalScopeExpression globexp)
		{
			try
			{
				BeginCollectablePath();
				// The leading dot comes before the base, as in ".x", marking global scope.
				_sbCollectedPath.Append(".");
				globexp.Base.AcceptVisitor(this);
			}
			finally
			{
				EndCollectablePath();
			}
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="empty">IEmptyStatement.</param>
		public void visit(IEmptyStatement empty)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="caserange">ICaseRangeExpression.</param>
		public void visit(ICaseRangeExpression caserange)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="caselabel">ICaseLabelStatement.</param>
		public void visit(ICaseLabelStatement caselabel)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="casest">ICaseStatement.</param>
		public void visit(ICaseStatement casest)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="bpstate">IBreakPointStatement.</param>
		public void visit(IBreakPointStatement bpstate)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="defref">IDefineReference.</param>
		public void visit(IDefineReference defref)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="varref">IVariableReference.</param>
		public void visit(IVariableReference varref)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="typeref">ITypeReference.</param>
		public void visit(ITypeReference typeref)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="pouref">IPouReference.</param>
		public void visit(IPouReference pouref)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="defexp">IDefinedExpression.</param>
		public void visit(IDefinedExpression defexp)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="popexp">IPragmaOperatorExpression.</param>
		public void visit(IPragmaOperatorExpression popexp)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="pifst">IPragmaIfStatement.</param>
		public void visit(IPragmaIfStatement pifst)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="defstate">IDefineStatement.</param>
		public void visit(IDefineStatement defstate)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="hastype">IHasTypeExpression.</param>
		public void visit(IHasTypeExpression hastype)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="hasattribute">IHasAttributeExpression.</param>
		public void visit(IHasAttributeExpression hasattribute)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="hasvalue">IHasValueExpression.</param>
		public void visit(IHasValueExpression hasvalue)
		{
			
		}

		/// <summary>
		/// Not expected to be called.
		/// </summary>
		/// <param name="assertion">IPragmaAssertion.</param>
		public void visit(IPragmaAssertion assertion)
		{

		}
		#endregion
	}
}

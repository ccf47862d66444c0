/*
 * Computes the integer value of a constant expression by visiting its syntax tree: literals give
 * their value, +, - and * combine operands, names are looked up as declared constants whose
 * initial values are evaluated in turn, and component access first switches the signature in which
 * the right-hand name is sought. GetValue is the entry point; it stores the language model context
 * and owner name that every lookup and nested evaluator reuses. Operands and initial values each
 * get a fresh evaluator, so evaluation recurses through chains of constants. A node kind without a
 * handler, or any exception, makes GetValue throw ConstantEvaluatorException.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.Obsolete
{
	/// <summary>
	/// Helper visitor to compute the value of constants
	/// </summary>
	sealed class ConstantEvaluator : IExprVisitor
	{
		#region Fields (5) 

		/// <summary>
		/// Result of the last visit; only meaningful when _bFound is true.
		/// </summary>
		int _iConstValue;
		bool _bFound;
		Guid _guidLanguageModelContext;
		/// <summary>
		/// Signature set by component access and consulted by variable lookup; GetValue does not
		/// clear it, so it survives between calls on one instance.
		/// </summary>
		ISignature _ownerSignature;
		string _stOwner;
		#endregion Fields 

		#region Interface IExprVisitor 

		/// <summary>
		/// Statements and the other node kinds with empty handlers leave _bFound false, so GetValue
		/// reports that the expression has no constant value.
		/// </summary>
		public void visit(IWhileStatement whilst)
		{
		}

		public void visit(IRepeatStatement repeat)
		{
		}

		public void visit(IForStatement forloop)
		{
		}

		public void visit(IExitStatement exit)
		{
		}

		public void visit(IContinueStatement cont)
		{
		}

		public void visit(ISequenceStatement seq)
		{
		}

		public void visit(IAssignmentExpression assign)
		{
		}

		public void visit(IIfStatement ifst)
		{
		}

		public void visit(IReturnStatement returnst)
		{
		}

		public void visit(IJumpStatement gotost)
		{
		}

		public void visit(ILabelStatement label)
		{
		}

		public void visit(ICommentStatement comment)
		{
		}

		public void visit(IPragmaStatement pragma)
		{
		}

		public void visit(IExpressionStatement expstat)
		{
		}

		public void visit(ICallExpression call)
		{
		}

		/// <summary>
		/// Each operand is evaluated by its own evaluator in the same context and owner; a unary
		/// operator uses zero as the right operand, and a unary minus negates its operand.
		/// </summary>
		public void visit(IOperatorExpression op)
		{
			IExpression[] operands = op.Operands;

			ConstantEvaluator calculator = new ConstantEvaluator();
			int leftValue = calculator.GetValue(operands[0], _guidLanguageModelContext, _stOwner);
			int rightValue = 0;

			if (operands.Length > 1)
			{
				rightValue = new ConstantEvaluator().GetValue(operands[1], _guidLanguageModelContext, _stOwner);
			}

			// Example: Plus(Star(2, N), 1) with constant N initialised to 4 gives 2*4 = 8, then
			// 8+1 = 9.
			switch (op.Code)
			{
				case Operator.Plus:
					_iConstValue = leftValue + rightValue;
					break;

				case Operator.Minus:
					_iConstValue = operands.Length > 1 ? leftValue - rightValue : -leftValue;
					break;

				case Operator.Star:
					_iConstValue = leftValue * rightValue;
					break;

				default:
					// Thrown inside the visit, this is caught by the GetValue that started it,
					// which replaces it with the no-constant-value exception, so this message does
					// not reach the caller of GetValue.
					throw new ConstantEvaluatorException(string.Format(Strings.ArrayBoundsInvalidOperator_Message, op.Code));
			}

			_bFound = true;
		}

		public void visit(IConversionExpression conv)
		{
		}

		public void visit(IThisExpression thisexp)
		{
		}

		public void visit(IBaseExpression baseexp)
		{
		}

		public void visit(ILiteralExpression literal)
		{
			IScope globals = APEnvironment.LanguageModelMgr.GlobalSignatures(false);
			ILiteralValue litVal = literal.Literal(globals);
			bool bCheckType = false;
			_iConstValue = litVal.GetInt(out bCheckType);
			_bFound = true;
		}

		public void visit(IAddressExpression address)
		{
		}

		public void visit(IVariableExpression variable)
		{
			// 1. determine impl signature
			ILanguageModelManager21 languageModelManager = APEnvironment.LanguageModelMgr;
			IPreCompileContext preCompileContext = languageModelManager.GetPrecompileContext(Guid.Empty);

			// The name is first looked up in the stored context; only when that yields no
			// identifier with a signature does the lookup fall back to the owner.
			IIdentifierInfo[] infos = preCompileContext.GetIdentifierInfo(_guidLanguageModelContext, variable.Name);
			string owner = _stOwner.ToLowerInvariant();

			if (infos == null || infos.Length == 0 || infos[0].Signature == null)
			{
				// Without a narrowed owner, the owner POU is found by name and the name is looked
				// up in it; _bFound stays false, so that lookup result is used below.
				if (_ownerSignature == null)
				{
					preCompileContext = null;
					ISignature ownerSignature = FindSignature(_stOwner, out preCompileContext);
					if (ownerSignature != null && preCompileContext != null)
					{
						infos = preCompileContext.GetIdentifierInfo(ownerSignature.ObjectGuid, variable.Name);
					}
				}
				else
				{
					// After component access the constant is sought in the narrowed signature
					// instead.
					_iConstValue = DetermineConstantValue(_ownerSignature, variable.Name);
					_bFound = true;
				}
			}

			if (!_bFound)
			{
				// If no identifier info with a signature was found, this line throws, and GetValue
				// turns that into the no-constant-value exception.
				_iConstValue = DetermineConstantValue(infos[0].Signature, variable.Name);
				_bFound = true;
			}
		}

		public void visit(IIndexAccessExpression indexaccess)
		{
			// Only the indexed variable is evaluated; the index expression is ignored.
			indexaccess.Var.AcceptVisitor(this);
		}

		public void visit(ICompoAccessExpression compo)
		{
			// search for owner signature
			IPreCompileContext preCompileContext = null;
			ISignature ownerSignature = FindSignature(_stOwner, out preCompileContext);

			if (ownerSignature != null && preCompileContext != null)
			{
				// Resolves the left side in the owner POU, then looks up the signature of its
				// type; e.g. for inst.C the constants of inst's type are searched for C.
				string identifier = compo.Left.ToString().ToLowerInvariant();
				IIdentifierInfo[] identifierInfos = preCompileContext.GetIdentifierInfo(ownerSignature.ObjectGuid, identifier);

				if (identifierInfos != null && identifierInfos.Length > 0)
				{
					string type = identifierInfos[0].Type.ToString().ToLowerInvariant();
					_ownerSignature = FindSignature(type, out preCompileContext);

					// Falls back to the identifier's own signature only when no signature of the
					// type's name exists and the type name equals the identifier.
					if (_ownerSignature == null && type.Equals(identifier))
					{
						// as type is unknown we use the signature it implements
						_ownerSignature = identifierInfos[0].Signature;
					}
				}
			}

			// delegate call to member
			compo.Right.AcceptVisitor(this);
		}

		public void visit(IDeRefAccessExpression deref)
		{
			deref.Base.AcceptVisitor(this);
		}

		public void visit(IGlobalScopeExpression globexp)
		{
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

		#endregion Interface IExprVisitor 

		#region Internals (3) 
		/// <summary>
		/// Helper to find a given signature by its name
		/// </summary>
		/// <param name="stPouName"></param>
		/// <param name="pcc"></param>
		/// <returns></returns>
		ISignature FindSignature(string stPouName, out IPreCompileContext pcc)
		{
			ISignature sig = null;
			pcc = null;

			// Case-insensitive linear search over every precompile context's signatures by
			// original name; returns the first match with its context, or null and a null context
			// when nothing matches or no contexts exist.
			string pouName = stPouName.ToLowerInvariant();
			ILanguageModelManager21 lmm = APEnvironment.LanguageModelMgr;
			IPreCompileContext[] pccs = lmm.PrecompileContexts;

			if (pccs != null && pccs.Length > 0)
			{
				int iLoopPcc = 0;
				int iLoopSig = 0;
				bool bFound = false;

				while (iLoopPcc < pccs.Length && !bFound)
				{
					if (pccs[iLoopPcc].AllSignatures != null && pccs[iLoopPcc].AllSignatures.Length > 0)
					{
						iLoopSig = 0;

						while (!bFound && iLoopSig < pccs[iLoopPcc].AllSignatures.Length)
						{
							if (pccs[iLoopPcc].AllSignatures[iLoopSig].OrgName.ToLowerInvariant().Equals(pouName))
							{
								bFound = true;
								sig = pccs[iLoopPcc].AllSignatures[iLoopSig];
								pcc = pccs[iLoopPcc];
							}
							else
							{
								iLoopSig++;
							}
						}
					}

					if (!bFound)
					{
						iLoopPcc++;
					}
				}
			}

			return sig;
		}

		/// <summary>
		/// computes the constant value for constant of name <paramref name="stConstantName"/> 
		/// within signature <paramref name="signature"/>
		/// </summary>
		/// <param name="signature"></param>
		/// <param name="stConstantName"></param>
		/// <returns></returns>
		int DetermineConstantValue(ISignature signature, string stConstantName)
		{
			int constValue = 0;
			IVariable[] constVars = signature.Constant;
			bool bFound = false;
			int iLoop = 0;

			// find the constant
			string constantName = stConstantName.ToLowerInvariant();
			// A constant absent from the signature leaves the result 0, and callers still mark it
			// found, so a missing constant evaluates to 0 instead of failing.
			while (!bFound && iLoop < constVars.Length)
			{
				if (constVars[iLoop].Name.ToLowerInvariant().Equals(constantName))
				{
					bFound = true;
				}
				else
				{
					iLoop++;
				}
			}


			if (bFound)
			{
				// verify the value
				IExpression bound = signature.Constant[iLoop].Initial;
				if (bound == null)
				{
					throw new ConstantEvaluatorException(string.Format(Strings.NoInitialValue_Error, signature.Constant[iLoop].Name));
				}

				// The initial value is evaluated by a fresh evaluator in the same context and
				// owner, so constants defined through other constants resolve recursively.
				ConstantEvaluator calculator = new ConstantEvaluator();
				constValue = calculator.GetValue(bound, _guidLanguageModelContext, _stOwner);
			}

			return constValue;
		}
		/// <summary>
		/// Determine the value of expression <paramref name="expr"/>
		/// </summary>
		/// <param name="expr"></param>
		/// <param name="guidLanguageModelContext"></param>
		/// <param name="stOwner"></param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal int GetValue(IExpression expr, Guid guidLanguageModelContext, string stOwner)
		{
			// Resetting _bFound is what turns an unhandled node kind into a failure; context and
			// owner are stored for all lookups during this visit.
			_bFound = false;
			_guidLanguageModelContext = guidLanguageModelContext;
			_stOwner = stOwner;

			try
			{
				expr.AcceptVisitor(this);
			}
			catch
			{
				// Every exception, including failures of nested evaluators, is swallowed here and
				// reported by the single throw below.
				_bFound = false;
			}

			if (!_bFound)
			{
				throw new ConstantEvaluatorException(string.Format(Strings.NoConstantValue_Error, expr.ToString()));
			}

			return _iConstValue;
		}

		#endregion Internals 
	}
}

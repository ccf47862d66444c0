/*
 * Rebuilds the text of a parsed expression and prefixes its variables with an instance path or a
 * global variable list name, so the result can be resolved in the device application.
 * GetQualifiedExpression starts a fresh builder and sends the tree through the visit overrides,
 * and each override appends its own text. Variables and the base of index accesses go through
 * AppendExpression, which tries each qualification with the typifier. The builder is a field, so
 * one instance must finish one expression before it starts the next.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;

using LanguageModelManagerInterfaces = PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
	/// <summary>
	/// Qualifies the variable names of an expression.
	/// </summary>
	internal sealed class ExpressionQualifier : ExpressionTreeEvaluator
	{
		/// <summary>
		/// Instance path used to qualify variables.
		/// </summary>
		private string _stPouName;
		/// <summary>
		/// Provides working type information.
		/// </summary>
		private IExpressionTypifier2 _typifier;

		private readonly Guid	_gdOnlineApplication;

		/// <summary>
		/// Initializes a new instance of <see cref="OnlineExpressionInterpreter.ExpressionQualifier"/>.
		/// </summary>
		/// <param name="gdOnlineApplication">GUID of device application.</param>
		/// <param name="stInstancePath">Instance path.</param>
		internal ExpressionQualifier(
			Guid gdOnlineApplication,
			string stInstancePath
			) : base(gdOnlineApplication, null, null, null)
		{
			// The typifier is created once and reused for every qualification attempt of this
			// instance.
			this._typifier = (IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(gdOnlineApplication, -1, false, false);
			this._gdOnlineApplication = gdOnlineApplication;
			this._stPouName = stInstancePath;
		}

		private StringBuilder _sb = null;
		internal string GetQualifiedExpression(IExpression expression)
		{
			// The builder is replaced on each call, so text from an earlier expression never leaks
			// into this result.
			_sb = new StringBuilder();
			expression.AcceptVisitor(this);
			return _sb.ToString();
		}

		private bool NeedsQualify(IExpression expression)
		{
			return (
				expression is IVariableExpression
				|| expression is IIndexAccessExpression
				|| expression is ICompoAccessExpression
				);
		}

		/// <summary>
		/// Tries the instance path first. With path "App.PLC_PRG" and expression "x", it builds
		/// "App.PLC_PRG.x" and keeps it if typifying gives it a type. Otherwise it works from the
		/// bare expression's own type. If no rule applies, it returns an empty string, so the
		/// caller appends nothing for that operand.
		/// </summary>
		private string GetQualifiedSimpleExpression(IExpression expression)
		{
			/* Try to connect variable with POU */
			string stQualifiedExpression = string.Format("{0}.{1}", _stPouName, expression);
			IExpression exFull = OnlineExpressionInterpreter.ParseExpression(stQualifiedExpression);
			this._typifier.TypifyExpression(exFull);
			if (exFull.Type != null)
			{
				return stQualifiedExpression;
			}
			// The type of the unqualified expression decides which of the following rules applies.
			this._typifier.TypifyExpression(expression);

			/* Try to connect variable with application GVL */
			if (!(expression.Type is LanguageModelManagerInterfaces._IUserdefType ut))
			{
				if (this.IsVariableOfUnqualifiedGVL(expression, out stQualifiedExpression))
				{
					return stQualifiedExpression; // fashioned in IsVariableOfUnqualifiedGVL
				}
				return string.Empty;
			}
			ICompileContext cctx
				= APEnvironment.LanguageModelMgr.GetCompileContext(this._gdOnlineApplication);
			if (cctx == null)
			{
				return string.Empty;
			}
			if (ut.ScopeId >= 0) // Different source specified, return value unchanged.
			{
				return expression.ToString();
			}
			ISignature sig = cctx.GetSignatureById(ut.SignatureId);
			if (sig == null)
			{
				return string.Empty;
			}
			// Only user-defined types whose signature is a program or a global variable list keep
			// their text. Any other signature type drops the operand.
			switch (sig.POUType)
			{
				case Operator.Program:
				case Operator.GlobalVariableList:
					// Object defined in Application or GVL, return value unchanged.
					return expression.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Applies only to plain variables. If the variable's signature is named "GVL1" and the
		/// variable is "x", the candidate is "GVL1.x". It returns true only if that candidate
		/// typifies. The out value is already filled in when parsing is tried, even if the result
		/// is false.
		/// </summary>
		private bool IsVariableOfUnqualifiedGVL(IExpression expression, out string stQualifiedExpression)
		{
			stQualifiedExpression = string.Empty;

			if (!(expression is IVariableExpression variable))
			{
				return false;
			}

			ICompileContext cctx
				= APEnvironment.LanguageModelMgr.GetCompileContext(this._gdOnlineApplication);
			if (cctx == null)
			{
				return false;
			}

			ISignature sig = cctx.GetSignatureById(variable.SignatureId);
			if (sig == null)
			{
				return false;
			}

			stQualifiedExpression = sig.OrgName + "." + expression.ToString();
			IExpression exFull = OnlineExpressionInterpreter.ParseExpression(stQualifiedExpression);
			this._typifier.TypifyExpression(exFull);
			return exFull.Type != null;
		}

		/// <summary>
		/// Appends the expression, qualified where needed.
		/// </summary>
		private void AppendExpression(IExpression expression)
		{
			if (NeedsQualify(expression))
			{
				string st = GetQualifiedSimpleExpression(expression);
				this._sb.Append(st);
			}
			else
			{
				this._sb.Append(expression.ToString());
			}
		}

		/// <summary>
		/// The callee is written unchanged. Only the right-hand values of the input assignments are
		/// written, in order and separated by commas, so formal parameter names are not kept.
		/// </summary>
		public override void visit(ICallExpression call)
		{
			this._sb.Append(call.Callee.ToString()).Append("(");
			bool comma = false;
			foreach (IAssignmentExpression assign in call.InputAssigns)
			{
				if (comma) this._sb.Append(",");
				assign.RValue.AcceptVisitor(this);
				comma = true;
			}
			this._sb.Append(")");
		}

		/// <summary>
		/// Every operator is wrapped in parentheses to keep its precedence, as in "(a + b)". If the
		/// operator code is not in the operand-count table, only "()" is written.
		/// </summary>
		public override void visit(IOperatorExpression op)
		{
			this._sb.Append("(");
			if (_htOperandCount.ContainsKey(op.Code))
			{
				switch (_htOperandCount[op.Code])
				{
					case 1:
						{
							this._sb.Append(op.Code).Append("(");
							op.Operands[0].AcceptVisitor(this);
							this._sb.Append(")");
						}
						break;
					case 2:
						if (_htInfixBinaryOperators.ContainsKey(op.Code))
						{
							op.Operands[0].AcceptVisitor(this);
							this._sb.Append(" ");
							this._sb.Append(_htInfixBinaryOperators[op.Code]);
							this._sb.Append(" ");
							op.Operands[1].AcceptVisitor(this);
						}
						else
						{
							// A binary operator that is not infix is written in function form
							// under its mapped name, as in "NAME(a,b)".
							this._sb.Append(_htPrefixBinaryOperators[op.Code]);
							this._sb.Append("(");
							op.Operands[0].AcceptVisitor(this);
							this._sb.Append(",");
							op.Operands[1].AcceptVisitor(this);
							this._sb.Append(")");
						}
						break;
					case 3:
						{
							this._sb.Append(op.Code).Append("(");
							op.Operands[0].AcceptVisitor(this);
							this._sb.Append(",");
							op.Operands[1].AcceptVisitor(this);
							this._sb.Append(",");
							op.Operands[2].AcceptVisitor(this);
							this._sb.Append(")");
						}
						break;
					default:
						{
							this._sb.Append(op.Code).Append("(");
							for (int i = 0; i < op.Operands.Length; i++)
							{
								if (i > 0) this._sb.Append(",");
								op.Operands[i].AcceptVisitor(this);
							}
							this._sb.Append(")");
						}
						break;
				}
			}
			this._sb.Append(")");
		}

		public override void visit(IConversionExpression conv)
		{
			// A conversion from INT to REAL is written as INT_TO_REAL(...) around its visited
			// operand.
			this._sb.Append(string.Format("{0}_TO_{1}(",
			                              conv.From, conv.To));
			conv.Exp.AcceptVisitor(this);
			this._sb.Append(")");
		}

		public override void visit(ILiteralExpression literal)
		{
			this._sb.Append(literal.ToString());
		}

		public override void visit(IIndexAccessExpression indexaccess)
		{
			// Only the array base is qualified as a whole. The index expressions are visited, so
			// variables inside them are qualified too.
			AppendExpression(indexaccess.Var);
			this._sb.Append("[");
			for (int i = 0; i < indexaccess.Accesses.Length; i++)
			{
				if (i > 0) this._sb.Append(",");
				indexaccess.Accesses[i].AcceptVisitor(this);
			}
			this._sb.Append("]");
		}

		public override void visit(ICompoAccessExpression compo)
		{
			// The left side is visited and may be qualified. The member name on the right is kept
			// as it is.
			compo.Left.AcceptVisitor(this);
			this._sb.Append(".").Append(compo.Right.ToString());
		}

		public override void visit(IGlobalScopeExpression globexp)
		{
			// Global scope expressions are copied without qualification.
			this._sb.Append(globexp.ToString());
		}

		public override void visit(IVariableExpression variable)
		{
			AppendExpression(variable);
		}

		public override void visit(IAddressExpression address)
		{
			// Address expressions are copied without qualification.
			this._sb.Append(address.ToString());
		}
	}
}

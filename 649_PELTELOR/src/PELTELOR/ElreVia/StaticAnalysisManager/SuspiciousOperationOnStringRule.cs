/*
 * Flags suspicious string handling in IEC code. It reports index access on string variables, Index
 * operators on strings, calls to certain standard-library string functions, and ASCII literals
 * holding characters above 127. The rule checks whether it is active, then passes variable
 * initializers or compiled POU parse trees to its single visitor. Each Check resets the traverser
 * and stores the scope and signature in visitor properties. Findings go to Common.AddError along
 * with the rule ids the traverser reports as disabled. Because this per-check state lives on one
 * shared visitor, checks on the same rule instance must not run at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Utilities;




namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	public class SuspiciousOperationOnStringRule : StaticAnalysisRule
	{
		/// <summary>
		/// One visitor per rule, reused for every check and re-initialised by Check each time.
		/// </summary>
		private readonly SuspiciousOperationOnStringVisitor _suspiciousOperationOnStringVisitor;

		public SuspiciousOperationOnStringRule(RuleId Id, RuleId ParentId, string stNameResource)
		: base(Id, ParentId, stNameResource, false)
		{
			_suspiciousOperationOnStringVisitor = new SuspiciousOperationOnStringVisitor(this);
		}

		/// <summary>
		/// Only variables with an initial value are examined, and only that initializer expression
		/// is traversed.
		/// </summary>
		public void AnalyseVariable(IVariable var, ISignature sign, IScope scope, ICollection<uint> disabledIds)
		{
			if (null != var.Initial && IsRuleActive(disabledIds))
			{
				_suspiciousOperationOnStringVisitor.Check(sign, var.Initial, scope);
			}
		}

		/// <summary>
		/// Nothing is checked when the compiled POU is missing or its parse tree is not a sequence
		/// statement.
		/// </summary>
		public void AnalyseSignature(ISignature sign, ISignature signParent, ICompileContext comcon, IScope scope, ICollection<uint> disabledIds)
		{
			if (IsRuleActive(disabledIds))
			{
				ISequenceStatement parseTree = Common.GetCompiledPOU(sign, comcon)?.ParseTree as ISequenceStatement;
				if (null != parseTree)
				{
					_suspiciousOperationOnStringVisitor.Check(sign, parseTree, scope);
				}
			}
		}


		/// <summary>
		/// A null disabledIds means no rule is disabled. Otherwise the rule's Id must be absent
		/// from it.
		/// </summary>
		private bool IsRuleActive(ICollection<uint> disabledIds)
		{
			return Active && (null == disabledIds || !disabledIds.Contains(Id));
		}
	}

	
	internal class SuspiciousOperationOnStringVisitor : StdVisitor
	{
		private IScope Scope { get; set; }
		private SuspiciousOperationOnStringRule Rule { get; set; }
		private ISignature Signature { get; set; }
		/// <summary>
		/// Check sets Signature before traversal, so this is valid only during and after a Check
		/// call.
		/// </summary>
		private Guid SignatureGuid { get { return Signature.ObjectGuid; } }

		private readonly StdTraverser _stdTraverser = new StdTraverser();
	

		public SuspiciousOperationOnStringVisitor(SuspiciousOperationOnStringRule rule)
		{
			Rule = rule;
		}

		public void Check(ISignature signature, IExprement expr, IScope scope)
		{
			Scope = scope;
			Signature = signature;

			// The traverser must be rebound to this visitor and start from SAFlag.None before
			// AcceptVisitor. Otherwise state from the previous check would carry over.
			_stdTraverser.Reset(this);
			_stdTraverser.Push(SAFlag.None);

			expr.AcceptVisitor(_stdTraverser);
		}

		public override void visit(IOperatorExpression op)
		{
			// Only the first operand, the indexed expression, is tested for being a string.
			if(op.Code == Operator.Index && IsStringVariable(op.Operands[0]))
			{
				string error = string.Format(Strings.SuspiciousOperationOnString_PossibleIndexAccess, op.ToString());
				AddError(op.Position, error);
			}
		}

		public override bool visit(IIndexAccessExpression indexaccess)
		{
			if(IsStringVariable(indexaccess))
			{
				string error = string.Format(Strings.SuspiciousOperationOnString_IndexAccess, indexaccess.ToString());
				AddError(indexaccess.Position, error);
			}
			return true;
		}

		/// <summary>
		/// Only callees with a non-empty library path qualify. A matching call is reported with the
		/// same "possible index access" text as the Index operator.
		/// </summary>
		public override void visit(ICallExpression call)
		{
			ISignature callSignature = Common.GetSignature(call.Callee, Scope);
			if (null != callSignature && !string.IsNullOrEmpty(callSignature.LibraryPath) && IsSuspiciousStringFunction(callSignature.Name, callSignature.LibraryPath))
			{
				string error = string.Format(Strings.SuspiciousOperationOnString_PossibleIndexAccess, call.ToString());
				AddError(call.Position, error);
			}
		}

		public override void visit(ILiteralExpression literal)
		{
			// A literal that lacks _IStringLiteralExpression2 is treated as ASCII-encoded and
			// checked.
			if(literal.Type.Class == TypeClass.String)
			{
				_IStringLiteralExpression2 stringLiteral = literal as _IStringLiteralExpression2;
				if(stringLiteral == null || stringLiteral.StringEncoding == StringEncoding.Ascii)
				{
					// NOTE: Empty strings are valid and play a huge role when using e.g. STRING#A as constant for non-ASCII symbols in text lists
					bool ok = false;
					string stringValue = literal.LiteralValue.GetString(ref ok);
					// Empty strings, and values GetString could not read, are skipped.
					if (ok && !string.IsNullOrEmpty(stringValue))
					{
						if(!IsAsciiString(stringValue))
						{
							string error = string.Format(Strings.SuspiciousOperationOnString_LiteralContainsNonAsciiCharacter, stringValue);
							AddError(literal.Position, error);
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares each UTF-16 code unit with 127. For example, "Grüße" fails on 'ü' (252), while
		/// "ABC" passes.
		/// </summary>
		private bool IsAsciiString(string stringValue)
		{
			char[] charValues = stringValue.ToCharArray();
			foreach (char character in charValues)
			{
				if (character > 127)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The parser position is turned into an object position using the current signature's
		/// guid.
		/// </summary>
		private void AddError(ISourcePosition position, string invalidAccessOperation)
		{
			ISourcePosition sourcePosition = Common.CreatePosition(SignatureGuid, position);
			Common.AddError(SAP.s_sarSuspiciousOperationOnString, sourcePosition,
				Rule.GetErrorMessage(invalidAccessOperation), _stdTraverser.DisabledRuleIds);
		}

		private bool IsStringVariable(IExpression expr)
		{
			// Only expressions implementing IExpression4 can be resolved to a variable. Its
			// compiled type after DeRefType must have type class String.
			if(expr is IExpression4 expr4)
			{
				IVariable variable = expr4.GetVariable(Scope);
				if (null != variable && null != variable.CompiledType
					&& variable.CompiledType.DeRefType.Class  == TypeClass.String)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Matching ignores case, so "mid" counts, but only for paths that IsStandardLibrary
		/// accepts.
		/// </summary>
		private bool IsSuspiciousStringFunction(string functionName, string libraryPath)
		{
			if(IsStandardLibrary(libraryPath))
			{
				switch (functionName.ToUpperInvariant())
				{
				case "FIND":
				case "LEFT":
				case "MID":
				case "RIGHT":
				case "DELETE":
				case "INSERT":
				case "REPLACE":

					return true;	
				}
			}
			return false;
		}

		/// <summary>
		/// Both markers must appear after upper-casing. A path containing "standard," and
		/// "(system)" in any case therefore matches, while one with only "standard," does not.
		/// </summary>
		private bool IsStandardLibrary(string libraryPath)
		{
			libraryPath = libraryPath.ToUpperInvariant();
			if (libraryPath.Contains("STANDARD,") && libraryPath.Contains("(SYSTEM)"))
			{
				return true;
			}
			return false;
		}
	}
}

/*
 * Text and syntax helpers for removing or locating parameter assignments and variable uses in
 * source. The position checks run a cheap comparison of source positions first and fall back to
 * LmmMatcher, which visits every variable of an expression and looks for an exact position match.
 * The scanning helpers each take the document text between two offsets, tokenize it with a fresh
 * scanner and return absolute offsets by adding token offsets to the range start. The "after"
 * helper's didCutTrailingNewlines result is meant to be passed on to the "before" helper, which
 * then decides whether a comma on an earlier line should also be cut. ReparseExprementLength
 * re-parses the whole lines that a node spans to measure its length again.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LanguageModelUtilities;
namespace PELTELOR.ElreVia.Refactoring
{
	internal static class LmmAnalyzer
	{
		/// <summary>
		/// Tries the cheap position comparison first, and builds an LmmMatcher only when that
		/// fails. The LmmMatcher constructor throws if position, signature or pcc is null, so the
		/// slow path requires all three.
		/// </summary>
		internal static bool ExpressionMatchesVariablePosition(IExprement expression, ISourcePosition position, ISignature4 signature, IPreCompileContext9 pcc)
		{
			if (LmmAnalyzer.ExprementCoversVariablePositionQuick(expression, position))
			{
				return true;
			}
			LmmMatcher lmmMatcher = new LmmMatcher(position, signature, pcc);
			return lmmMatcher.ExpressionMatchesVariablePosition(expression);
		}
		/// <summary>
		/// For an assignment, the left and right sides are also tested recursively, so a match
		/// inside either side counts even when the assignment's own position does not compare
		/// positively.
		/// </summary>
		private static bool ExprementCoversVariablePositionQuick(IExprement exprement, ISourcePosition position)
		{
			ISourcePosition exprPosition = exprement.Position;
			if (LmmAnalyzer.ExprementPositionCoversVariablePositionQuick(position, exprPosition))
			{
				return true;
			}
			IAssignmentExpression assignmentExpression = (exprement as IAssignmentExpression);
			if (assignmentExpression != null)
			{
				if (LmmAnalyzer.ExprementCoversVariablePositionQuick(assignmentExpression.LValue, position))
				{
					return true;
				}
				if (LmmAnalyzer.ExprementCoversVariablePositionQuick(assignmentExpression.RValue, position))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// All of these must hold: both positions are non-null, both lengths and offsets are
		/// non-negative, both have the same Position value, and the first span contains the second.
		/// For example, offset 10 with length 8 (ending at 18) contains offset 12 with length 4
		/// (ending at 16), because 10 &lt;= 12 and 18 &gt;= 16.
		/// </summary>
		private static bool ExprementPositionCoversVariablePositionQuick(ISourcePosition exprPosition, ISourcePosition varPos)
		{
			return exprPosition != null && varPos != null && exprPosition.Length >= 0 && varPos.Length >= 0 && exprPosition.PositionOffset >= 0 && varPos.PositionOffset >= 0 && exprPosition.Position == varPos.Position && exprPosition.PositionOffset <= varPos.PositionOffset && exprPosition.PositionOffset + exprPosition.Length >= varPos.PositionOffset + varPos.Length;
		}
		/// <summary>
		/// Returns true when the text holds nothing but whitespace, line feeds and comments. A null
		/// or whitespace-only string returns true without scanning. Otherwise the first token of
		/// any other kind decides: "  // note" reaches EOF and gives true, while "x := 1;" stops at
		/// x and gives false.
		/// </summary>
		internal static bool IsLineNoise(string lineStart)
		{
			if (string.IsNullOrWhiteSpace(lineStart))
			{
				return true;
			}
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(lineStart, false, false, true, false);
			scanner.AllowMultipleUnderlines = true;
			IToken token;
			TokenType next;
			while (true)
			{
				next = scanner.GetNext(out token);
				if (next == TokenType.ttLineComment || next == TokenType.ttBlockComment || next == TokenType.ttLineFeed || next == TokenType.ttWhiteSpace)
				{
					continue;
				}
				break;
			}
			return next == TokenType.ttEOF;
		}
		/// <summary>
		/// Scans the text that follows an assignment, up to maxOffset, to find where a cut should
		/// end. needToSearchPrecedingComma is true when no trailing comma was taken into the cut.
		/// didCutTrailingNewlines tells whether line breaks fall inside the cut. Comments and
		/// whitespace are skipped, the last line feed and the first comma are remembered, and the
		/// scan stops at a second comma or at any token that is neither a comma nor a right
		/// parenthesis.
		/// </summary>
		internal static void FindCommaOrBracketAfterParameterAssignment(ITextDocument textDocument, int startOffset, int maxOffset, out int cutOffset, out bool needToSearchPrecedingComma, out bool didCutTrailingNewlines)
		{
			string rangeText = textDocument.GetText(startOffset, maxOffset - startOffset);
			// When the range is empty or only whitespace, the cut runs to maxOffset, and the
			// newline flag just reports whether a CR or LF was present in that range.
			if (string.IsNullOrWhiteSpace(rangeText))
			{
				cutOffset = maxOffset;
				needToSearchPrecedingComma = true;
				didCutTrailingNewlines = (rangeText != null && (rangeText.Contains<char>('\r') || rangeText.Contains<char>('\n')));
				return;
			}
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(rangeText, false, true, true, false);
			scanner.AllowMultipleUnderlines = true;
			IToken commaToken = null;
			IToken lineFeedToken = null;
			IToken currentToken;
			while (true)
			{
				TokenType next = scanner.GetNext(out currentToken);
				if (next == TokenType.ttLineComment || next == TokenType.ttBlockComment || next == TokenType.ttWhiteSpace)
				{
					continue;
				}
				if (next == TokenType.ttLineFeed)
				{
					lineFeedToken = currentToken;
					continue;
				}
				// Reaching the end of the range without meeting a stopping token means the whole
				// range can be cut.
				if (next == TokenType.ttEOF)
				{
					didCutTrailingNewlines = (lineFeedToken != null);
					cutOffset = maxOffset;
					needToSearchPrecedingComma = (commaToken == null);
					return;
				}
				if (next != TokenType.ttOperatorSymbol)
				{
					break;
				}
				Operator @operator = scanner.GetOperator(currentToken);
				if (@operator == Operator.Comma)
				{
					if (commaToken != null)
					{
						break;
					}
					commaToken = currentToken;
					continue;
				}
				if (@operator != Operator.RightParanthesis)
				{
					break;
				}
				// A closing parenthesis ends the argument list and is itself never cut. If a line
				// break came before it, the cut ends just past that line break. Otherwise it ends
				// at the parenthesis: for "  )" starting at 50, cutOffset is 52.
				if (lineFeedToken != null)
				{
					cutOffset = startOffset + lineFeedToken.SourceOffset + lineFeedToken.Length;
					needToSearchPrecedingComma = true;
					didCutTrailingNewlines = true;
					return;
				}
				cutOffset = startOffset + currentToken.SourceOffset;
				didCutTrailingNewlines = true;
				needToSearchPrecedingComma = true;
				return;
			}
			// From here on the scan stopped at a token that must stay. A line break that was seen
			// wins, and the cut ends just past the last one.
			if (lineFeedToken != null)
			{
				cutOffset = startOffset + lineFeedToken.SourceOffset + lineFeedToken.Length;
				didCutTrailingNewlines = true;
				needToSearchPrecedingComma = (commaToken == null);
				return;
			}
			// With one comma and no line break, the cut takes the comma. For ", b := 2" starting
			// at 100, the comma is at 0 and the scan stops at b, so cutOffset is 101 and no
			// preceding comma is needed.
			if (commaToken != null)
			{
				cutOffset = startOffset + commaToken.SourceOffset + commaToken.Length;
				didCutTrailingNewlines = false;
				needToSearchPrecedingComma = false;
				return;
			}
			// Without a comma or line feed, the cut ends one character before the stopping token.
			// For "  x" starting at 100, x is at offset 2, so cutOffset is 101. A token at offset
			// 0 or 1 puts the cut at startOffset.
			if (currentToken.SourceOffset > 1)
			{
				cutOffset = startOffset + currentToken.SourceOffset - 1;
			}
			else
			{
				cutOffset = startOffset;
			}
			didCutTrailingNewlines = false;
			needToSearchPrecedingComma = false;
		}
		public static void FindCommaOrBrackedBeforeParameterAssignment(ITextDocument textDocument, int startOffset, int maxOffset, bool didCutTrailingNewlines, out int cutStartOffset, out IToken commaToCut)
		{
			string rangeText = textDocument.GetText(startOffset, maxOffset - startOffset);
			if (string.IsNullOrWhiteSpace(rangeText))
			{
				cutStartOffset = maxOffset;
				commaToCut = null;
				return;
			}
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(rangeText, true, true, true, false);
			scanner.AllowMultipleUnderlines = true;
			IToken commaToken = null;
			// int.MinValue marks "not seen", so in the comparisons below any missing item counts
			// as lying before everything that was seen.
			int lastCommaOffset = int.MinValue;
			int lastCodeEnd = int.MinValue;
			int lastLineFeedOffset = int.MinValue;
			int lastCommentEnd = int.MinValue;
			while (true)
			{
				IToken currentToken;
				TokenType next = scanner.GetNext(out currentToken);
				if (next == TokenType.ttLineComment || next == TokenType.ttBlockComment)
				{
					lastCommentEnd = currentToken.SourceOffset + currentToken.Length;
					continue;
				}
				if (next == TokenType.ttLineFeed)
				{
					lastLineFeedOffset = currentToken.SourceOffset;
					continue;
				}
				if (next == TokenType.ttWhiteSpace)
				{
					continue;
				}
				if (next == TokenType.ttPragmaStart)
				{
					cutStartOffset = startOffset;
					commaToCut = null;
					return;
				}
				if (next == TokenType.ttEOF)
				{
					break;
				}
				if (next == TokenType.ttOperatorSymbol && scanner.GetOperator(currentToken) == Operator.Comma)
				{
					lastCommaOffset = currentToken.SourceOffset;
					commaToken = currentToken;
					continue;
				}
				// Every token other than comments, whitespace, line feeds and commas counts as
				// code, including operators such as ":=".
				lastCodeEnd = (currentToken.SourceOffset + currentToken.Length);
			}
			// On a single line there are three outcomes. If code follows the last comma, or there
			// is code but no comma, the cut starts after the later of the code end and the comment
			// end. If a comma follows the code, the cut starts at that comma. Otherwise the cut
			// starts at startOffset. For "a := 1, " starting at 200, lastCodeEnd is 6 and
			// lastCommaOffset is 6, so the cut starts at 206, at the comma.
			if (lastLineFeedOffset == int.MinValue)
			{
				if (lastCodeEnd > lastCommaOffset)
				{
					cutStartOffset = startOffset + Math.Max(lastCommentEnd, lastCodeEnd);
					commaToCut = null;
				}
				else if (lastCommaOffset >= 0)
				{
					cutStartOffset = startOffset + lastCommaOffset;
					commaToCut = null;
				}
				else
				{
					cutStartOffset = startOffset;
					commaToCut = null;
				}
			}
			else if (lastCommaOffset < lastCommentEnd && lastCommentEnd < lastLineFeedOffset && lastCodeEnd < lastLineFeedOffset && lastCodeEnd < lastCommaOffset)
			{
				commaToCut = commaToken;
				cutStartOffset = startOffset + lastLineFeedOffset + 1;
			}
			else if (lastCommaOffset < lastLineFeedOffset && lastCodeEnd < lastLineFeedOffset && lastCodeEnd < lastCommaOffset)
			{
				if (didCutTrailingNewlines)
				{
					commaToCut = commaToken;
					cutStartOffset = startOffset + lastLineFeedOffset + 1;
				}
				else
				{
					commaToCut = null;
					cutStartOffset = startOffset + lastCommaOffset;
				}
			}
			else if (lastCodeEnd < lastCommentEnd)
			{
				commaToCut = null;
				cutStartOffset = startOffset + lastCodeEnd + 1;
			}
			else
			{
				commaToCut = null;
				cutStartOffset = startOffset;
			}
		}
		/// <summary>
		/// Returns the absolute offset just past the first "(" in the range. maxOffset is first
		/// clamped to the document length. If the range is only whitespace or has no "(", the
		/// result is startOffset. For "Foo(a)" starting at 10, the "(" is at 3, so the result is
		/// 14.
		/// </summary>
		internal static int FindOpeningParenthesesOfCall(ITextDocument textDocument, int startOffset, int maxOffset)
		{
			maxOffset = Math.Min(maxOffset, textDocument.Length);
			string rangeText = textDocument.GetText(startOffset, maxOffset - startOffset);
			if (string.IsNullOrWhiteSpace(rangeText))
			{
				return startOffset;
			}
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(rangeText, false, false, false, false);
			scanner.AllowMultipleUnderlines = true;
			while (true)
			{
				IToken token;
				TokenType next = scanner.GetNext(out token);
				if (next == TokenType.ttEOF)
				{
					return startOffset;
				}
				if (next == TokenType.ttOperatorSymbol && scanner.GetOperator(token) == Operator.LeftParanthesis)
				{
					return startOffset + token.SourceOffset + token.Length;
				}
			}
		}
		/// <summary>
		/// An expression is returned as it is. Only statements are searched, through LmmMatcher,
		/// and that search returns null when nothing matches.
		/// </summary>
		public static IExpression FindMatchingSubExpressionForControlStatements(IExprement exprement, ISourcePosition position, ISignature4 signature, IPreCompileContext9 precom9)
		{
			IExpression expression = exprement as IExpression;
			if (expression != null)
			{
				return expression;
			}
			LmmMatcher lmmMatcher = new LmmMatcher(position, signature, precom9);
			expression = lmmMatcher.FindMatchingSubExpressionForControlStatements(exprement);
			return expression;
		}
		/// <summary>
		/// Works out a node's length by parsing again the full lines it spans: the first line start
		/// found by MinMaxPositionVisitor up to the last line end, clamped to the document length.
		/// For a statement, the result is the length of the first parsed statement, or of the whole
		/// sequence when none is listed. For an expression, a parsed assignment is measured with
		/// MinMaxOffsetVisitor, and anything else uses the parsed expression's own length. If
		/// neither branch returns, the node's stored length is used. Because parsing starts at the
		/// line start, any text before the node on that line becomes part of the parse.
		/// </summary>
		public static int ReparseExprementLength(ITextDocument textDocument, IExprement enclosingExprement, ISignature4 signature, IPreCompileContext9 precom9)
		{
			MinMaxPositionVisitor minMaxPositionVisitor = new MinMaxPositionVisitor(textDocument, signature, precom9);
			minMaxPositionVisitor.RegisterWithTraversal(enclosingExprement);
			int minLineNo = minMaxPositionVisitor.MinLineNo;
			int maxLineNo = minMaxPositionVisitor.MaxLineNo;
			int lineStartOffset = textDocument.GetLineStartOffset(minLineNo);
			int lineEndOffset = textDocument.GetLineEndOffset(maxLineNo);
			if (lineEndOffset > textDocument.Length)
			{
				lineEndOffset = textDocument.Length;
			}
			string linesText = textDocument.GetText(lineStartOffset, lineEndOffset - lineStartOffset);
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(linesText, false, false, false, false);
			IParser4 parser = (IParser4)APEnvironment.LanguageModelMgr.CreateParser(scanner);
			if (enclosingExprement is IStatement)
			{
				ISequenceStatement sequenceStatement = parser.ParseStatement();
				if (sequenceStatement != null)
				{
					if (sequenceStatement.Statements != null && sequenceStatement.Statements.Length != 0)
					{
						return sequenceStatement.Statements[0].Position.Length;
					}
					return sequenceStatement.Position.Length;
				}
			}
			if (enclosingExprement is IExpression)
			{
				IExpression expression = parser.ParseExpression();
				IAssignmentExpression assignmentExpression = expression as IAssignmentExpression;
				if (assignmentExpression != null)
				{
					MinMaxOffsetVisitor minMaxOffsetVisitor = new MinMaxOffsetVisitor(textDocument, signature, precom9);
					minMaxOffsetVisitor.RegisterWithTraversal(assignmentExpression);
					return minMaxOffsetVisitor.Length;
				}
				return expression.Position.Length;
			}
			return enclosingExprement.Position.Length;
		}
		/// <summary>
		/// Traverses the statement with a FindCallVisitor built for originalCall and returns
		/// whatever candidate that visitor settled on.
		/// </summary>
		internal static ICallExpression FindCallExpressionInStatement(ISignature4 signature, IPreCompileContext9 precom, ISequenceStatement stmt, ICallExpression originalCall)
		{
			FindCallVisitor findCallVisitor = new FindCallVisitor(signature, precom, originalCall);
			findCallVisitor.SearchWithTraversal(stmt);
			return findCallVisitor.Candidate;
		}
		/// <summary>
		/// Carries the target variable position, signature and precompile context through the
		/// recursive search. All three are required by the constructor.
		/// </summary>
		internal struct LmmMatcher
		{
			private readonly ISignature4 _signature;
			private readonly IPreCompileContext9 _pcc;
			private readonly ISourcePosition _position;
			public LmmMatcher(ISourcePosition position, ISignature4 signature, IPreCompileContext9 pcc)
			{
				if (position == null)
				{
					throw new ArgumentNullException("position");
				}
				if (signature == null)
				{
					throw new ArgumentNullException("signature");
				}
				if (pcc == null)
				{
					throw new ArgumentNullException("pcc");
				}
				this._signature = signature;
				this._pcc = pcc;
				this._position = position;
			}
			/// <summary>
			/// True only if some variable visited in the expression has exactly the target
			/// position. A null expression throws, which is why several checks below test a
			/// sub-part for null before calling this.
			/// </summary>
			internal bool ExpressionMatchesVariablePosition(IExprement expression)
			{
				if (expression == null)
				{
					throw new ArgumentNullException("expression");
				}
				LmmAnalyzer.CheckVariableVisitor visitor = new LmmAnalyzer.CheckVariableVisitor(this._position);
				Common.PreCompileUtilities7.VisitAllVariables(visitor, this._signature, this._pcc, expression);
				return visitor.ContainsVariable;
			}
			/// <summary>
			/// Searches a statement tree for the innermost expression that contains the target
			/// variable. The type tests run one after another rather than as alternatives, so a
			/// node matching several interfaces is tried against each of them. Within each kind,
			/// the parts are checked in a fixed order: conditions and header expressions are
			/// returned directly, while controlled bodies are searched recursively. The first hit
			/// wins, and null means no match.
			/// </summary>
			internal IExpression FindMatchingSubExpressionForControlStatements(IExprement exprement)
			{
				IExpression expression = exprement as IExpression;
				if (expression != null)
				{
					return expression;
				}
				IExpressionStatement expressionStatement = exprement as IExpressionStatement;
				if (expressionStatement != null && this.ExpressionMatchesVariablePosition(expressionStatement.Expr))
				{
					return expressionStatement.Expr;
				}
				IWhileStatement whileStatement = exprement as IWhileStatement;
				if (whileStatement != null)
				{
					if (this.ExpressionMatchesVariablePosition(whileStatement.Condition))
					{
						return whileStatement.Condition;
					}
					// The condition does not contain the target, so the search goes into the loop
					// body, and a null result falls through to the remaining type tests.
					expression = this.FindMatchingSubExpressionForControlStatements(whileStatement.Controlled);
					if (expression != null)
					{
						return expression;
					}
				}
				IRepeatStatement repeatStatement = exprement as IRepeatStatement;
				if (repeatStatement != null)
				{
					if (this.ExpressionMatchesVariablePosition(repeatStatement.Condition))
					{
						return repeatStatement.Condition;
					}
					expression = this.FindMatchingSubExpressionForControlStatements(repeatStatement.Controlled);
					if (expression != null)
					{
						return expression;
					}
				}
				IForStatement forStatement = exprement as IForStatement;
				if (forStatement != null)
				{
					if (this.ExpressionMatchesVariablePosition(forStatement.Counter))
					{
						return forStatement.Counter;
					}
					if (this.ExpressionMatchesVariablePosition(forStatement.CounterStart))
					{
						return forStatement.CounterStart;
					}
					if (this.ExpressionMatchesVariablePosition(forStatement.UpperBound))
					{
						return forStatement.UpperBound;
					}
					if (this.ExpressionMatchesVariablePosition(forStatement.By))
					{
						return forStatement.By;
					}
					if (this.ExpressionMatchesVariablePosition(forStatement.Condition))
					{
						return forStatement.Condition;
					}
					expression = this.FindMatchingSubExpressionForControlStatements(forStatement.Controlled);
					if (expression != null)
					{
						return expression;
					}
				}
				// The statement list of ISequenceStatement3 is preferred over the array of
				// ISequenceStatement. Only statements that contain the target variable are
				// searched further, in list order.
				IEnumerable<IStatement> statements = null;
				ISequenceStatement3 sequenceStatement3 = exprement as ISequenceStatement3;
				if (sequenceStatement3 != null)
				{
					statements = sequenceStatement3.StatementList;
				}
				else
				{
					ISequenceStatement sequenceStatement = exprement as ISequenceStatement;
					if (sequenceStatement != null)
					{
						statements = sequenceStatement.Statements;
					}
				}
				if (statements != null)
				{
					foreach (IStatement statement in statements)
					{
						if (this.ExpressionMatchesVariablePosition(statement))
						{
							expression = this.FindMatchingSubExpressionForControlStatements(statement);
							if (expression != null)
							{
								return expression;
							}
						}
					}
				}
				IElseIf elseIf = exprement as IElseIf;
				if (elseIf != null)
				{
					if (this.ExpressionMatchesVariablePosition(elseIf.Condition))
					{
						return elseIf.Condition;
					}
					expression = this.FindMatchingSubExpressionForControlStatements(elseIf.Controlled);
					if (expression != null)
					{
						return expression;
					}
				}
				IIfStatement ifStatement = exprement as IIfStatement;
				if (ifStatement != null)
				{
					if (this.ExpressionMatchesVariablePosition(ifStatement.Condition))
					{
						return ifStatement.Condition;
					}
					// The then and else branches are searched only when they contain the target.
					// After them, the elsif branches are checked in order, each testing its
					// condition before its body.
					if (this.ExpressionMatchesVariablePosition(ifStatement.IfThen))
					{
						expression = this.FindMatchingSubExpressionForControlStatements(ifStatement.IfThen);
						if (expression != null)
						{
							return expression;
						}
					}
					if (this.ExpressionMatchesVariablePosition(ifStatement.IfElse))
					{
						expression = this.FindMatchingSubExpressionForControlStatements(ifStatement.IfElse);
						if (expression != null)
						{
							return expression;
						}
					}
					IElseIf[] elseIfList = ifStatement.ElseIf;
					if (elseIfList != null)
					{
						foreach (IElseIf elseIfBranch in elseIfList)
						{
							if (this.ExpressionMatchesVariablePosition(elseIfBranch.Condition))
							{
								return elseIfBranch.Condition;
							}
							if (this.ExpressionMatchesVariablePosition(elseIfBranch.Controlled))
							{
								expression = this.FindMatchingSubExpressionForControlStatements(elseIfBranch.Controlled);
								if (expression != null)
								{
									return expression;
								}
							}
						}
					}
				}
				IReturnStatement returnStatement = exprement as IReturnStatement;
				if (returnStatement != null && returnStatement.Condition != null && this.ExpressionMatchesVariablePosition(returnStatement.Condition))
				{
					return returnStatement.Condition;
				}
				IJumpStatement jumpStatement = exprement as IJumpStatement;
				if (jumpStatement != null && jumpStatement.Condition != null && this.ExpressionMatchesVariablePosition(jumpStatement.Condition))
				{
					return jumpStatement.Condition;
				}
				IConversionExpression conversionExpression = exprement as IConversionExpression;
				if (conversionExpression != null && this.ExpressionMatchesVariablePosition(conversionExpression.Exp))
				{
					return conversionExpression.Exp;
				}
				ICaseStatement caseStatement = exprement as ICaseStatement;
				if (caseStatement != null)
				{
					if (this.ExpressionMatchesVariablePosition(caseStatement.Switch))
					{
						return caseStatement.Switch;
					}
					if (caseStatement.Else != null && this.ExpressionMatchesVariablePosition(caseStatement.Else))
					{
						expression = this.FindMatchingSubExpressionForControlStatements(caseStatement.Else);
						if (expression != null)
						{
							return expression;
						}
					}
					// Within each case, the labels are checked before the controlled body, and the
					// cases are checked in the order they are listed.
					foreach (ICase @case in caseStatement.Cases)
					{
						foreach (IExpression caseLabel in @case.Label.cases)
						{
							if (this.ExpressionMatchesVariablePosition(caseLabel))
							{
								return caseLabel;
							}
						}
						if (this.ExpressionMatchesVariablePosition(@case.Controlled))
						{
							expression = this.FindMatchingSubExpressionForControlStatements(@case.Controlled);
							if (expression != null)
							{
								return expression;
							}
						}
					}
				}
				INewExpression newExpression = exprement as INewExpression;
				if (newExpression != null)
				{
					if (this.ExpressionMatchesVariablePosition(newExpression.Count))
					{
						return newExpression.Count;
					}
					INewExpression2 newExpression2 = newExpression as INewExpression2;
					if (newExpression2 != null)
					{
						// Only the assignment entries of the initialisation parameters are
						// checked, and the whole matching assignment is returned rather than one
						// of its sides.
						IEnumerable<IAssignmentExpression> fBInitParams = newExpression2.FBInitParams?.OfType<IAssignmentExpression>();
						if (fBInitParams != null)
						{
							foreach (IAssignmentExpression assignmentExpression in fBInitParams)
							{
								if (this.ExpressionMatchesVariablePosition(assignmentExpression))
								{
									return assignmentExpression;
								}
							}
						}
					}
				}
				ICastExpression castExpression = exprement as ICastExpression;
				if (castExpression != null)
				{
					if (castExpression.Base != null && this.ExpressionMatchesVariablePosition(castExpression.Base))
					{
						return castExpression.Base;
					}
					if (castExpression.ExprWithType != null && this.ExpressionMatchesVariablePosition(castExpression.ExprWithType))
					{
						return castExpression.ExprWithType;
					}
				}
				// Handled like an ordinary if: the condition first, then the then branch, an
				// optional else branch, and the elsif list in order.
				IPragmaIfStatement pragmaIfStatement = exprement as IPragmaIfStatement;
				if (pragmaIfStatement != null)
				{
					if (this.ExpressionMatchesVariablePosition(pragmaIfStatement.ConditionExpression))
					{
						return pragmaIfStatement.ConditionExpression;
					}
					if (this.ExpressionMatchesVariablePosition(pragmaIfStatement.IfThenStatement))
					{
						expression = this.FindMatchingSubExpressionForControlStatements(pragmaIfStatement.IfThenStatement);
						if (expression != null)
						{
							return expression;
						}
					}
					if (pragmaIfStatement.IfElseStatement != null && this.ExpressionMatchesVariablePosition(pragmaIfStatement.IfElseStatement))
					{
						expression = this.FindMatchingSubExpressionForControlStatements(pragmaIfStatement.IfElseStatement);
						if (expression != null)
						{
							return expression;
						}
					}
					IElseIf[] elseIfs = pragmaIfStatement.ElseIfs;
					if (elseIfs != null && elseIfs.Length != 0)
					{
						foreach (IElseIf elseIfBranch in elseIfs)
						{
							if (this.ExpressionMatchesVariablePosition(elseIfBranch.Condition))
							{
								return elseIfBranch.Condition;
							}
							if (this.ExpressionMatchesVariablePosition(elseIfBranch.Controlled))
							{
								expression = this.FindMatchingSubExpressionForControlStatements(elseIfBranch.Controlled);
								if (expression != null)
								{
									return expression;
								}
							}
						}
					}
				}
				IPragmaAssertion pragmaAssertion = exprement as IPragmaAssertion;
				if (pragmaAssertion != null && this.ExpressionMatchesVariablePosition(pragmaAssertion.ConditionExpression))
				{
					return pragmaAssertion.ConditionExpression;
				}
				return null;
			}
		}
		/// <summary>
		/// Collects, during a variable visit, whether any variable sits at exactly the given
		/// position. Once ContainsVariable becomes true, it is never reset.
		/// </summary>
		private sealed class CheckVariableVisitor : IVariableVisitor
		{
			private readonly ISourcePosition _position;
			internal bool ContainsVariable { get; private set; }
			internal CheckVariableVisitor(ISourcePosition position)
			{
				if (position == null)
				{
					throw new ArgumentNullException("position");
				}
				this._position = position;
			}
			public void visit(IVariableExpression varex, AccessFlag access, IPrecompileScope5 scope)
			{
				// This requires an exact match of Position, offset and length, unlike the quick
				// check, which only tests that one span contains the other. A variable without a
				// position is ignored.
				if (varex.Position != null && varex.Position.Position == this._position.Position && varex.Position.PositionOffset == this._position.PositionOffset && varex.Position.Length == this._position.Length)
				{
					this.ContainsVariable = true;
				}
			}
		}
	}
}

/*
 * Defines the grammar's terminal symbols. Each class decides through Matches whether a scanned
 * token fits its slot, and through GetItems which input-assistant entries to offer when that slot
 * comes next. ExpectedOperator matches one specific operator. The AbstractGenericTerminal
 * subclasses match a kind of token, such as literals, operators, data types, direct-variable
 * parentheses, a namespace prefix or identifiers. Several classes cache scanner-derived data on
 * their first Matches call, and ExpectedOperator.GetItems filters by text that only Matches fills
 * in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// ExpectedOperator describes an expected operator in the input assistant.
	/// </summary>
	internal class ExpectedOperator : ITerminal, IInputAssistantItemProvider
	{
		/// <summary>
		/// The wrapped operator; it alone decides equality, hashing and Name.
		/// </summary>
		private Operator _op;
		/// <summary>
		/// Source text of the operator, fetched from the scanner on the first Matches call;
		/// GetItems compares item names against it.
		/// </summary>
		private string _tokenText;

		public ExpectedOperator(Operator op)
		{
			_op = op;
		}

		#region ITerminal Members

		/// <summary>
		/// True only for an operator token that the scanner resolves to exactly this operator; the
		/// first call also caches the operator's text.
		/// </summary>
		bool ITerminal.Matches(IToken token, IScanner scanner)
		{
			if (_tokenText == null)
				_tokenText = scanner.GetOperatorText(_op);
			return (token.Type == TokenType.Operator && scanner.GetOperator(token) == _op);
		}

		#endregion

		#region ILexicalElement Members

		public string Name
		{
			get
			{
				return _op.ToString();
			}
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Two instances wrapping the same operator are equal and hash alike, so duplicates
		/// collapse in hash-based collections.
		/// </summary>
		public override bool Equals(object obj)
		{
			ExpectedOperator other = obj as ExpectedOperator;
			if (other == null)
				return false;
			return other._op == _op;
		}

		public override int GetHashCode()
		{
			return _op.GetHashCode();
		}

		#endregion

		#region IInputAssistantItemProxy Members

		public IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
		{
			IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
			builder.Categories = new IInputAssistantCategory[] {
					new DeclarationKeywordsInputAssistantCategoryOld(),
					new STKeywordsInputAssistantCategory()
				};
			// Asks for every keyword item with an empty prefix and keeps the one whose name
			// matches the cached operator text, ignoring case; for example, cached text "AND"
			// keeps an item named "and".
			return builder.GetItems("", projectHandle, objectGuid).Where(item => item.Name.Equals(_tokenText, StringComparison.InvariantCultureIgnoreCase));
		}

		#endregion
	}

	/// <summary>
	/// Base for terminals that match a category of token rather than one value; by default any two
	/// instances of the same runtime type are equal and share a hash, and Name is the class name.
	/// </summary>
	internal abstract class AbstractGenericTerminal : ITerminal, IInputAssistantItemProvider
	{
		#region ITerminal Members

		public abstract bool Matches(IToken token, IScanner scanner);

		#endregion

		#region IInputAssistantItemProxy Members

		public abstract IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid);

		#endregion

		public override string ToString()
		{
			return Name;
		}

		#region ILexicalElement Members

		public virtual string Name
		{
			get { return this.GetType().Name; }
		}

		#endregion
		public override int GetHashCode()
		{
			return GetType().GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return obj != null && GetType() == obj.GetType();
		}
	}

	internal class ExpectedLiteral : AbstractGenericTerminal
	{
		public override bool Matches(IToken token, IScanner scanner)
		{
			// Integer, float, string, wide-string, boolean and the date/time literal token types
			// all count as a literal.
			return token.Type == TokenType.IntegerLiteral || token.Type == TokenType.FloatLiteral ||
				token.Type == TokenType.StringLiteral || token.Type == TokenType.WStringLiteral ||
				token.Type == TokenType.BoolType ||
				token.Type == TokenType.Duration || token.Type == TokenType.TimeOfDay || token.Type == TokenType.DateAndTime ||
				token.Type == TokenType.Date || token.Type == TokenType.L_Duration || token.Type == TokenType.L_TimeOfDay;
		}

		public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
		{
			// Could be a variable => Should not be filled
			return new IInputAssistantItem[0];
		}
	}

	internal class ExpectedGenericOperator : AbstractGenericTerminal
	{
		/// <summary>
		/// Static cache shared by all instances, filled from the scanner seen on the first Matches
		/// call.
		/// </summary>
		private static Operator[] OPERATORS;

		public override bool Matches(IToken token, IScanner scanner)
		{
			if (OPERATORS == null)
			{
				OPERATORS = scanner.GetOperators(IECLanguage.ST);
			}
			// ST Operators
			return token.Type == TokenType.Identifier || (token.Type == TokenType.Operator && OPERATORS.Contains(scanner.GetOperator(token)));
		}

		public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
		{
			IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
			builder.Categories = new IInputAssistantCategory[] {
					new DeclarationKeywordsInputAssistantCategoryOld(),
					new STKeywordsInputAssistantCategory()
				};
			return builder.GetItems("", projectHandle, objectGuid);
		}
	}

	internal class ExpectedType : AbstractGenericTerminal
	{
		/// <summary>
		/// Static cache of data type operators, filled on the first Matches call; type keywords
		/// arrive as operator tokens, while user types arrive as identifiers.
		/// </summary>
		private static Operator[] TYPES;

		public override bool Matches(IToken token, IScanner scanner)
		{
			if (TYPES == null)
			{
				TYPES = scanner.GetDataTypes();
			}
			return token.Type == TokenType.Identifier || (token.Type == TokenType.Operator && TYPES.Contains(scanner.GetOperator(token)));
		}

		public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
		{
			IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
			builder.Categories = new IInputAssistantCategory[] {
					new StandardTypesInputAssistantCategory(),
					new StructuredTypesInputAssistantCategory()
				};
			return builder.GetItems("", projectHandle, objectGuid);
		}
	}

	internal class ExpectedDirectVar : AbstractGenericTerminal
	{
		public override bool Matches(IToken token, IScanner scanner)
		{
			// Only the opening and closing direct-variable parenthesis tokens match.
			return token.Type == TokenType.VariableOpenParenthesis || token.Type == TokenType.VariableCloseParenthesis;
		}

		public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
		{
			// Could be a variable => Should not be filled
			return new IInputAssistantItem[0];
		}
	}

	internal class ExpectedNamespace : AbstractGenericTerminal
	{
		/// <summary>
		/// An identifier counts as a namespace only when a dot follows directly after it. At the
		/// end of input, the result instead depends on whether the character just before the
		/// scanner offset is whitespace. The scanner is moved to look ahead and is then put back.
		/// </summary>
		public override bool Matches(IToken token, IScanner scanner)
		{
			// Next token must be a dot
			if (token.Type != TokenType.Identifier)
				return false;
			// Remembered so that the scanner's position can be restored before returning.
			IToken currentToken = scanner.CurrentToken;
			TokenPredictorUtils.SetScannerToPositionAfterToken(scanner, token);
			// Offset just after the identifier. The dot must end exactly one character later: in
			// "A.B" it does, but in "A .B" the gap makes SourceOffset one larger, so there is no
			// match.
			int nextTokenOffset = scanner.SourceOffset;
			IToken nextToken;
			TokenType nextTokenType = scanner.GetNext(out nextToken);
			bool isMatched;
			// Identifier '.'
			// Namespaces can only consist of whole words.
			// If the text consists of "TEST.Ro", we do not want to match '.' because we are only
			// at "TEST.R" and this would lead to predicting a '.'!
			if (nextTokenType == TokenType.Ending)
				isMatched = !String.IsNullOrWhiteSpace(scanner.ToString().Substring(scanner.SourceOffset-1,1));
			else
				isMatched = nextTokenType == TokenType.Operator && scanner.GetOperator(nextToken) == Operator.Dot && scanner.SourceOffset == nextTokenOffset + 1;
			// Restores the scanner to just after its former current token, so the caller's
			// scanning continues unaffected.
			TokenPredictorUtils.SetScannerToPositionAfterToken(scanner, currentToken);
			return isMatched;
		}

		public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
		{
			return new IInputAssistantItem[0];
		}
	}

	internal class ExpectedIdentifierType : AbstractGenericTerminal
	{
		/// <summary>
		/// Categories whose items are offered; they also define equality, so two instances with the
		/// same categories in the same order are equal.
		/// </summary>
		private IEnumerable<IInputAssistantCategory> _categories;

		public ExpectedIdentifierType(params IInputAssistantCategory[] categories)
		{
			_categories = categories;
		}

		public override bool Matches(IToken token, IScanner scanner)
		{
			return token.Type == TokenType.Identifier;
		}

		public override bool Equals(object obj)
		{
			ExpectedIdentifierType other = obj as ExpectedIdentifierType;
			if (other == null)
				return false;
			return other._categories.SequenceEqual(_categories);
		}

		public override int GetHashCode()
		{
			// Type hash XOR category count keeps equal instances hashing alike; for example, two
			// categories give the type hash XOR 2.
			return base.GetHashCode() ^ _categories.Count();
		}

		public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
		{
			IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
			builder.Categories = _categories.ToArray();
			return builder.GetItems("", projectHandle, objectGuid);
		}

		public override string Name
		{
			get
			{
				// Category names joined by ", ", used in place of the class name when the rule is
				// printed.
				return string.Join(", ", _categories.Select(c => c.Name));
			}
		}
	}
}

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// The predictor used to filter out proposed items in the Input Assistant popup window.
	/// </summary>
	internal class InputAssistantItemPredictor : IInputAssistantItemPredictor
	{
		/// <summary>
		/// Parse states per token index, where a state's origin index refers back into this table.
		/// The table and the previous token stream live across calls, so unchanged leading tokens
		/// keep their entries.
		/// </summary>
		private LDictionary<int, HashSet<ParseState>> _table;
		private IGrammar _grammar;
		private IScanner _previousScanner;
		private List<IToken> _previousTokenStream;
		
		public InputAssistantItemPredictor(IGrammar grammar)
		{
			_grammar = grammar;
		}

		/// <summary>
		/// Reads the token stream of the given text.
		/// Returns tokens in consecutive order. The last token is Ending.
		/// </summary>
		private static List<IToken> ReadTokenStream(string text, IScanner scanner)
		{
			// The loop tests only after the add, so the Ending token is always appended and the
			// stream is never empty.
			TokenType t = default(TokenType);
			List<IToken> tokenStream = new List<IToken>();
			while (t != TokenType.Ending)
			{
				IToken token;
				t = scanner.GetNext(out token);
				tokenStream.Add(token);
			}
			return tokenStream;
		}

		/// <summary>
		/// Build the table from scratch or grow it by some new entries.
		/// </summary>
		private void InitTable(int start, int tableSize)
		{
			// With no table or a change at token 0, entry 0 is reseeded from the start symbol's
			// rules, all with origin 0.
			if (_table == null || start == 0)
			{
				//init table completely
				_table = new LDictionary<int, HashSet<ParseState>>();
				_table[0] = new HashSet<ParseState>();
				foreach (IGrammarRule rule in _grammar.GetRulesForSymbol(_grammar.StartSymbol))
				{
					ParseState state = new ParseState(rule, 0);
					_table[0].Add(state);
				}
				// Entries from start to tableSize-1 become new empty sets; later ones are cleared
				// but kept, so the table can have more entries than tokens.
				start = 1;
			}

			// grow table
			for (int i = start; i < tableSize; i++)
			{
				_table[i] = new HashSet<ParseState>();
			}

			// shrink table
			for (int i = tableSize; i < _table.Count; i++)
			{
				_table[i].Clear();
			}
		}

		/// <summary>
		/// Dumps the current table
		/// </summary>
		private string DumpTable()
		{
			LStringBuilder sb = new LStringBuilder();
			foreach (int idx in _table.Keys)
			{
				sb.AppendLine("==============");
				sb.AppendFormat("Entry: {0}", idx);
				sb.AppendLine();
				sb.AppendLine("==============");
				foreach (ParseState state in _table[idx])
				{
					sb.AppendLine(state.ToString());
				}
				sb.AppendLine();
			}
			return sb.ToString();
		}

		/// <summary>
		/// Dumps the grammar rules that are used.
		/// </summary>
		private string DumpGrammar()
		{
			string TOP = "";
			var rules = _grammar.Rules;
			rules.OrderBy(rule => rule.StartSymbol == _grammar.StartSymbol ? TOP : rule.StartSymbol.ToString());
			LStringBuilder sb = new LStringBuilder("Grammar:");
			sb.AppendLine();
			string current = "";
			foreach (IGrammarRule rule in rules)
			{
				string start = rule.StartSymbol.ToString();
				string production = string.Join(" ", rule.ProductionSequence.Select(p => (p is ITerminal) ? p.ToString().ToUpper() : p.ToString()));
				// Consecutive rules with the same start symbol are printed as alternatives under
				// "||".
				if (start == current)
				{
					sb.AppendFormat("{0} || {1}", new string(' ', start.Length), production);
				}
				else
				{
					sb.AppendFormat("{0} => {1}", start, production);
				}
				sb.AppendLine();
				current = start;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Builds the parse table starting with the given token index from startIndex until the end of tokenStream.
		/// The given entry point should be previously added to _table and its closure computed.
		/// </summary>
		internal void BuildParseTable(List<IToken> tokenStream, int startIndex, IScanner scanner)
		{
			// Each entry is worked as a list that grows during the loop, so states added by
			// prediction or completion are processed in the same pass.
			for (int i = startIndex; i < tokenStream.Count; i++)
			{
				IToken token = tokenStream[i];
				// The following token serves as one-token lookahead to prune predicted rules.
				IToken nextToken = i + 1 < tokenStream.Count ? tokenStream[i + 1] : null;
				List<ParseState> removeList = new List<ParseState>();
				List<ParseState> states = _table[i].ToList();
				for (int j = 0; j < states.Count; j++)
				{
					ParseState state = states[j];
					INonTerminal sideLabel = state.StartSymbol;
					var el = state.Next;

					if (el is INonTerminal)
					{
						// the CLOSURE step: for each new coming state within the same parse table entry add its preceding states
						// e.g. RuleA = . Identifier: in state Entry 0 add the state RuleB = RuleA, RuleF = RuleE ...
						foreach (IGrammarRule rule in _grammar.GetRulesForSymbol(el as INonTerminal))
						{
							ParseState newState = new ParseState(rule, i);
							if (!_table[i].Contains(newState))
							{
								// When the next token is a terminal, a predicted rule is kept only
								// if its first element matches it.
								if (nextToken != null &&
									nextToken is ITerminal &&
									!((ITerminal)newState.Next).Matches(nextToken, scanner))
									continue;//if state doesnt match continue to next state
								_table[i].Add(newState);
								states.Add(newState);
							}
						}
					}
					else if (el is ITerminal)
					{
						if (((ITerminal)el).Matches(token, scanner))
						{
							// the SHIFT step: shift the looked at element with next invocation
							// e.g. Entry 3: IMPLEMENTATION . RuleF  -->   Entry 4: IMPLEMENTATION RuleF .
							HashSet<ParseState> nextTokenEntry = _table[i + 1];
							ParseState shiftedState = state.ShiftedCopy();
							nextTokenEntry.Add(shiftedState);
						}
					}
					else if (el == null)
					{
						//The token was not matched by the terminal but we are at the end of right side
						//For instance ExplicitVariable (Namespace Hash ExplicitVariable)
						List<ParseState> prevs;
						// A completed state returns to the entry where its rule began; for the
						// current entry the live list is used so states added later are also seen.
						if (state.FromState == i)
						{
							prevs = states;
						}
						else
						{
							prevs = _table[state.FromState].ToList();
						}
						List<ParseState> shiftStates = new List<ParseState>();
						for (int k = 0; k < prevs.Count; k++)
						{
							ParseState kernel = prevs[k];
							// SHIFT step for nonterminals: shift the looked at element with next invocation
							// e.g. Entry 0: RULE_C . RULE_D RULE_E  -->   Entry 1: RULE_C RULE_D . RULE_E
							if (kernel.Next == sideLabel)
							{
								ParseState shiftedKernel = kernel.ShiftedCopy();
								shiftStates.Add(shiftedKernel);
								removeList.Add(state);
							}
						}
						for (int k = 0; k < shiftStates.Count; k++)
						{
							ParseState shiftedKernel = shiftStates[k];
							// the CLOSURE step: compute rules of right side in the current table entry
							if (!_table[i].Contains(shiftedKernel))
							{
								_table[i].Add(shiftedKernel);
								states.Add(shiftedKernel);
							}
						}
					}
				}// end for all states

				// Remove states that are replaced by their closure
				foreach (ParseState removal in removeList)
				{
					// A state can be queued once per waiting parent; removing it again has no
					// effect.
					_table[i].Remove(removal);
				}
			}
		}

		/// <summary>
		/// Tokens compare by type, and operators also by which operator. Identifier and literal
		/// text is ignored, so changing only a name keeps the earlier entries.
		/// </summary>
		private static bool TokensEqual(IScanner newScanner, IToken newToken, IScanner oldScanner, IToken oldToken)
		{
			if (newToken.Type != oldToken.Type)
			{
				return false;
			}
			if (newToken.Type == TokenType.Operator)
				return newScanner.GetOperator(newToken) == oldScanner.GetOperator(oldToken);
			return true;
		}

		#region IAssistantItemPredictor Members

		public IEnumerable<IInputAssistantItemProvider> GetExpectedItemProviders(string text, out bool parseError)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(text, false, false, false, false);
			List<IToken> tokenStream = ReadTokenStream(text, scanner);

			int start = 0;
			int indexOfModifiedToken = 0;
			// Reuse needs a previous stream of at least two tokens. Parsing resumes at the first
			// differing token; e.g. a difference at token 3 keeps entries 0 to 3, empties the rest
			// and rebuilds from 3.
			if (_previousTokenStream != null && _previousTokenStream.Count >= 2)
			{
				// With no difference found, parsing resumes at the last index.
				int maxProcessed = Math.Max(_previousTokenStream.Count, tokenStream.Count);
				indexOfModifiedToken = maxProcessed - 1;
				start = maxProcessed;
				for (int i = 0; i < maxProcessed; i++)
				{
					if (!TokensEqual(scanner, tokenStream[i], _previousScanner, _previousTokenStream[i]))
					{
						indexOfModifiedToken = i;
						start = i + 1;
						break;
					}
				}
			}

			InitTable(start, tokenStream.Count);
			BuildParseTable(tokenStream, indexOfModifiedToken, scanner);
			
			// Predictions come from the entry of the final Ending token; an empty entry means the
			// text cannot be parsed.
			List<ParseState> lastTableEntry = _table[tokenStream.Count-1].ToList();
			parseError = lastTableEntry.Count == 0;

			// The query runs over a copy of the entry, so a later rebuild of the table does not
			// change it.
			IEnumerable<IInputAssistantItemProvider> items = lastTableEntry.Where(state => state.Next is IInputAssistantItemProvider).Select(state => state.Next as IInputAssistantItemProvider);
			_previousTokenStream = tokenStream;
			// The old scanner is kept because TokensEqual needs it to resolve the old operator
			// tokens.
			_previousScanner = scanner;

			return items;
		}

		#endregion
	}
}

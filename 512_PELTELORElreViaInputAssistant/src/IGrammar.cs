using System.Collections.Generic;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Adapter interface for providing grammar rules. The grammar rules are supposed to be in EBNF.
	/// </summary>
	interface IGrammar
	{
		/// <summary>
		/// Rules lists every rule, with all the alternatives of each start symbol.
		/// </summary>
		IEnumerable<IGrammarRule> Rules { get; }

		/// <summary>
		/// Gives the alternatives of one non-terminal, which the parser needs when it predicts.
		/// </summary>
		IEnumerable<IGrammarRule> GetRulesForSymbol(INonTerminal StartSymbol);

		INonTerminal StartSymbol { get; }
	}
}

/*
 * Pairs a non-terminal with the ordered elements one rule expands it into.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.InputAssistant
{
	interface IGrammarRule
	{
		INonTerminal StartSymbol { get; }

		List<ILexicalElement> ProductionSequence { get; }
	}
}

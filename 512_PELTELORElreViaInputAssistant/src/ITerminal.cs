/*
 * Grammar symbol that decides whether a scanned token fits it.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	interface ITerminal : ILexicalElement
	{
		bool Matches(IToken token, IScanner scanner);
	}
}

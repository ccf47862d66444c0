/*
 * Declares an internal interface that extends ILexicalElement but adds no members of its own.
 */
namespace PELTELOR.ElreVia.InputAssistant
{
	interface INonTerminal : ILexicalElement
	{
	}
}

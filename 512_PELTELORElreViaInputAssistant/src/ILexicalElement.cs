/*
 * Shared base for grammar symbols, terminals and non-terminals alike, each carrying a name.
 */
namespace PELTELOR.ElreVia.InputAssistant
{
	interface ILexicalElement
	{
		string Name { get; }
	}
}

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.STSnippetProvider
{
	/// <summary>
	/// Builds the snippet of a structured-text document that the language model reads.
	/// </summary>
	[ReleasedInterface]
	public interface ISTSnippetProvider
	{
		string GetLanguageModelSnippet(ITextDocument textDocument, IScanner scanner);
	}
}

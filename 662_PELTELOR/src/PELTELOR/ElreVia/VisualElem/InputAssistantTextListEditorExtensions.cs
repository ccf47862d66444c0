namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The text list filter in the form the visual object's properties control (666) sets it for its toolbox category box.
	/// </summary>
	public static class InputAssistantTextListEditorExtensions
	{
		/// <summary>
		/// Sets the text list filter: the text lists of referenced libraries as <paramref name="bLibsIncluded"/> says,
		/// the global text list with them. What the other switches (lvt, text list variable names, the texts of the text
		/// lists, variables and types) choose no file tells, and the editor offers text lists alone: they are left out.
		/// </summary>
		public static void SetTextListFilter(this IInputAssistantTextListEditor editor, bool lvt, bool ltVarnames,
			bool textsFromTextLists, bool variablesAndTypes, bool bLibsIncluded)
		{
			editor.SetTextListFilter(true, bLibsIncluded, false, false, false);
		}
	}
}

namespace _3S.ELREVIA.LadderEditor.Editing.Toolbox
{
	/// <summary>
	/// Liste der möglichen Objekttypen
	/// </summary>
	public enum ItemType
	{
		/// <summary>
		/// Nicht zugeordnet
		/// </summary>
		None,
		/// <summary>
		/// Netzwerkmarkierung
		/// </summary>
		Network,
		/// <summary>
		/// Kontakt
		/// </summary>
		Contact,
		/// <summary>
		/// Spule
		/// </summary>
		Coil,
		/// <summary>
		/// Funktionsbaustein
		/// </summary>
		Block,
		/// <summary>
		/// RETURN-Sprung setzen
		/// </summary>
		Return,
		/// <summary>
		/// JUMP-Sprung setzen
		/// </summary>
		Jump,
		/// <summary>
		/// Ausgangsvariable
		/// </summary>
		OutVariable,
		/// <summary>
		/// Eingangsvariable
		/// </summary>
		InVariable,		
		/// <summary>
		/// Struktuierter Text
		/// </summary>
		StructuredTextBlock,	
		/// <summary>
		/// Blockeingang / Blockausgang </summary>
		Blockinput
	}
}

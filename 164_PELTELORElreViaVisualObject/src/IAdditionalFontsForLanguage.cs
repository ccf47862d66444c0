using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	[PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface IAdditionalFontsForLanguage
		: ISingleLanguageFont
		, PELTELOR.ElreVia.Core.Objects.IGenericObject
	{
		/// <summary>
		/// Gets an Enumeration of all Fonts of the LanguageFont.
		/// </summary>
		IEnumerable<string> GetAllFontsEnumerable
		{
			// Fonts are read here as a sequence, while SetFont and GetFont address single fonts by
			// a zero-based index.
			get;
		}

		/// <summary>
		/// Sets the font on the specified index.
		/// </summary>
		/// <param name="index">The 0 based index of the font within this component</param>
		/// <param name="font">The font Identifier</param>
		void SetFont(int index, String font);
		
		/// <summary>
		/// Gets the font on the specified index.
		/// </summary>
		/// <param name="index">The 0 based index of the font within this component</param>
		/// <returns>The font Identifier</returns>
		String GetFont(int index);
	}
}

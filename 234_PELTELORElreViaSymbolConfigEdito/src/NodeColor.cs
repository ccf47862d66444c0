/*
 * Fixed read-only text colors for four display states: normal, invalid, outdated and attribute.
 */
using System;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	internal static class NodeColor
	{
		internal static readonly System.Drawing.Color Normal = System.Drawing.Color.Black;
		internal static readonly System.Drawing.Color Invalid = System.Drawing.Color.Red;
		internal static readonly System.Drawing.Color Outdated = System.Drawing.Color.Goldenrod;
		internal static readonly System.Drawing.Color Attribute = System.Drawing.Color.Gray;
	}
}

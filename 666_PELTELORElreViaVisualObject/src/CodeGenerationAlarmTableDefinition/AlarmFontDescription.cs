/*
 * Describes a font either by name, size and style, or by a named style font. It gives each
 * description a text identity: ToString returns the style font's identifier when one is set, and
 * otherwise name, size and style. Equality, hashing and the shared comparer all use that string,
 * so two descriptions with the same text count as the same font.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	internal class AlarmFontDescription
	{
		private string _stFontName;
		private Single _fFontSize;
		private int _iFontStyle;
		private INamedFontDescription _styleFont;

		internal AlarmFontDescription (string stFontName, Single fFontSize, int iFontStyle)
		{
			_stFontName = stFontName;
			_fFontSize = fFontSize;
			_iFontStyle = iFontStyle;
		}

		internal AlarmFontDescription (INamedFontDescription styleFont)
		{
			_styleFont = styleFont;
		}

		#region Overridden methods
		public override int GetHashCode()
		{
			return this.ToString().GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// obj must not be null. Any object whose ToString text matches counts as equal,
			// whatever its type.
			return this.ToString().Equals(obj.ToString());
		}
		#endregion
	
		#region Internal methods
		public override string ToString()
		{
			if (null == _styleFont)
			{
				// For example "Arial, size 12, style 1". The size is formatted with the current
				// culture.
				return string.Format("{0}, size {1}, style {2}", _stFontName, _fFontSize, _iFontStyle);
			}

			return _styleFont.Identifier;
		}
		#endregion
	
		#region Properties
		/// <summary>
		/// For a description built from a style font, Name, Size and Style keep their defaults of
		/// null, 0 and 0.
		/// </summary>
		internal string Name
		{
			get
			{
				return _stFontName;
			}
		}

		internal Single Size
		{
			get
			{
				return _fFontSize;
			}
		}

		internal int Style
		{
			get
			{
				return _iFontStyle;
			}
		}

		internal INamedFontDescription StyleFont
		{
			get
			{
				return _styleFont;
			}
		}
		#endregion
	}

	internal sealed class AlarmFontDescriptionComparer : IComparer<AlarmFontDescription>
	{
		#region Constructor
		private AlarmFontDescriptionComparer()
		{
		}
		#endregion

		#region IComparer implementation
		public int Compare(AlarmFontDescription x, AlarmFontDescription y)
		{
			// Orders descriptions by ordinal-insensitive culture string comparison of their
			// ToString text. Neither argument may be null.
			return x.ToString().CompareTo(y.ToString());
		}
		#endregion

		#region Properties
		static AlarmFontDescriptionComparer s_Instance;
		/// <summary>
		/// Created on first access and reused afterwards.
		/// </summary>
		internal static AlarmFontDescriptionComparer Instance
		{
			get
			{
				if (null == s_Instance)
				{
					s_Instance = new AlarmFontDescriptionComparer();
				}

				return s_Instance;
			}
		}
		#endregion
	}
}

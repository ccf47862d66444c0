/*
 * Holds a color and a font with two optional font-name strings, all freely readable and writable.
 * Clone builds a new instance from the current color and font, then copies both names through
 * their setters.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public class ColorFontView : ICloneable
	{
		private Color _color;
		private Font _font;
		/// <summary>
		/// Both name strings stay null until set, because the constructor does not fill them.
		/// </summary>
		private string _fontName = null;
		private string _windowsFontName = null;

		public ColorFontView(Color color, Font font)
		{
			_color = color;
			_font = font;
		}

		public Color Color
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;
			}
		}

		public Font Font
		{
			get
			{
				return _font;
			}
			set
			{
				_font = value;
			}
		}

		public string FontName
		{
			get
			{
				return _fontName;
			}
			set
			{
				_fontName = value;
			}
		}

		public string WindowsFontName
		{
			get
			{
				return _windowsFontName;
			}
			set
			{
				_windowsFontName = value;
			}
		}

		public object Clone()
		{
			// Color is a struct and is copied, but the clone is given the same Font reference, so
			// both instances share one Font object.
			ColorFontView colorFontView = new ColorFontView(_color, _font);
			colorFontView.FontName = _fontName;
			colorFontView.WindowsFontName = _windowsFontName;
			return colorFontView;
		}
	}
}

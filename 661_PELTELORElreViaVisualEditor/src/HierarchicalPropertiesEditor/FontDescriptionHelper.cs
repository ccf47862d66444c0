/*
 * Wraps a font value for the editor and extracts its color. A value that is not a font description
 * is replaced by a named font description set to Arial, 12 pixels, with the identifier
 * "Font-Standard". The color is taken from a plain Color, or from a named style color, whose
 * original color and canonical name are both kept. Any other color value falls back to white.
 */
using PELTELOR.ElreVia.VisualElem;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	internal class FontDescriptionHelper
	{
		private readonly Color _color;
		private readonly string _colorName;
		private readonly IFontDescription _fontDescription;
        private readonly bool _isNamedColor;

		public FontDescriptionHelper(object fontValue)
		{
			_fontDescription = fontValue as IFontDescription;

			if (_fontDescription == null)
			{
				_fontDescription = APEnvironment.CreateNamedFontDescription();
				var font = new Font("Arial", (float) 12, GraphicsUnit.Pixel);
				((IFontDescription2) _fontDescription).SetFontProperties(font.Name, font.Style, (int) font.Size);
                ((INamedFontDescription2)_fontDescription).SetIdentifier("Font-Standard");
			}

			var objColor = _fontDescription.Color;
			if (objColor is Color)
			{
				var c = (Color) objColor;
				_color = c;
			}
			else
			{
				var nSColor = _fontDescription.Color as INamedStyleColor;
				if (nSColor != null)
				{
					_isNamedColor = true;
					_color = nSColor.OriginalColor;
                    _colorName = nSColor.CanonicalName;
				}
				else
				{
					_color = Color.White;
				}
			}
		}

        public Color Color
		{
			get { return _color; }
		}

		public bool IsNamedColor
		{
			get { return _isNamedColor; }
		}

		/// <summary>
		/// A named color reports its canonical name; any other color reports the Color's own name.
		/// </summary>
		public string ColorName
        {
            get
            {
                if (_isNamedColor)
                {
					return _colorName;
                }
                
				return _color.Name;
            }
        }

        internal IFontDescription FontDescription
        {
            get { return _fontDescription; }
        }
	}
}

/*
 * Immutable holder that hands a property view editor the value to edit, together with the font,
 * bounds, colors and alignment to draw with. All data is fixed by the constructor and exposed
 * through read-only properties.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	using System.Drawing;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.PropertyView;

	/// <summary>
	/// Describes the node that is edited by a property view editor
	/// </summary>
	internal class PropertyViewNodeDescription : IPropertyViewNodeDescription
	{
		private object					_value;
		private Font					_font;
		private Rectangle				_bounds;
		private HorizontalAlignment		_alignment;
		/// <summary>
		/// These black and white defaults are always overwritten by the constructor.
		/// </summary>
		private Color					_cBackColor = Color.Black;
		private Color					_cForeColor = Color.White;

		//---------------------------------------------------------------------------
		public PropertyViewNodeDescription(object obj, Font font, Rectangle bounds, Color cForeColor, Color cBackColor, HorizontalAlignment alignment)
		{
			// The value is stored as given, so a null value reaches the editor unchanged.
			_value = obj;
			_font = font;
			_bounds = bounds;
			_cBackColor = cBackColor;
			_cForeColor = cForeColor;
			_alignment = alignment;
		}

		//---------------------------------------------------------------------------
		public object Value
		{
			get
			{
				return _value;
			}
		}

		//---------------------------------------------------------------------------
		public Rectangle Bounds
		{
			get
			{
				// Rectangle is a struct, so each caller receives its own copy of the bounds.
				return _bounds;
			}
		}

		//---------------------------------------------------------------------------
		public Font Font
		{
			get
			{
				return _font;
			}
		}

		//---------------------------------------------------------------------------
		public Color BackColor
		{
			get
			{
				return _cBackColor;
			}
		}

		//---------------------------------------------------------------------------
		public Color ForeColor
		{
			get
			{
				return _cForeColor;
			}
		}

		//---------------------------------------------------------------------------
		public HorizontalAlignment Alignment
		{
			get
			{
				return _alignment;
			}
		}
	}
}

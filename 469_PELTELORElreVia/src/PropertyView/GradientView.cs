using System;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Enumeration for the Look of Gradients
	/// </summary>
	public enum GradientLookType
	{
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		linear,
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		radial,
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		axial
	}

	/// <summary>
	/// Gradient settings for the property grid. Color_1 and Color_2 are never null, because the
	/// constructor rejects null and the setters ignore it.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public class GradientView : ICloneable
	{
		private ColorOrNamedColor _color_1, _color_2;
		private int _angle;               
		private Point _center;
		private GradientLookType _gradientType;
		/// <summary>
		/// The two-color flag is stored as an int; ToString treats 0 as the case that lists both
		/// color names.
		/// </summary>
		private int _iUseTwoColors, _iBrightness;
		private ColorOrNamedColor _color_brightness;
		private object[][] _namedColors;

		/// <summary>
		///Constructor
		/// </summary>
		/// <param name="color_1">an ColorOrNamedColor object</param>
		/// <param name="color_2">an ColorOrNamedColor object</param>
		/// <param name="angle">angle for the gradient</param>
		/// <param name="center">a point for centering a radial or a axial gradient</param>
		/// <param name="gradientType">the gradient Look Type (Enumeration)</param>
		/// <param name="bUseTwoColors">use 2 colors</param>
		/// <param name="iBright">brightness </param>
		/// <param name="color_brightness">color for the brightness</param>
		/// <param name="namedColors">an object array containing the namedColors</param>
		public GradientView(ColorOrNamedColor color_1, ColorOrNamedColor color_2, 
			int angle, Point center, GradientLookType gradientType, int bUseTwoColors, 
			int iBright, ColorOrNamedColor color_brightness, object[][] namedColors)
		{
			// ToString dereferences both colors without a null check, so they are required here.
			if (color_1 == null)
			{
				throw new ArgumentNullException("Color1");
			}
			if (color_2 == null)
			{
				throw new ArgumentNullException("Color2");
			}

			_color_1 = color_1;
			_color_2 = color_2;
			_angle = angle;
			_center = center;
			_gradientType = gradientType;
			_iUseTwoColors = bUseTwoColors;
			_iBrightness = iBright;
			_color_brightness = color_brightness;
			_namedColors = namedColors;
		}
		/// <summary>
		/// Property for color 1
		/// </summary>
		public ColorOrNamedColor Color_1
		{
			get
			{
				return _color_1;
			}
			set
			{
				// A null assignment is silently ignored instead of throwing, which keeps the
				// non-null rule without raising an exception.
				if (value == null)
				{
					return;
				}
				_color_1 = value;
			}
		}
		/// <summary>
		/// Property for color 2
		/// </summary>
		public ColorOrNamedColor Color_2
		{
			get
			{
				return _color_2;
			}
			set 
			{
				if (value == null)
				{
					return;
				}
				_color_2 = value;
			}
		}
		/// <summary>
		/// Property for the gradient look type 
		/// </summary>
		public GradientLookType GradientType
		{
			get
			{
				return _gradientType;
			}
			set
			{
				_gradientType = value;
			}
		}
        /// <summary>
        /// Property for the angle
        /// </summary>
		public int Angle
		{
			get
			{
				return _angle;
			}
			set
			{
				_angle = value;
			}
		}
		/// <summary>
		/// Property for the center
		/// </summary>
		public Point Center
		{
			get
			{
				return _center;
			}
			set
			{
				_center = value;
			}
		}
		/// <summary>
		/// Property for UseTwoColors
		/// </summary>
		public int UseTwoColors
		{
			get
			{
				return _iUseTwoColors;
			}
			set
			{
				_iUseTwoColors = value;
			}
		}
		/// <summary>
		/// Property for brightness
		/// </summary>
		public int Brightness
		{
			get
			{
				return _iBrightness;
			}
			set
			{
				_iBrightness = value;
			}
		}
		/// <summary>
		/// Property for the color of the brightness
		/// </summary>
		public ColorOrNamedColor Color_Brightness
		{
			get
			{
				return _color_brightness;
			}
			set
			{
				_color_brightness = value;
			}
		}
		/// <summary>
		/// Property for the named colors
		/// </summary>
		public object[][] NamedColors
		{
			get
			{
				return _namedColors;
			}
			set
			{
				_namedColors = value;
			}
		}

		#region ICloneable Members

		/// <summary>
		/// Shallow copy: the clone shares the ColorOrNamedColor instances and the NamedColors array
		/// with this object, so changing a color through one changes the other.
		/// </summary>
		public object Clone()
		{
			GradientView gradientView = new GradientView(_color_1, 
				_color_2, _angle, _center, _gradientType, _iUseTwoColors, _iBrightness, _color_brightness,
				_namedColors);
			return gradientView;
		}

		#endregion

		/// <summary>
		/// ToString methode
		/// </summary>
		public override string ToString()
		{
			// Falls back to just the gradient type name. Color names are appended only when both
			// colors are set, both are named colors, and UseTwoColors is 0, for example "linear,
			// Red, Blue".
			string leerstring = "default";
			if (_color_1.Color.HasValue)
			{
				if (_color_2.Color.HasValue && _iUseTwoColors == 0)
				{
					Color tempColor1 = _color_1.Color.Value;
					Color tempColor2 = _color_2.Color.Value;
					if ((tempColor1.IsNamedColor) && (tempColor2.IsNamedColor))
					{
						leerstring = _gradientType.ToString() + ", " + tempColor1.Name + ", " + tempColor2.Name;
					}
					else
					{
						leerstring = _gradientType.ToString();
					}
				}
				else
				{
					leerstring = _gradientType.ToString();
				}
			}
			else
			{
				leerstring = _gradientType.ToString();
			}

			return leerstring;
		}
	}
}
